/*
 * Plays a particle effect and a sound each time the object's stages complete. At start the effect
 * prefab is copied as a child 10 units along negative z. The completion listener is registered
 * only when a prefab is assigned, so without one neither the sound nor the effect plays.
 */
using UnityEngine;

namespace Interactable
{
public class FXActivator : ObjectComponent {

    [SerializeField] private ParticleSystem OnStagesCompleteFX;
    [SerializeField] AudioClip OnStagesCompleteClip;

    AudioSource audioSorce;

    InteractableObject self;

    public override void OnStartObject()
    {
        self = GetComponent<InteractableObject>();
        audioSorce = gameObject.AddComponent<AudioSource>();
        if (OnStagesCompleteFX)
        {
            OnStagesCompleteFX = Instantiate(OnStagesCompleteFX, transform.position + Vector3.back * 10, Quaternion.identity, transform);
            self.OnObjectStagesComplete.AddListener(OnObjectStagesComplete);
        }
    }

    private void OnObjectStagesComplete(EventInfo info)
    {
        game.SoundManager.StartSound(this, audioSorce, OnStagesCompleteClip);
        OnStagesCompleteFX.Play();
    }
 }
}
