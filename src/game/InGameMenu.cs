/*
 * Pauses the game and all sound while the menu is enabled, and resumes at time scale 1 when it is
 * disabled. Its confirm panel takes its title from the scene key and routes the yes button to
 * MoveToScene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class InGameMenu : MonoBehaviour
    {

        public void ShowSimplePanel(string scene_name)
        {
            Transform confirm_panel = transform.Find("all").Find("simple_panel");
            confirm_panel.Find("title").GetComponent<Text>().text = TextReplaceController.GetTextByKey(scene_name + "_title");
            confirm_panel.GetComponent<Panel>().Open();
            Button.ButtonClickedEvent onClick = confirm_panel.Find("yes_button").GetComponent<Button>().onClick;
            // Clearing old listeners keeps one target per button press; otherwise scenes from
            // earlier panels would also load.
            onClick.RemoveAllListeners();
            onClick.AddListener(() => MoveToScene(scene_name));
        }

        public void MoveToScene(string button_name)
        {
            // Stored before every move, including restarts.
            ProfileManager.SetString("AfterCartooneScene", "MapScene");
            if (button_name == "continue_button")
            {
                // continue_button goes to the config's next cartoon when one is set, else to
                // MapScene. Restart reloads the scene, and any other value is taken as a scene
                // name.
                if (CLevelConfig.Instance && CLevelConfig.Instance.next_cartoon != "")
                {
                    SceneManager.Instance.MoveToScene(CLevelConfig.Instance.next_cartoon);
                }
                else {
                    SceneManager.Instance.MoveToScene("MapScene");
                }
            }
            else if (button_name == "Restart")
            {
                SceneManager.Instance.RestartScene();
            }
            else {
                SceneManager.Instance.MoveToScene(button_name);
            }
        }

        void OnEnable()
        {
            SoundManager.SetAllSoundPause(true);
            Time.timeScale = 0;
        }

        void OnDisable()
        {
            SoundManager.SetAllSoundPause(false);
            Time.timeScale = 1;
        }
    }
}
