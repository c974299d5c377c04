// Replacement of the Infinite Runner Engine asset's SingleHighScoreManager: the high score kept in PlayerPrefs.
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public static class SingleHighScoreManager
    {
        public static void ResetHighScore()
        {
            PlayerPrefs.SetFloat("HighScore", 0f);
        }
    }
}
