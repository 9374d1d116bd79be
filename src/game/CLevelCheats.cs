/*
 * Debug keys for a level, kept only when GameController allows gameplay cheats, otherwise the
 * component destroys itself on Start. Number keys add resources; other keys clear the profile,
 * finish the level, reset cameras or change game speed.
 */
using UnityEngine;

namespace game
{
    public class CLevelCheats : MonoBehaviour
    {
        public Sprite[] cheatsResources;
        ResourceList addCheatRes;
        void Start()
        {
			if(!GameController.IsGamePlayCheats)
			{
				Destroy(this);
			}
            addCheatRes = new ResourceList();
        }
        void Update()
        {
            for (int i = 0; i < cheatsResources.Length; i++)
            {
				// Key 1 maps to cheatsResources[0], key 2 to [1] and so on, each release adding
				// 50.
				if(Input.GetKeyUp(KeyCode.Alpha1 + i))
                {
                    addCheatRes.AddResource(cheatsResources[i], 50);
                }
            }
            if (!addCheatRes.IsEmpty())
            {
                CLevelController.Instance.AddResource(addCheatRes, false);
                // Positive values are cleared once handed to the level, so the same 50 is not
                // added again next frame.
                addCheatRes.RemovePositiveValues();
            }

            if(Input.GetKeyUp(KeyCode.C))
            {
                ProfileManager.DeleteAllProperty();
                ProfileManager.SaveProfile();
            }

            if (Input.GetKeyUp(KeyCode.KeypadEnter))
            {
                CLevelController.Instance.SetLevelComplete();
            }
            if (Input.GetKeyUp(KeyCode.Alpha0))
            {
                Camera.SetupCurrent(GameObject.Find("Main Camera").GetComponent<Camera>());
                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = false;
                GameObject.Find("BG Camera").GetComponent<Camera>().enabled = true;
            }
            if(Input.GetKeyUp(KeyCode.KeypadPlus))
            {
                // Each press doubles or halves timeScale, e.g. 1 to 0.5 to 0.25.
                Time.timeScale *= 2f;
            }
            if(Input.GetKeyUp(KeyCode.KeypadMinus))
            {
                Time.timeScale /= 2f;
            }
        }

    }
}
