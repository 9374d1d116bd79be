using UnityEngine;

/// <summary>
/// Plays this object's clips on its AudioSource, e.g. from animation events.
/// </summary>
public class AnimationHelper : MonoBehaviour
{
    public AudioClip[] clips;
    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        if (!audioSource)
            audioSource = gameObject.AddComponent<AudioSource>();
    }

    public void StartSound(int index)
    {
        StartSoundWithDalay(index, 0f);
    }

    public void StartSoundWithDalay(int index, float delay)
    {
        game.SoundManager.StartSound(this, audioSource, clips[index], delay);
    }
}
