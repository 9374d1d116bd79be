/*
 * Tooltip panel for badges: Show copies three strings into its Text fields and moves the panel to
 * the badge, and Hide parks it 1000 units back on z.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class AwardBubble : MonoBehaviour
    {
        [SerializeField]
        private Text header;
        [SerializeField]
        private Text content;
        [SerializeField]
        private Text result;


        private void Start()
        {
            Hide();
        }

        public void Show(Vector3 position, string[] tipText)
        {
            header.text = tipText[0];
            content.text = tipText[1];
            result.text = tipText[2];
            // Clamps x to ±4.6 and keeps its sign, so -6 becomes -4.6.
            position.x = Math.Min(Math.Abs(position.x), 4.6f) * Math.Sign(position.x);
            transform.position = position;
        }

        public void Hide()
        {
            transform.position = Vector3.back * 1000;
        }
    }
}
