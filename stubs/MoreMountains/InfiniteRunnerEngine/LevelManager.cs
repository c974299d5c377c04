// Replacement of the Infinite Runner Engine asset's LevelManager: spawns the run's character, keeps speed and distance, and handles death, revive and level loads.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using MoreMountains.Tools;

namespace MoreMountains.InfiniteRunnerEngine
{
    public class LevelManager : Singleton<LevelManager>
    {
        /// where the character is spawned when the run starts
        public Transform StartingPosition;
        /// the speed the run starts at
        public float InitialSpeed = 10f;
        /// the speed can't go above this through acceleration
        public float MaximumSpeed = 50f;
        /// the speed gained per second while the run goes on
        public float SpeedAcceleration = 1f;
        /// the points given per second while the run goes on
        public float PointsPerSecond = 20f;

        public List<PlayableCharacter> CurrentPlayableCharacters = new List<PlayableCharacter>();
        /// the distance covered since the run started
        public float DistanceTraveled { get; protected set; }
        /// the current speed of the level
        public float Speed { get; protected set; }

        /// the speed the level had when the last character died, given back on revive
        [HideInInspector]
        public float _deathSpeed;

        protected Coroutine _boostCoroutine;
        protected float _speedBeforeBoost;

        // A restart asked by GameEndController/LevelSelector.RestartLevel skips the hub and starts the run once
        // CharactersController has the equipped character from the server (its skins come last); a load to the hub
        // fades back to the menu songs.
        protected virtual IEnumerator Start()
        {
            if (Singleton<PlayerInformation>.Instance.restartNoMenu)
            {
                Singleton<PlayerInformation>.Instance.restartNoMenu = false;
                while (Singleton<CharactersController>.Instance.characterSkins.Count == 0)
                {
                    yield return null;
                }
                FindObjectOfType<PlaneClickController>().PlaneClick();
            }
            else if (PersistentSingleton<MusicController>.Instance.currentSongType != MusicController.MusicType.Menu)
            {
                PersistentSingleton<MusicController>.Instance.FadeToMenuSong();
            }
        }

        protected virtual void Update()
        {
            if (Singleton<GameManager>.Instance.Status != GameManager.GameStatus.GameInProgress)
            {
                return;
            }
            DistanceTraveled += Speed * Time.deltaTime;
            if (Speed < MaximumSpeed)
            {
                Speed += SpeedAcceleration * Time.deltaTime;
            }
        }

        // Starts the run (plane, start button, restart) to the in-game songs: the equipped character appears at
        // StartingPosition and the scoring begins.
        public virtual void StartLevelExternal()
        {
            PersistentSingleton<MusicController>.Instance.FadeToInGameSong();
            InstantiateCharacter();
            SetSpeed(InitialSpeed);
            ResetDistance();
            Singleton<GameManager>.Instance.SetPointsPerSecond(PointsPerSecond);
            Singleton<GameManager>.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
            Singleton<GameManager>.Instance.AutoIncrementScore(true);
        }

        // Swaps a running character for the one now equipped; outside a run the next start spawns it.
        public virtual void ChangeCharacter()
        {
            if (CurrentPlayableCharacters.Count > 0)
            {
                InstantiateCharacter();
            }
        }

        // The equipped skin's prefab, or the equipped character's own when the equipped skin belongs to another character.
        protected virtual GameObject EquippedCharacterPrefab()
        {
            PlayersCharacters characters = Singleton<PlayerInformation>.Instance.characters;
            CharacterSkinObject skin = Singleton<CharactersController>.Instance.GetCharacterSkinByID(characters.CurrentCharacterSkinID);
            if (skin != null && skin.character.CharacterID == characters.CurrentCharacterID)
            {
                return skin.charPrefab;
            }
            return Singleton<CharactersController>.Instance.GetCharacterByID(characters.CurrentCharacterID).charPrefab;
        }

        protected virtual void InstantiateCharacter()
        {
            foreach (PlayableCharacter character in CurrentPlayableCharacters)
            {
                Destroy(character.gameObject);
            }
            CurrentPlayableCharacters.Clear();
            GameObject newCharacter = Instantiate(EquippedCharacterPrefab(), StartingPosition.position, Quaternion.identity);
            CurrentPlayableCharacters.Add(newCharacter.GetComponent<PlayableCharacter>());
        }

        public virtual void SetSpeed(float newSpeed)
        {
            Speed = newSpeed;
        }

        public virtual void ResetDistance()
        {
            DistanceTraveled = 0;
        }

        // Multiplies the speed for a while; a new boost during one restarts its time from the speed before the first.
        public virtual void BoostPlayerEntry(float multiplier, float duration)
        {
            StopBoost();
            _boostCoroutine = StartCoroutine(Boost(multiplier, duration));
        }

        protected virtual IEnumerator Boost(float multiplier, float duration)
        {
            _speedBeforeBoost = Speed;
            SetSpeed(Speed * multiplier);
            yield return new WaitForSeconds(duration);
            SetSpeed(_speedBeforeBoost);
            _boostCoroutine = null;
        }

        protected virtual void StopBoost()
        {
            if (_boostCoroutine != null)
            {
                StopCoroutine(_boostCoroutine);
                _boostCoroutine = null;
                SetSpeed(_speedBeforeBoost);
            }
        }

        // Called when a character dies (once: a second hit in the same frame finds it gone): the level stops and,
        // once no character is left, the game ends.
        public virtual void KillCharacter(PlayableCharacter player)
        {
            if (!CurrentPlayableCharacters.Remove(player))
            {
                return;
            }
            StopBoost();
            _deathSpeed = Speed;
            SetSpeed(0);
            player.Die();
            if (CurrentPlayableCharacters.Count == 0)
            {
                GameManager gameManager = Singleton<GameManager>.Instance;
                gameManager.SetStatus(GameManager.GameStatus.GameOver);
                Singleton<PlayerInformation>.Instance.GameEnd(gameManager.Gears, (long)gameManager.Points, gameManager.KilledEnemies, (long)DistanceTraveled);
            }
        }

        // After a revive: the character comes back and the run goes on with its score and distance.
        public virtual void ResetLevel()
        {
            InstantiateCharacter();
            Singleton<GameManager>.Instance.SetStatus(GameManager.GameStatus.GameInProgress);
        }

        public virtual void GotoLevel(string levelName)
        {
            SceneManager.LoadScene(levelName);
        }
    }
}
