/*
 * Drives a fill image from the level's tree regenerator. Start finds the first level object with a
 * TreeRegenerator, and this object removes itself when there is none or that regenerator needs no
 * interface timer. Starting the regenerator's first state fills the image by t; starting its
 * second fills it by 1 - t, so 0.3 becomes 0.7.
 */
using System.Collections;
using System.Linq;
using Interactable;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class LevelRainTiming : MonoBehaviour
    {
        [SerializeField]
        private Image _fillImage;

        private IEnumerator Start()
        {
            var treeRegenerator = CLevelController.Instance.LevelObjectsList
                .FirstOrDefault(o => o.GetComponent<TreeRegenerator>());
            if (treeRegenerator == null)
            {
                Destroy(gameObject);
                yield break;
            }

            if (!treeRegenerator.GetComponent<TreeRegenerator>().needInterfaceTimer)
            {
                Destroy(gameObject);
                yield break;
            }

            var states = treeRegenerator.stateController.GetStates;
            states[0].interaction.StartInteraction.AddListener(SetTimer);
            states[1].interaction.StartInteraction.AddListener(ReverseSetTimer);
        }

        private void SetTimer(float t)
        {
            _fillImage.fillAmount = t;
        }

        private void ReverseSetTimer(float t)
        {
            SetTimer(1f - t);
        }
    }
}
