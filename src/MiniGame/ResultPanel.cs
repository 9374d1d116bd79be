using UnityEngine;

namespace MiniGame {
    /// <summary>
    /// The minigame's result: its child "medals" holds one object per medal step (silver, gold).
    /// </summary>
    public class ResultPanel : MonoBehaviour {
        /// <summary>
        /// Shows the panel with as many medal children as StarScore's result (0 none, 1 silver,
        /// 2 gold).
        /// </summary>
        public void show() {
            gameObject.SetActive(true);
            int result = FindObjectOfType<StarScore>().getCurenResult();
            Transform medals = transform.Find("medals");
            for (int i = 0; i < medals.childCount; i++) {
                medals.GetChild(i).gameObject.SetActive(i < result);
            }
        }
    }
}
