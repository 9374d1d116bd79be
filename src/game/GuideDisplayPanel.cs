/*
 * Fills the panel with a walkthrough's screenshot and text. Each time, it moves the scrollbar back
 * to value 1; Awake finds that scrollbar even among inactive children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class GuideDisplayPanel : MonoBehaviour
    {

        public Image WalkthroughImage;
        public Text WalkthroughText;

        Scrollbar _scrollbar;

        void Awake()
        {
            _scrollbar = GetComponentInChildren<Scrollbar>(true);
        }

        public void ShowWalkthrough(WalkthroughItem walkthrough)
        {
            WalkthroughImage.sprite = walkthrough.LevelScreenshot;
            WalkthroughText.text = walkthrough.GetWalkthroughText();
            _scrollbar.value = 1f;
        }
    }
}
