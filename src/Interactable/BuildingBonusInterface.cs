/*
 * Holds a bonus amount, a resource sprite and a building name set in the inspector, plus a method
 * that takes a bonus value.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

using UnityEngine.SceneManagement;

namespace Interactable
{
    public class BuildingBonusInterface : MonoBehaviour
    {
        [SerializeField] float value;
        [SerializeField] Sprite resourse;
        [SerializeField] string buildingsName;

        public void SetBonus(float value)
        {

        }
    }
}
