using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// The small and the big icon of a home.
    /// </summary>
    public class IconController : MonoBehaviour
    {
        public SpriteRenderer SmallIcon;
        public SpriteRenderer BigIcon;

        public void SetStartIcon(Sprite smallIcon, Sprite bigIcon)
        {
            SmallIcon.sprite = smallIcon;
            BigIcon.sprite = bigIcon;
        }
    }
}
