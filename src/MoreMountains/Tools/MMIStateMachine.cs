namespace MoreMountains.Tools
{
	/// <summary>
	/// An interface to implement to make sure that an object has a TriggerEvents bool
	/// </summary>
	public interface MMIStateMachine
	{
		/// <summary>
		/// Lets callers switch the machine's event triggering on or off.
		/// </summary>
		bool TriggerEvents { get; set; }
	}
}
