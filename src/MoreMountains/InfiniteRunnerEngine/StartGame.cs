/*
 * Exposes StartTheGame, which asks LevelManager to start the level through StartLevelExternal.
 */
using UnityEngine;
using MoreMountains.Tools;
using MoreMountains.InfiniteRunnerEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class StartGame : MonoBehaviour
    {
        public void StartTheGame()
        {
            Singleton<LevelManager>.Instance.StartLevelExternal();
        }
    }
}
