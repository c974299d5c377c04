// Replacement of the Infinite Runner Engine asset's Map: the level map's highlight, level name and level load used by MapButton.
using UnityEngine;
using TMPro;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class Map : Singleton<Map>
    {
        /// the highlight that sits on the selected level's button
        public GameObject ActiveLevelParticleEmitter;
        public TextMeshProUGUI LevelNameText;

        public virtual void GoToLevel(string levelName)
        {
            LoadingSceneManager.LoadScene(levelName);
        }
    }
}
