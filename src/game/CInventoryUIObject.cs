/*
 * Keeps one inventory slot's icon and counter in step. The constructor finds the icon, text and
 * text holder under the slot and starts the slot hidden and empty. ChangeCount then adjusts the
 * count and shows or hides the slot, and callers can read or swap the icon sprite and read the
 * slot's world position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    class CInventoryUIObject
    {
        private GameObject base_image;
        private Text count_text;
        private ParticleSystem flash;
        private Image icon_image;
        private int count;
        private bool DisableOnZero;
        private GameObject textHolder;
        public CInventoryUIObject(GameObject _baseImage, bool _disableOnZero)
        {
            base_image = _baseImage;
            // Index 1 skips the first Image found. GetComponentsInChildren includes the slot's own
            // Image when it has one, so that Image comes first.
            icon_image = base_image.GetComponentsInChildren<Image>()[1];
            count_text = base_image.GetComponentInChildren<Text>();
            flash = base_image.GetComponentInChildren<ParticleSystem>();
            count = 0;
            SetIconSprite(null);
            base_image.SetActive(false);
            DisableOnZero = _disableOnZero;

            textHolder = count_text.transform.parent.gameObject;
            // When the text sits directly under the slot, no separate holder is toggled, so hiding
            // the number never hides the whole slot.
            if (textHolder == _baseImage) {
                textHolder = null;
            }
        }

        public void ChangeCount(int add)
        {
            count += add;

            textHolder?.SetActive(count > 0);

            count_text.text = TextReplaceController.GetCulturedNumber(count);
            base_image.SetActive(true);
            // For example, count 2 plus -3 gives -1. With DisableOnZero the slot resets to 0,
            // loses its icon and hides; without it, the slot stays shown with -1 and only the text
            // holder hides.
            if (DisableOnZero && count <= 0)
            {
                count = 0;
                SetIconSprite(null);
                base_image.SetActive(false);
            }
        }

        public Sprite GetIconSprite()
        {
            return icon_image.sprite;
        }

        public void SetIconSprite(Sprite _sprite)
        {
            icon_image.sprite = _sprite;
        }

        public Vector2 GetPosition()
        {
            return base_image.transform.position;
        }
    }
}
