/*
 * Ends the post minigame. It plays the end clip on a new AudioSource, freezes time and shows the
 * result panel, even if that panel is inactive.
 */
using UnityEngine;

namespace PostMinigame
{
    class GameFinisher : MonoBehaviour 
    {
        [SerializeField] AudioClip _endClip;

        public void FinishGame() 
        {
            game.SoundManager.StartSound(this, gameObject.AddComponent<AudioSource>(), _endClip, 0);
            Time.timeScale = 0;
            gameObject.GetComponentInChildren<MiniGame.ResultPanel>(true).show();
        }
    }
}
