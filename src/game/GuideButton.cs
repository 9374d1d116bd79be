/*
 * Binds one walkthrough entry to a toggle in a shared group. Turning the toggle on shows the entry
 * in the scene's GuideDisplayPanel, and destroying the button unloads the entry and its
 * screenshot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class GuideButton : MonoBehaviour
    {
        public WalkthroughItem WalkthroughData;

        private Toggle _toggle;
        private GuideDisplayPanel _guidePanel;
        private Text _buttonText;

        public void Instantiate(WalkthroughItem walkthroughData, ToggleGroup togglegroup)
        {
            WalkthroughData = walkthroughData;
            _toggle = GetComponent<Toggle>();
            _toggle.group = togglegroup;

            _guidePanel = FindObjectOfType<GuideDisplayPanel>();
            _buttonText = GetComponentInChildren<Text>();

            _buttonText.text = TextReplaceController.GetLevelName(WalkthroughData.LevelNumber);
            _toggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    _guidePanel.ShowWalkthrough(WalkthroughData);
                }
            });
            // This is set after the listener is added, so the current level's entry is shown right
            // away when the toggle turns on.
            if(WalkthroughData.LevelNumber == GameController.CurrentLevelNumber)
            {
                _toggle.isOn = true;
            }
        }

        void OnDestroy()
        {
            Resources.UnloadAsset(WalkthroughData.LevelScreenshot);
            Resources.UnloadAsset(WalkthroughData);
        }
    }
}
