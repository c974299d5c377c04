/*
 * Plays background music as a persistent singleton, picking random clips from a menu list or an
 * in-game list. Update starts a new clip of the current category whenever the player is not
 * playing, so the music keeps going from one clip to the next. Fades pause a coroutine between
 * volume steps to swap categories: they lower the volume in quarters, switch the clip, then raise
 * it back to where it started. Volume comes from PlayerPrefs when the object is enabled.
 */
using MoreMountains.InfiniteRunnerEngine;
using MoreMountains.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

	public class MusicController : PersistentSingleton<MusicController>
    {
        public AudioSource audioPlayer;
        public List<AudioClip> songs;
        public List<AudioClip> mainMenuSongs;
        public List<AudioClip> inGameSongs;
        /// <summary>
        /// currentSong is compared with each new pick so the same clip is not chosen twice in a
        /// row.
        /// </summary>
        public AudioClip currentSong = new AudioClip();
        public MusicType currentSongType;


        void OnEnable()
        {
            audioPlayer = GetComponent<AudioSource>();
            // PlayerPrefs.GetFloat returns 0 if "Volume" was never saved, which starts the player
            // silent.
            float volume = PlayerPrefs.GetFloat("Volume");
            audioPlayer.volume = volume;
        }

        // Update is called once per frame
        void Update()
        {
            if (Singleton<PlayerInformation>.Instance.settings != null)
            {
                // When settings exist, a muted player is left stopped. Without settings, a new
                // clip starts regardless of volume.
                if (audioPlayer.volume > 0 && audioPlayer.isPlaying == false)
                {
                    if (currentSongType == MusicType.InGame)
                    {
                        PlayInGameSong();
                    }
                    else
                    {
                        PlayMainMenuSong();
                    }
                }
            } else
            {
                if (audioPlayer.isPlaying == false)
                {
                    if (currentSongType == MusicType.InGame)
                    {
                        PlayInGameSong();
                    }
                    else
                    {
                        PlayMainMenuSong();
                    }
                }
            }
        }

        public void PlayNextSong()
        {
            AudioClip newSong = new AudioClip();
            // The pick is re-rolled while it matches the current clip; with a single clip the loop
            // stops at once and repeats it.
            do
            {
                newSong = songs[UnityEngine.Random.Range(0, songs.Count)];
            } while (newSong == currentSong && songs.Count > 1);

            audioPlayer.clip = newSong;
            currentSong = newSong;
            audioPlayer.Play();
        }

        public void StopPlaying()
        {
            audioPlayer.Pause();
        }

        public void ContinuePlaying()
        {
            if (audioPlayer.volume > 0f)
            {
                audioPlayer.Play();
            }
        }

        public void PlayMainMenuSong()
        {
            AudioClip newSong = new AudioClip();
            do
            {
                newSong = mainMenuSongs[UnityEngine.Random.Range(0, mainMenuSongs.Count)];
            } while (newSong == currentSong && mainMenuSongs.Count > 1);

            audioPlayer.clip = newSong;
            currentSong = newSong;
            audioPlayer.Play();
            // Recording the category lets Update pick the next clip from the same list when this
            // one ends.
            currentSongType = MusicType.Menu;
        }

        public void PlayInGameSong()
        {
            AudioClip newSong = new AudioClip();
            do
            {
                newSong = inGameSongs[UnityEngine.Random.Range(0, inGameSongs.Count)];
            } while (newSong == currentSong && inGameSongs.Count > 1);

            audioPlayer.clip = newSong;
            currentSong = newSong;
            audioPlayer.Play();
            currentSongType = MusicType.InGame;
        }

        public void FadeToMenuSong()
        {
            StartCoroutine(FadeToMenuCoroutine());
        }

        public void FadeToInGameSong()
        {
            StartCoroutine(FadeToInGameCoroutine());
        }

        private IEnumerator FadeToMenuCoroutine()
        {
            float startingVolume = audioPlayer.volume;
            // Each step is a quarter of the starting volume. From 0.8 the step is 0.2, so four
            // 0.15-second waits fade the music out in about 0.6 seconds, and fading back in takes
            // as long.
            float volumeStep = startingVolume / 4;
            do
            {
                yield return new WaitForSeconds(0.15f);
                audioPlayer.volume -= volumeStep;
            } while (audioPlayer.volume > 0f);
            // Setting the volume to exactly 0 clears any float remainder, such as a slightly
            // negative value, before the next clip starts.
            audioPlayer.volume = 0f;
            PlayMainMenuSong();
            do
            {
                yield return new WaitForSeconds(0.15f);
                audioPlayer.volume += volumeStep;
            } while (audioPlayer.volume < startingVolume);
            // Restoring the stored value undoes any overshoot from the last step up.
            audioPlayer.volume = startingVolume;
        }

        private IEnumerator FadeToInGameCoroutine()
        {
            float startingVolume = audioPlayer.volume;
            float volumeStep = startingVolume / 4;
            do
            {
                yield return new WaitForSeconds(0.15f);
                audioPlayer.volume -= volumeStep;
            } while (audioPlayer.volume > 0f);
            audioPlayer.volume = 0f;
            PlayInGameSong();
            do
            {
                yield return new WaitForSeconds(0.15f);
                audioPlayer.volume += volumeStep;
            } while (audioPlayer.volume < startingVolume);
            audioPlayer.volume = startingVolume;
        }

        /// <summary>
        /// Update uses InGame to choose the in-game list and any other value for the menu list.
        /// </summary>
        public enum MusicType
        {
            None,
            Menu,
            InGame
        }
    }
