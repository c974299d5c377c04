namespace MoreMountains.Tools
{
	/// <summary>
	/// Base class for all MMEvents listeners
	/// </summary>
	public interface MMEventListener<T> : MMEventListenerBase
	{
		/// <summary>
		/// Called with each event of type T this listener receives.
		/// </summary>
		void OnMMEvent(T eventType);
	}
}
