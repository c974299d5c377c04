/*
 * Hides this button each time it is enabled if the game manager reports that the player has
 * already revived.
 */
using MoreMountains.Tools;
using UnityEngine;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class AdButtonManager : MonoBehaviour
    {
        private void OnEnable()
        {
            if (Singleton<GameManager>.Instance.Revived)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
