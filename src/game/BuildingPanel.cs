/*
 * Pops up a radial choice menu at a building. ShowPanel moves the panel to the first BubbleInfo's
 * position, fans its child buttons around it, and wires each button to hide the panel, pass its
 * index to the sender, and show or hide the hover bubble for its BubbleInfo. Start must have run
 * first, since it caches the RectTransform and sets Instance. Hiding moves the panel to z 100
 * instead of deactivating it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ResourceValue = System.Collections.Generic.KeyValuePair<UnityEngine.Sprite, int>;

namespace game
{
    public class BuildingPanel : MonoBehaviour
    {
        public static BuildingPanel Instance;
        private RectTransform bubbleRectTransform;

        private List<BubbleInfo> bubbleInfos = new List<BubbleInfo>();
        private readonly List<Text> incomeTexts = new List<Text>();
        private readonly List<Text> needTexts = new List<Text>();
        private readonly List<Image> incomeImage = new List<Image>();
        private readonly List<Image> needImage = new List<Image>();

        [SerializeField]
        private Text Title;

        private Text nowText;
        private Image nowImage;
        private Text afterText;
        private Image afterImage;

        private Color defaultColor;
        private Color brightColor;

        // Use this for initialization
        void Start()
        {
            Instance = this;
            gameObject.SetActive(true);
            bubbleRectTransform = gameObject.GetComponent<RectTransform>();

        }

        // Update is called once per frame
        void Update()
        {

        }

        internal void ShowPanel(List<BubbleInfo> _infos, IBuildingPanelUser sender)
        {
            int buttonIndex = 0;
            bubbleInfos = _infos;
            bubbleRectTransform.position = new Vector3(_infos[0].position.x, bubbleInfos[0].position.y, -10);
            SetButtonsPosition(bubbleRectTransform.anchoredPosition);
            foreach (var b in GetComponentsInChildren<Button>())
            {
                // Copied on each iteration so each lambda keeps its own index; the i-th button
                // found pairs with _infos[i], so the list needs at least as many entries as there
                // are buttons.
                var index = buttonIndex;
                ++buttonIndex;
                b.onClick.RemoveAllListeners();
                b.onClick.AddListener(HidePanel);

                b.onClick.AddListener(() => { sender.Choice(index); });


                // Index 1 is the icon because index 0 is the button's own Image. The sprite is
                // moved to the icon and cleared in the info, so the hover bubble then shows no
                // picture.
                var icon = b.GetComponentsInChildren<Image>()[1];
                icon.sprite = bubbleInfos[index].bigSprite;
                bubbleInfos[index].bigSprite = null;
                icon.color = CLevelController.Instance.EnoughResources(bubbleInfos[index].needRes) ? Color.white : new Color(1, 1, 1, .5f);

                var background = b.GetComponentsInChildren<Image>()[0];
                background.color = CLevelController.Instance.EnoughResources(bubbleInfos[index].needRes) ? Color.white : new Color(1, 1, 1, 0);
                bubbleInfos[index].position = GetBubblePosition(b.transform);
                // A near-zero delay makes CBubble place the bubble on its next Update instead of
                // waiting the default 0.2 s.
                bubbleInfos[index].deltaTime = 0.0000001f;
                // Each button needs an EventTrigger with PointerEnter and PointerExit entries;
                // HideBubble only hides a bubble that this panel opened.
                var trigger = b.GetComponent<EventTrigger>();
                var pointerEnterEntry = trigger.triggers.Find(t => t.eventID == EventTriggerType.PointerEnter);
                pointerEnterEntry.callback.RemoveAllListeners();
                pointerEnterEntry.callback.AddListener(data => { CLevelController.Instance.Bubble.ShowBubble(bubbleInfos[index], gameObject); });
                var pointerExitEntry = trigger.triggers.Find(t => t.eventID == EventTriggerType.PointerExit);
                pointerExitEntry.callback.RemoveAllListeners();
                pointerExitEntry.callback.AddListener(data => { CLevelController.Instance.Bubble.HideBubble(gameObject); });
            }
        }

        private Vector2 GetBubblePosition(Transform button)
        {
            // The offset from the parent keeps only its side, as ±2, and stretches y by 1.1: a
            // button at (1, 0.5) from its parent gives button + (2, -1.35).
            var delta = button.position - button.parent.position;
            delta.x = 2 * System.Math.Sign(delta.x);
            delta.y *= 1.1f;
            return button.position + delta + Vector3.down * 1.9f;

        }

        private void SetButtonsPosition(Vector3 panelPosition)
        {
            var panelSize = transform.parent.GetComponent<RectTransform>().sizeDelta.x;
            var panelHalf = new Vector2(panelSize / 2 - 400, 150);
            // Buttons fan downward when the panel sits above y 150 and upward otherwise, and turn
            // inward when the panel is farther from centre than half the parent width minus 400.
            var rotateAngl = new Vector2(0, panelPosition.y > panelHalf.y ? -1 : 1);
            if (Mathf.Abs(panelPosition.x) > panelHalf.x)
            {
                rotateAngl.x = -System.Math.Sign(panelPosition.x);
            }

            rotateAngl.Normalize();
            var angl = 45;

            angl *= rotateAngl.y < 0 || rotateAngl.x > 0 ? -1 : 1;
            var Buttons = GetComponentsInChildren<Button>().Select(b => b.GetComponent<RectTransform>()).ToArray();
            // The first button goes 160 units along the normalised direction turned by -angl, and
            // each next one a further angl. For direction (0, 1) they land at about (113, 113),
            // (0, 160) and (-113, 113).
            Buttons[0].anchoredPosition = RotationToAngle(rotateAngl * 160, -angl);
            for (int i = 1; i < Buttons.Length; i++)
            {
                Buttons[i].anchoredPosition = RotationToAngle(Buttons[i - 1].anchoredPosition, angl);
            }
        }

        private Vector2 RotationToAngle(Vector2 a, float angl)
        {
            Vector2 result;
            float sin = Mathf.Sin(Mathf.Deg2Rad * angl);
            float cos = Mathf.Cos(Mathf.Deg2Rad * angl);
            // Counter-clockwise rotation of a by angl degrees.
            result.x = (a.x * cos) - (a.y * sin);
            result.y = (a.x * sin) + (a.y * cos);
            return result;
        }


        public void HidePanel()
        {
            bubbleRectTransform.position = new Vector3(-20, -20, 100);
        }
    }
}
