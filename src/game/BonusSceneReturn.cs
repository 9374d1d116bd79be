/*
 * Button handler that asks SceneManager.Instance to load MapScene.
 */
using UnityEngine;

namespace game
{
    public class BonusSceneReturn : MonoBehaviour
    {
        public void MoveToMapScene()
        {
            SceneManager.Instance.MoveToScene("MapScene");
        }
    }
}
