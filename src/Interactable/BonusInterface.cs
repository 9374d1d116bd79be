/*
 * Gives the level a bonus income percent for a given resource, using the inspector value truncated
 * to an integer (12.9 gives 12).
 */
using UnityEngine;
using game;

using UnityEngine.SceneManagement;

namespace Interactable
{
    public class BonusInterface : MonoBehaviour
    {
        [SerializeField] float value;

        public void AddBonusResIncomByValue(Sprite res)
        {
            CLevelController.Instance.AddBonusIncomeResourcePercent(res,(int)value);
        }
    }
}
