using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Shows one of its sprites on the SpriteRenderer of its object.
    /// </summary>
    public class CImageHolder : MonoBehaviour
    {
        public List<Sprite> Sprites = new List<Sprite>();

        private int index;

        /// <summary>
        /// After the last sprite comes the first.
        /// </summary>
        public void NextSprite()
        {
            SetSpriteBy((index + 1) % Sprites.Count);
        }

        public void SetSpriteBy(int index)
        {
            this.index = Mathf.Clamp(index, 0, Sprites.Count - 1);
            GetComponent<SpriteRenderer>().sprite = Sprites[this.index];
        }
    }
}
