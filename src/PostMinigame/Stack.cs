/*
 * Holds a column of boxes up to a maximum total height. The first box is parented to the stack
 * itself, and each later box to the top of the previous one.
 */
using UnityEngine;
using System.Collections;

namespace PostMinigame
{
    public class Stack : MonoBehaviour
    {
        [SerializeField] float _maxHeght = 4; 
        private float _curentHeght;
        private Box _lastBox;

        /// <summary>
        /// With maximum 4 and current height 3, a box of height 1.5 does not fit.
        /// </summary>
        public bool IsFit(Box box) => box.GetHeght() + _curentHeght <= _maxHeght;
        public bool TryAddBox(Box box)
        {
            float height = box.GetHeght();
            if (!IsFit(box))
            {
                return false;
            }
            _curentHeght += height;
            if(_lastBox == null)
            {
                box.AddTo(transform);
            } else
            {
                box.AddTo(_lastBox);
            }
            // The new box becomes the parent for the next one.
            _lastBox = box;

            return true;
        }
    }
}
