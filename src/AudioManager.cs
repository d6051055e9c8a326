/*
 * Keeps one audio object alive across scene loads, with one AudioSource for each configured Sound,
 * all routed to one mixer group, and plays sounds by name. The isMute flag blocks Play and
 * MusicOff. Mute pauses every source, and Unmute resumes only the sounds that Mute marked as
 * playing.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{

    public static AudioManager instance;

    public AudioMixerGroup mixerGroup;

    public Sound[] sounds;

    public bool isMute;

    void Awake() {
        // When a scene that contains another copy loads, that copy is destroyed before it builds
        // any sources, so the first instance and its running theme continue.
        if(instance != null) {
            Destroy(gameObject);
            return;
        } else {
            instance = this;

            DontDestroyOnLoad(gameObject);
        }

        foreach (Sound s in sounds) {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
            s.source.outputAudioMixerGroup = mixerGroup;
        }

        Play("MainTheme");
    }

    public void Play(string sound)
    {
        if (isMute){
            return;
        }
        // Array.Find returns the first Sound whose name matches exactly, or null if none does.
        Sound s = System.Array.Find(sounds, item => item.name == sound);
        if(s == null) {
            Debug.LogWarning("Sound: " + sound + " not found!");
            return;
        }

        s.source.volume = s.volume;
        s.source.Play();

    }

    public void Mute() {
        isMute = true;

        foreach (Sound s in sounds) {
          if (s.source.isPlaying) {
            s.isPlaying = true;
          }
          s.source.Pause();
        }
    }

    public void Unmute() {
        isMute = false;

        foreach (Sound s in sounds) {
          // Clearing the flag here means the next Mute records the playing sounds from scratch.
          if (s.isPlaying) {
            s.isPlaying = false;
            s.source.Play();
          }
        }
    }

    public void MusicOff() {
        if (isMute){
            return;
        }
        Sound s = System.Array.Find(sounds, item => item.name == "MainTheme");
        if(s == null) {
            Debug.LogWarning("Sound: " + "MainTheme" + " not found!");
            return;
        }


        s.source.volume = 0;
        s.source.Pause();
    }

    public void MusicOn() {
        Play("MainTheme");
    }
}
