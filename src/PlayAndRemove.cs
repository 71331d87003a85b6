using UnityEngine;

public class PlayAndRemove : MonoBehaviour 
{
    private AudioSource audioSource;

    public bool IsPlaying
    {
        get
        {
            // Valid only after Play has added the AudioSource.
            return audioSource.isPlaying;
        }
    }
	
    public void Play(AudioClip audioClip, bool loop, float volume, float duration, float pitch)
    {
        if (!audioSource)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        audioSource.playOnAwake = false;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.clip = audioClip;
        audioSource.loop = loop;
        audioSource.volume = volume;
        audioSource.pitch = pitch;
        audioSource.Play();
        // A duration of 0 stops after the clip length, without regard to pitch or loop. Each Play
        // cancels the stop an earlier one scheduled.
        CancelInvoke("RemoveAudio");
        Invoke("RemoveAudio", duration != 0 ? duration : audioClip.length);
        
    }

    private void RemoveAudio()
    {
        audioSource.Stop ();
    }
}
