/*
 * Pairs up clicked boxes. The first click selects and highlights a box. A second click on a
 * different box asks the task check, and both boxes are deleted on a match. Clicking the same box
 * twice just deselects it, and either way the selection is cleared.
 */
using System;
using UnityEngine;

namespace PostMinigame
{
    class BoxSelector : MonoBehaviour
    {
        public void Activate(Func<Box[], bool> checkTask) => _checkTask = checkTask;

        private Box _firstBox;
        private Func<Box[], bool> _checkTask;

        public void Select(Box box) 
        {
            if(_firstBox == null)
            {
                _firstBox = box;
                _firstBox.Select(true);
                return;
            }
            if(_firstBox != box)
            {
                bool match = _checkTask(new Box[] { _firstBox, box });
                if (match)
                {
                    _firstBox.Delete();
                    box.Delete();
                }
            }
            _firstBox.Select(false);
            _firstBox = null;
        }
    }
}
