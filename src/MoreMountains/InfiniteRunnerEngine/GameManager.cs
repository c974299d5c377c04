using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.UI;

namespace MoreMountains.InfiniteRunnerEngine
{
	/// <summary>
	/// Endless runner's game manager :
	/// * stores lives, points and character at game start
	/// </summary>
	public class GameManager : Singleton<GameManager> 
	{
        public bool Revived = false;
        public bool Invincible = false;

        [HideInInspector]
        public float savedPoints = 0;
        [HideInInspector]
        public long savedGears = 0;
        [HideInInspector]
        public int savedKills = 0;
        [HideInInspector]
        public long savedExp = 0;
        [HideInInspector]
        public long savedDist = 0;

		/// the number of lives at start time
		public int TotalLives = 3;

		/// the time scale at the level start
		public float TimeScale = 1f;
		/// the current game status
		public GameStatus Status { get; protected set; }
		/// an event that will be triggered when the game status changes
		public delegate void GameManagerInspectorRedraw();
		/// a void event to trigger when the inspector needs to be redrawn
		public event GameManagerInspectorRedraw GameManagerInspectorNeedRedraw;

		/// the number of current lives
		public int CurrentLives { get; protected set; }
		/// the amount of points the player currently has
		public float Points { get; protected set; }
		/// the amount of gears the player currently has
		public long Gears { get; protected set; }
		/// the amount of enemies killed by the player
		public int KilledEnemies { get; protected set; }
		/// the current points multiplier multiplier at work on the character
		public float PointMultiplier { get; protected set; }
		/// the current coin multiplier at work on the character
		public float CoinMultiplier { get; protected set; }
		/// true if the player has a magnet, false otherwise
		public bool HasMagnet { get; set; }

        protected float _savedTimeScale;

        protected IEnumerator _scoreCoroutine; // reference this special property when you need to stop or start the score incrementation
        /// <summary>
        /// Set through SetPointsPerSecond; 0 suspends the score ticks without stopping the
        /// coroutine.
        /// </summary>
        protected float _pointsPerSecond; // the amount of points the player gets with time

        protected GameStatus _statusBeforePause;
        protected Coroutine _autoIncrementCoroutine;

        protected IEnumerator magnetCoroutine;

		/// <summary>
		/// On Start, we initialize our level
		/// </summary>
		protected virtual void Start()
		{
            // Lifts the platform's default frame cap; the real rate still depends on the device
            // and vsync.
            Application.targetFrameRate = 300;

			PointMultiplier = 1f;
			CoinMultiplier = 1f;
			CurrentLives = TotalLives;
			// Saved so an unpause before any SetTimeScale call returns to the starting scale.
			_savedTimeScale = TimeScale;
			Time.timeScale = TimeScale;
			HasMagnet = false;

			// we initialize our GUIManager
			if (Singleton<GUIManager>.Instance != null)
			{
				Singleton<GUIManager>.Instance.Initialize();
			}
		}

		/// <summary>
		/// Sets the amount of points the player gets with time
		/// </summary>
		/// <param name="newPointsPerSecond">New points per second.</param>
		public virtual void SetPointsPerSecond(float newPointsPerSecond)
		{
			_pointsPerSecond = newPointsPerSecond;
		}

		/// <summary>
		/// Sets the current game status and invokes the related GameManagerInspectorRedraw event so the inspector refreshes
		/// </summary>
		/// <param name="newStatus">New status.</param>
		public virtual void SetStatus(GameStatus newStatus)
		{
			Status = newStatus;
            // The event is null when nothing has subscribed.
            if (GameManagerInspectorNeedRedraw != null)
            {
                GameManagerInspectorNeedRedraw();
            }
		}	

		/// <summary>
		/// Resets the counters.
		/// </summary>
		public virtual void Reset()
		{
			Points = 0f;
			Gears = 0;
			KilledEnemies = 0;
			PointMultiplier = 1f;
			CoinMultiplier = 1f;
			// Only the field is reset; Time.timeScale keeps its current value, since the field is
			// applied only in Start.
			TimeScale = 1f;
			HasMagnet = false;
			Singleton<LevelManager>.Instance.SetSpeed (Singleton<LevelManager>.Instance.InitialSpeed);
			Singleton<LevelManager>.Instance.ResetDistance ();
			Singleton<GUIManager>.Instance.RefreshPoints();
			Singleton<GUIManager>.Instance.RefreshCoins();	
		}

		/// <summary>
		/// Enables auto incrementing of the player's score
		/// </summary>
		/// <param name="status">If set to <c>true</c>, enables score auto increment</param>
		public virtual void AutoIncrementScore(bool status)
		{
			// if we're already incrementing the score, we stop the coroutine
			if (_autoIncrementCoroutine!=null)
			{
				// Either branch leaves one IncrementScore running when status is true and none when it
				// is false, so repeated calls don't double the scoring rate.
				StopCoroutine(_autoIncrementCoroutine);
				_autoIncrementCoroutine = status ? StartCoroutine(IncrementScore()) : null;
			}
			else
			{
				_autoIncrementCoroutine = status ? StartCoroutine(IncrementScore()) : null;
			}
		}

        protected virtual IEnumerator IncrementScore()
        {
            while (true)
            {
                // Each tick adds a hundredth of the rate: 250 points per second gives 2.5 per
                // tick. WaitForSeconds uses scaled time, so a zero time scale stops scoring, and
                // each tick waits at least one frame, so below 100 fps fewer than 100 ticks run
                // per second.
                if (Singleton<GameManager>.Instance.Status == GameManager.GameStatus.GameInProgress && _pointsPerSecond != 0)
                {
					AddPoints(_pointsPerSecond/ 100);
                }

                yield return new WaitForSeconds(0.01f);
            }

        }

		/// <summary>
		/// Adds points to the player's score
		/// </summary>
		/// <param name="pointsToAdd">Points to add.</param>
		public virtual void AddPoints(float pointsToAdd)
		{
			// The multiplier applies when points are added: 10 points at 2x add 20.
			Points += pointsToAdd * PointMultiplier;
			if (Singleton<GUIManager>.Instance!=null)
				Singleton<GUIManager>.Instance.RefreshPoints();
		}

		/// <summary>
		/// Adds coins to the player's score
		/// </summary>
		/// <param name="coinsToAdd">Coins to add.</param>
		public virtual void AddCoins(long coinsToAdd)
		{
			// The product is truncated toward zero: 3 coins at 1.5x add 4, not 4.5.
			Gears += (long)(coinsToAdd * CoinMultiplier);
			if (Singleton<GUIManager>.Instance!=null)
				Singleton<GUIManager>.Instance.RefreshCoins();
		}

		/// <summary>
		/// Adds killed enemies to the player's score
		/// </summary>
		/// <param name="enemiesKilled">Enemies killed.</param>
		public virtual void AddKilledEnemies(int enemiesKilled)
		{
			KilledEnemies += enemiesKilled;
		}

		/// <summary>
		/// Sets the coin multiplier.
		/// </summary>
		/// <param name="coinMult">Coin mult.</param>
		/// <param name="dur">Duration.</param>
		/// <param name="sprite">Sprite.</param>
		public virtual void SetCoinMultiplier(float coinMult, float dur, Sprite sprite)
		{

			// A multiplier of exactly 1 means no coin boost is running; this must be read before
			// the multiplier is overwritten.
			bool noBoostRunning = false;

			if(CoinMultiplier == 1)
				noBoostRunning = true;

			CoinMultiplier = coinMult;
			// The panel entry key includes the multiplier value, e.g. "coinmultiplier2".
			Singleton<PowerupPanelController>.Instance.AddPowerup(sprite, PowerupPanelController.PowerupType.CoinMultiplier, dur, false, "coinmultiplier" + coinMult);

			if(noBoostRunning)
				StartCoroutine ("ResetCoinMultiplier", dur);
			else
			{
				// A running boost has its pending reset stopped, so the new duration starts over
				// instead of the old timer ending it early.
				StopCoroutine ("ResetCoinMultiplier");
				StartCoroutine ("ResetCoinMultiplier", dur);
			}
		}

		/// <summary>
		/// Resets the coin multiplier.
		/// </summary>
		/// <returns>The coin multiplier.</returns>
		/// <param name="duration">Duration.</param>
		private IEnumerator ResetCoinMultiplier(float duration)
		{
			// Scaled time: the boost does not run down while the time scale is zero.
			yield return new WaitForSeconds (duration);
			CoinMultiplier = 1f;
		}

		/// <summary>
		/// Sets the magnet powerup
		/// </summary>
		/// <param name="dur">Duration.</param>
		/// <param name="sprite">Sprite.</param>
		public virtual void SetMagnetPowerup(float dur, Sprite sprite)
		{
			// Picking up a magnet while one is active only restarts its timer; the 500 bonus
			// points, scaled by PointMultiplier, are granted only when none is active.
			if (HasMagnet) 
			{
				StopCoroutine (magnetCoroutine);
				magnetCoroutine = ResetMagnetPowerup (dur);
				StartCoroutine (magnetCoroutine);
			} 
			else 
			{
				AddPoints (500f);
				magnetCoroutine = ResetMagnetPowerup (dur);
				StartCoroutine (magnetCoroutine);
			}
		}

		/// <summary>
		/// Resets the magnet powerup.
		/// </summary>
		/// <returns>The magnet powerup.</returns>
		/// <param name="duration">Duration.</param>
		private IEnumerator ResetMagnetPowerup(float duration)
		{
			// Runs synchronously inside StartCoroutine, so HasMagnet is true before
			// SetMagnetPowerup returns.
			HasMagnet = true;
			// Requires a first playable character carrying a MagnetPowerup when the timer starts;
			// only the hide after the wait checks for an empty list.
			LevelManager.Instance.CurrentPlayableCharacters [0].GetComponent<MagnetPowerup> ().ShowMagnet ();
			yield return new WaitForSeconds (duration);
			if(LevelManager.Instance.CurrentPlayableCharacters.Count > 0)
				LevelManager.Instance.CurrentPlayableCharacters [0].GetComponent<MagnetPowerup> ().HideMagnet ();
			HasMagnet = false;
		}

		/// <summary>
		/// Sets the points multiplier.
		/// </summary>
		/// <param name="pointMult">Point mult.</param>
		/// <param name="dur">Duration.</param>
		public virtual void SetPointsMultiplier(float pointMult, float dur)
		{

			// The check must see the old multiplier, so the assignment comes after the timer
			// restart.
			if(PointMultiplier == 1)
				StartCoroutine ("ResetPointsMultiplier", dur);
			else
			{
				StopCoroutine ("ResetPointsMultiplier");
				StartCoroutine ("ResetPointsMultiplier", dur);
			}

			PointMultiplier = pointMult;
		}

		/// <summary>
		/// Resets the points multiplier.
		/// </summary>
		/// <returns>The points multiplier.</returns>
		/// <param name="duration">Duration.</param>
		private IEnumerator ResetPointsMultiplier(float duration)
		{
			yield return new WaitForSeconds (duration);
			PointMultiplier = 1f;
		}

		/// <summary>
		/// Sets the coins.
		/// </summary>
		/// <param name="coins">Coins.</param>
		public virtual void SetCoins(long coins)
		{
			Gears = coins;
			if (Singleton<GUIManager>.Instance != null)
			{
				Singleton<GUIManager>.Instance.RefreshCoins();
			}				
		}

		/// <summary>
		/// Sets the points.
		/// </summary>
		/// <param name="points">Points.</param>
		public virtual void SetPoints(float points)
		{
			Points = points;
			if (Singleton<GUIManager>.Instance != null)
			{
				Singleton<GUIManager>.Instance.RefreshPoints();
			}				
		}

		/// <summary>
		/// Sets the lives of the player.
		/// </summary>
		/// <param name="lives">Lives.</param>
		public virtual void SetLives(int lives)
		{
			CurrentLives = lives;
			if (Singleton<GUIManager>.Instance != null)
			{
				Singleton<GUIManager>.Instance.InitializeLives();
			}				
		}

		/// <summary>
		/// Subtracts from the lives of the player.
		/// </summary>
		/// <param name="lives">Lives.</param>
		public virtual void LoseLives(int lives)
		{
			CurrentLives -= lives;
			if (Singleton<GUIManager>.Instance != null)
			{
				Singleton<GUIManager>.Instance.InitializeLives();
			}				
		}
			
		/// <summary>
		/// Sets the time scale to the specified value
		/// </summary>
		/// <param name="newTimeScale">New time scale.</param>
		public virtual void SetTimeScale(float newTimeScale)
		{
			// Saves the scale in effect, not the TimeScale field; each call overwrites it, so only
			// one level of restore is kept.
			_savedTimeScale = Time.timeScale;
			Time.timeScale = newTimeScale;
		}

		/// <summary>
		/// Resets the time scale to what it was before
		/// </summary>
		public virtual void ResetTimeScale()
		{
			Time.timeScale = _savedTimeScale;
		}

		/// <summary>
		/// Pauses the game if it wasn't paused, un pauses it if it was.
		/// </summary>
		public virtual void Pause()
		{
			// Any scale above zero counts as running; pausing saves it so UnPause returns to it,
			// e.g. 1.5 comes back as 1.5.
			if (Time.timeScale>0.0f)
			{
				Singleton<GameManager>.Instance.SetTimeScale (0.0f);
			}
			else
			{
				UnPause();
			}
		}

		/// <summary>
		/// Un pauses the game.
		/// </summary>
		public virtual void UnPause()
		{
			// Restores the scale saved by the last SetTimeScale call.
			Singleton<GameManager>.Instance.ResetTimeScale ();
		}

		/// <summary>
		/// When the game is quitted, we trigger a save
		/// </summary>
		protected virtual void OnApplicationQuit()
		{
			// Saving is requested through an event; the listeners do the writing.
			MMEventManager.TriggerEvent (new MMGameEvent ("Save"));
		}

		///An enum to store possible game statuses
		public enum GameStatus { BeforeGameStart, GameInProgress, Paused, GameOver, LifeLost }
	}
}
