// Replacement of the Infinite Runner Engine asset's GUIManager: the run's counters, the fader and the game over screen.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class GUIManager : Singleton<GUIManager>
    {
        /// the screen shown at death, holding the GameEndController
        public GameObject GameOverScreen;
        public TextMeshProUGUI PointsText;
        public TextMeshProUGUI CoinsText;
        public TextMeshProUGUI LivesText;
        /// the full screen image faded in and out
        public Image Fader;

        public virtual void Initialize()
        {
            RefreshPoints();
            RefreshCoins();
            InitializeLives();
        }

        public virtual void RefreshPoints()
        {
            if (PointsText != null)
            {
                PointsText.text = Singleton<GameManager>.Instance.Points.ToString("N0");
            }
        }

        public virtual void RefreshCoins()
        {
            if (CoinsText != null)
            {
                CoinsText.text = Singleton<GameManager>.Instance.Gears.ToString("N0");
            }
        }

        public virtual void InitializeLives()
        {
            if (LivesText != null)
            {
                LivesText.text = Singleton<GameManager>.Instance.CurrentLives.ToString();
            }
        }

        // Shows or hides the game over screen; shown, it passes the run's results to its GameOverController texts and its GameEndController.
        public virtual void SetGameOverScreen(bool state, long points, long gears, int enemiesKilled, long distanceTravelled)
        {
            GameOverScreen.SetActive(state);
            if (state)
            {
                GameOverScreen.GetComponentInChildren<GameOverController>()?.FillOutTexts(points, gears, enemiesKilled, distanceTravelled);
                GameOverScreen.GetComponentInChildren<GameEndController>().OnDeath(points, gears, enemiesKilled, distanceTravelled);
            }
        }

        // Fades the fader to opaque (true) or to clear (false) over duration seconds.
        public virtual void FaderOn(bool state, float duration)
        {
            if (Fader == null)
            {
                return;
            }
            Fader.gameObject.SetActive(true);
            StartCoroutine(Fade(state ? 1f : 0f, duration));
        }

        protected virtual IEnumerator Fade(float targetAlpha, float duration)
        {
            Color color = Fader.color;
            float startAlpha = color.a;
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                color.a = startAlpha + (targetAlpha - startAlpha) * Mathf.Clamp(elapsed / duration, 0f, 1f);
                Fader.color = color;
                yield return null;
            }
            color.a = targetAlpha;
            Fader.color = color;
            if (targetAlpha == 0f)
            {
                Fader.gameObject.SetActive(false);
            }
        }
    }
}
