/*
 * Holds the last enabled instance in a static field so static calls can reach its FirstPart, which
 * is set up again on each enable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CUIinventory : MonoBehaviour
    {
        private static CUIinventory Instance;

        [SerializeField]
        UIinventoryPart FirstPart;

        private void OnEnable()
        {
            Instance = this;
            if (FirstPart == null)
            {
                FirstPart = null;
                return;
            }
            FirstPart.Instantiate();
        }
        
        public static void ChangeInventoryObject(Sprite sprite, int count)
        {
            // A null sprite is ignored, and calls do nothing when there is no instance or part.
            if (sprite == null) return;
            Instance?.FirstPart?.ChangeInventoryObject(sprite, count);
        }

        public static Vector3 GetPosition(Sprite sprite)
        {
            // Falls back to (0, 5, 0) when no instance or part is set.
            return Instance?.FirstPart?.GetPosition(sprite) ?? new Vector3(0f, 5f);
        }
    }
}
