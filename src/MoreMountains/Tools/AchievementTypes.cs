using System;
using MoreMountains.Tools;

namespace MoreMountains.Tools
{	
	/// <summary>
	/// The possible types of achievements : simple (unlocked or not) and progress (0->100%)
	/// </summary>
	public enum AchievementTypes { Simple, Progress }
}
