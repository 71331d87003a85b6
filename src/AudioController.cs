using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The game's audio service, one object for the whole run, made at its first use. Every clip plays on
/// a PlayAndRemove: music on one channel that loops until the next music replaces it, effects on
/// channels reused once they are silent. Effects played as exclusive belong to the scene and stop at
/// the next scene load.
/// </summary>
public class AudioController : MonoBehaviour
{
    public enum SoundType { SoundEffect2D, Music }

    static AudioController _instance;
    public static AudioController Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AudioController");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<AudioController>();
            }
            return _instance;
        }
    }

    public bool IsSoundMuted { get; private set; }
    public bool IsMusicMuted { get; private set; }

    // MuteAll silences everything for an ad without changing the player's own mute choices.
    private bool m_allMuted;
    private PlayAndRemove m_music;
    private AudioClip m_musicClip;
    private float m_musicVolume;
    private float m_musicPitch;
    private List<PlayAndRemove> m_sounds = new List<PlayAndRemove>();
    private List<PlayAndRemove> m_exclusive = new List<PlayAndRemove>();

    /// <summary>
    /// A duration of 0 plays the whole clip. Music always loops, and music asked for while muted is
    /// kept to start on unmute. A missing clip plays nothing, as an empty AudioSource would.
    /// </summary>
    public void Play(AudioClip clip, SoundType type = SoundType.SoundEffect2D, float volume = 1f, bool loop = false,
                     bool exclusive = false, float duration = 0f, float pitch = 1f)
    {
        if (clip == null)
            return;

        if (type == SoundType.Music)
        {
            m_musicClip = clip;
            m_musicVolume = volume;
            m_musicPitch = pitch;
            PlayMusic();
            return;
        }

        if (IsSoundMuted || m_allMuted)
            return;

        PlayAndRemove channel = m_sounds.FirstOrDefault(x => !x.IsPlaying);
        if (channel == null)
        {
            channel = NewChannel("Sound");
            m_sounds.Add(channel);
        }
        m_exclusive.Remove(channel);
        if (exclusive)
            m_exclusive.Add(channel);
        channel.Play(clip, loop, volume, duration, pitch);
    }

    public void MuteMusic()
    {
        IsMusicMuted = true;
        StopMusic();
    }

    public void UnMuteMusic()
    {
        IsMusicMuted = false;
        PlayMusic();
    }

    public void MuteSounds()
    {
        IsSoundMuted = true;
        StopSounds();
    }

    public void UnMuteSounds()
    {
        IsSoundMuted = false;
    }

    public void MuteAll()
    {
        m_allMuted = true;
        StopMusic();
        StopSounds();
    }

    public void UnMuteAll()
    {
        m_allMuted = false;
        PlayMusic();
    }

    public IEnumerator ClearExclusiveSounds()
    {
        foreach (PlayAndRemove channel in m_exclusive)
            channel.GetComponent<AudioSource>().Stop();
        m_exclusive.Clear();
        yield break;
    }

    private PlayAndRemove NewChannel(string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = transform;
        return go.AddComponent<PlayAndRemove>();
    }

    /// <summary>
    /// PlayAndRemove stops a clip after its length unless given a duration, so music gets one that
    /// never ends.
    /// </summary>
    private void PlayMusic()
    {
        if (m_musicClip == null || IsMusicMuted || m_allMuted)
            return;
        if (m_music == null)
            m_music = NewChannel("Music");
        m_music.Play(m_musicClip, true, m_musicVolume, float.MaxValue, m_musicPitch);
    }

    private void StopMusic()
    {
        if (m_music != null)
            m_music.GetComponent<AudioSource>().Stop();
    }

    private void StopSounds()
    {
        foreach (PlayAndRemove channel in m_sounds)
            channel.GetComponent<AudioSource>().Stop();
    }
}
