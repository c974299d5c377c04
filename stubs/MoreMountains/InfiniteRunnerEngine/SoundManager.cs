// Replacement of the Infinite Runner Engine asset's SoundManager: only its persistent instance is used (sounds play through SoundsController).
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class SoundManager : PersistentSingleton<SoundManager>
    {
    }
}
