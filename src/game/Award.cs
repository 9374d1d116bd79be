/*
 * Drives one badge image in a chain of tiers. The badge stays grey and half transparent until the
 * value it is given reaches its Level, then turns full colour and reveals the NextAward tier.
 * ParentStart must run first, because it caches the bubble and the Image that every later call
 * uses. SetRichedValue then picks the colour, and SetFullTipText stores the three strings that
 * hovering hands to the shared AwardBubble. Hover highlight only switches between the four fixed
 * colours below.
 */
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class Award : MonoBehaviour
    {
        private Color shadowColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        private readonly Color highlightedShadowColor = new Color(0.7f, 0.7f, 0.7f, 0.7f);
        private readonly Color normalColor = new Color(1, 1, 1, 1);
        private readonly Color highlightedNormalColor = new Color(0.7f, 0.7f, 0.7f, 1);

        private int lastValue;

        [SerializeField]
        private int Level;
        [SerializeField]
        private Award NextAward;

        private AwardBubble buble;
        private Image self;
        private readonly string[] TipText = new string[3];

        public int ParentStart(AwardBubble _buble)
        {
            buble = _buble;
            self = GetComponentInChildren<Image>();
            SetColor(shadowColor);
            // The collider sized to the image is what lets OnMouseEnter and OnMouseExit fire for
            // this UI element.
            // Added once; each later enable of the board reuses it.
            var collider = GetComponent<BoxCollider2D>();
            if (!collider)
                collider = gameObject.AddComponent<BoxCollider2D>();
            collider.size = self.rectTransform.sizeDelta;
            // Gives the next tier a fully transparent shadow; this only takes effect if that
            // tier's own ParentStart runs afterwards, since that call is what applies shadowColor.
            if (NextAward)
                NextAward.shadowColor = new Color(0.5f, 0.5f, 0.5f, 0f);
            // GetComponentsInParent counts this component too, so a top-level badge returns 1 and
            // one nested under another badge returns 2.
            return GetComponentsInParent<Award>().Length;
        }

        /// <summary>
        /// Returns 0 once value has reached Level, otherwise Level itself. With Level 10, a value
        /// of 7 returns 10 and keeps the next tier hidden, while 12 returns 0 and shows it.
        /// </summary>
        public int SetRichedValue(int value)
        {
            lastValue = value;
            if (NextAward)
                NextAward.gameObject.SetActive(value >= Level);
            if (value >= Level)
            {
                SetColor(normalColor);
                // Once reached, a tier that has a successor is disabled; the last tier of a chain
                // stays enabled.
                enabled = NextAward == null;
                return 0;
            }

            OnMouseExit();
            return Level;
        }

        public Sprite GetSprite()
        {
            return self.sprite;
        }

        internal void SetFullTipText(string tipName, string tipText, string tipResult)
        {
            TipText[0] = tipName;
            TipText[1] = tipText;
            TipText[2] = tipResult;
            FindTextAndFill("name", tipName);
            FindTextAndFill("text", tipText);
            FindTextAndFill("result", tipResult);
        }

        private void FindTextAndFill(string textName, string text)
        {
            var textTr = transform.Find(textName);
            if (!textTr)
                return;
            var textUI = textTr.GetComponent<Text>();
            if (!textUI)
                return;
            textUI.text = text;
        }

        private void OnMouseEnter()
        {
            buble.Show(transform.position, TipText);
            Highlight();
        }

        private void OnMouseExit()
        {
            buble.Hide();
            Downlight();
        }

        private void Highlight()
        {
            if (self.color == shadowColor)
                SetColor(highlightedShadowColor);
            if (self.color == normalColor)
                SetColor(highlightedNormalColor);
        }

        private void Downlight()
        {
            if (self.color == highlightedShadowColor)
                SetColor(shadowColor);
            if (self.color == highlightedNormalColor)
                SetColor(normalColor);
        }

        private void SetColor(Color color)
        {
            self.color = color;
        }
    }
}
