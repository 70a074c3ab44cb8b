/*
 * Plays named sound effects and one looping music track, following the mute flags in the save.
 * ManualAwake must run before any other member. It builds the name-to-clip map, sets up the
 * AudioSource for effects, adds a second AudioSource for music, applies both mute flags and starts
 * the music.
 */
using System.Collections.Generic;
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.Controllers
{
    public class SoundController : Singleton<SoundController>
    {
        private Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
        public AudioClip[] clips;
        private AudioSource audioSrc;

        public AudioSource LotteryBgMusic { get; private set; }

        public AudioSource GameBgMusic { get; private set; }

        public void ManualAwake()
        {
            foreach (var audioClip in clips)
            {
                // Dictionary.Add throws if two clips share a name.
                sounds.Add(audioClip.name, audioClip);
            }

            // Setup runs before the music source is added, so its GetComponent lookup cannot pick
            // the music AudioSource as the effect source.
            Setup();

            GameBgMusic = gameObject.AddComponent<AudioSource>();
            Set(GameBgMusic, "Danoizz_MorningAgain", 0.7f);

            UpdateMusicState();
            UpdateSoundState();

            GameBgMusic.Play();
        }

        public void Play(string clipName, float volume = 1, float delay = 0)
        {
            // An unknown clip name throws KeyNotFoundException.
            var clip = sounds[clipName];
            if (delay > 0)
            {
            }
            else
            {
                // The volume is scaled by the listener volume; a listener volume of 0.5 and the
                // 0.85 used for clicks give 0.425.
                audioSrc.PlayOneShot(clip, AudioListener.volume*volume);
            }
        }

        public void UpdateSoundState()
        {
            // Only the effect source is muted here; music has its own flag and method.
            audioSrc.mute = Singleton<Main>.Instance.save.isSoundOff;
        }

        public void UpdateMusicState()
        {
            GameBgMusic.mute = Singleton<Main>.Instance.save.isMusicOff;
        }

        public void StopBgMusic()
        {
            GameBgMusic.Stop();
        }

        private void Set(AudioSource gameBgMusic, string clipName, float volume)
        {
            gameBgMusic.clip = sounds[clipName];
            gameBgMusic.loop = true;
            // The scaled value is stored once, so later changes to AudioListener.volume do not
            // reach this source.
            gameBgMusic.volume = AudioListener.volume*volume;
            gameBgMusic.playOnAwake = true;
        }

        private void Setup()
        {
            if (audioSrc == null)
            {
                audioSrc = gameObject.GetComponent<AudioSource>();
            }
            if (audioSrc == null)
            {
                audioSrc = gameObject.AddComponent<AudioSource>();
                audioSrc.playOnAwake = false;
            }
        }
    }
}
