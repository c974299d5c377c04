using UnityEngine;

namespace MoreMountains.Tools
{
	/// <summary>
	/// Possible pooling methods
	/// </summary>
	public enum PoolingMethods { OriginalOrder, OriginalOrderSequential, RandomBetweenObjects, RandomPoolSizeBased };
}
