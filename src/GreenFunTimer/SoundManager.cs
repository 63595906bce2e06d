/*
 * Holds one persistent audio instance with two AudioSources: musicSource loops background music
 * and soundSource plays overlapping one-shot effects. The first instance to wake claims the static
 * Instance and survives scene loads. Each later copy destroys its own GameObject. The named Play
 * methods send fixed clips through PlaySound.
 */
using UnityEngine;

namespace GreenFunTimer
{
    public class SoundManager : MonoBehaviour
    {
        public AudioSource musicSource;
        public AudioSource soundSource;

        [Header("Background Music")]
        public AudioClip backgroundMusic;

        [Header("Sound Effects")]
        public AudioClip m_WheelRotateSound;
        public AudioClip m_ButtonClickSound;
        public AudioClip m_TimerSound;
        public AudioClip m_NoMoreSound;
        public AudioClip m_WinSound;
        public AudioClip m_LoseSound;

        public static SoundManager Instance { get; private set; }

        private const string MusicPrefKey = "Music";
        private const string SoundPrefKey = "Sound";

        private void Awake()
        {
            // Other scripts call SoundManager.Instance directly, so it must exist before they do.
            if (Instance == null)
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // The whole duplicate GameObject is removed, including anything else attached to
                // it.
                Destroy(gameObject);
            }
        }

        private void Start()
        {
        }

        public void PlayMusic(AudioClip clip)
        {
            // Passing the clip that is already assigned keeps it playing without restarting it.
            if (musicSource.clip == clip) return;
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
        }

        public void PauseMusic()
        {
            musicSource.Pause();
        }

        public void UnPauseMusic()
        {
            musicSource.UnPause();
        }

        public void MuteSound(bool mute)
        {
            // Affects effects only; musicSource is left unchanged.
            soundSource.mute = mute;
        }

        public void PlaySound(AudioClip clip)
        {
            // PlayOneShot lets effects overlap instead of replacing one another.
            soundSource.PlayOneShot(clip);
        }

        public void PlayWheelRotateSound()
        {
            PlaySound(m_WheelRotateSound);
        }

        public void StopWheelRotateSound()
        {
            // Stop halts everything soundSource is playing, so any other effect still sounding is
            // cut off along with the wheel clip.
            if (soundSource.isPlaying)
            {
                soundSource.Stop();
            }
        }

        public void PlayNoMoreSound()
        {
            PlaySound(m_NoMoreSound);
        }

        public void PlayWinSound()
        {
            PlaySound(m_WinSound);
        }

        public void PlayLooseSound()
        {
            PlaySound(m_LoseSound);
        }

        public void PlayButtonClickSound()
        {
            PlaySound(m_ButtonClickSound);
        }

        public void PlayTimerSound()
        {
            PlaySound(m_TimerSound);
        }
    }
}
