/*
 * Runs the shared hover bubble. ShowBubble fills its rows from a BubbleInfo and starts a delay
 * timer, and Update places the bubble at the info's position once the delay ends; hiding pushes it
 * to z -100 rather than deactivating it. Resource changes refresh the visible need rows, and
 * ShowDeficit swaps in a shortage view at the end of the frame. HideBubble ignores callers other
 * than the last one the bubble was shown for. Start must run before any show, since it caches the
 * RectTransform and adds the AudioSource used by the sound methods.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ResourceValue = System.Collections.Generic.KeyValuePair<UnityEngine.Sprite, int>;

namespace game
{
    public class CBubble : MonoBehaviour
    {
        public GameObject bubble;
        private RectTransform bubbleRectTransform;
        private BubbleInfo bubbleInfo = new BubbleInfo
        {
            position = Vector2.one * -100f
        };

        [SerializeField]
        private Text Title;
        [SerializeField]
        private Text SubTitle;
        [SerializeField]
        private CBubbleLine NeedRow;
        [SerializeField]
        private CBubbleLine NeedRowDeficit;
        
        [SerializeField]
        private CBubbleLine WorkerNeedRowDeficit;
        [SerializeField]
        private CBubbleLine WorkerNeedRow;
        [SerializeField]
        private CBubbleLine IncomeRow;
        [SerializeField]
        private CBubbleLine NowRow;
        [SerializeField]
        private CBubbleLine NowRowText;
        [SerializeField]
        private CBubbleLine AfterRow;
        [SerializeField]
        private CBubbleLine AfterRowText;
        [SerializeField]
        private CBubbleLine LeftRow;

        [SerializeField]
        private Image HeroImage;
        [SerializeField]
        private Image Picture;
        [SerializeField]
        private Image ProgressBar;

        public Sprite[] PeopleTypeToSprite;

        public AudioClip BubleStartSound;
        public AudioClip BubleClickSound;
        public AudioClip BubleBadClickSound;
        public AudioClip BubleNeedResourcesSound;

        AudioSource audioSource;        
        // Use this for initialization
        void Start()
        {

            bubble.SetActive(true);
            bubbleRectTransform = bubble.GetComponent<RectTransform>();
            CLevelController.Instance.OnResourceCountChange.AddListener(UpdateBuble);

            audioSource = gameObject.AddComponent<AudioSource>();
        }

        private float endTime = 0;
        bool isTimeSet = false;
        public void ShowBubble(BubbleInfo _bubbleInfo, GameObject sender)
        {
            // The sender is recorded even when the title is null and nothing else changes, so a
            // later HideBubble from that sender still hides whatever bubble is up.
            _sender = sender;
            if (_bubbleInfo.title == null)
            {
                return;
            }

            // BubbleInfo is a class, so the lists assigned below into bubbleInfo also replace
            // those in the caller's object.
            bubbleInfo = _bubbleInfo;

            bubbleInfo.needRes = bubbleInfo.needRes.Copy();
            bubbleInfo.incomRes = bubbleInfo.incomRes.Copy();
            bubbleInfo.needRes.RemoveNegativeValues();
            bubbleInfo.incomRes.RemoveNegativeValues();

            // Splits at the first line break and drops empty pieces: the first line becomes the
            // title and the rest the subtitle, which is hidden when empty.
            var bubbleTextSplit = bubbleInfo.title.Split(new[] { '\r', '\n' }, 2, System.StringSplitOptions.RemoveEmptyEntries);
            Title.text = bubbleTextSplit.Length > 0 ? bubbleTextSplit[0] : "";
            SubTitle.text = bubbleTextSplit.Length > 1 ? bubbleTextSplit[1] : "";
            SubTitle.gameObject.SetActive(SubTitle.text != "");

            TextReplaceController.SetTextParametr(Title);
            TextReplaceController.SetTextParametr(SubTitle);
            NeedRow.FillBubbleLine(bubbleInfo.needRes, true, false);
            WorkerNeedRow.FillBubbleLine(bubbleInfo.needWorkers, false, false);
            WorkerNeedRowDeficit.FillBubbleLine(bubbleInfo.needWorkersDeficit, false, false);
            bubbleInfo.incomRes = CLevelController.Instance.UseAllIncomeResourcesBonus(bubbleInfo.incomRes);
            IncomeRow.FillBubbleLine(bubbleInfo.incomRes, false, bubbleInfo.isChoice);

            Picture.sprite = bubbleInfo.bigSprite;
            Picture.gameObject.SetActive(Picture.sprite != null);


            // The second income slot (index 1) is filled in both rows first. Slot 0 then goes to
            // the icon rows when buildingIncom is set, or to the text-only rows otherwise, and the
            // row not chosen is hidden.
            NowRow.FillBubbleLine(_bubbleInfo.buildingSecondIncom, _bubbleInfo.nowSecondText, false, false, 1);
            AfterRow.FillBubbleLine(_bubbleInfo.buildingSecondIncom, _bubbleInfo.afterSecondText, false, false, 1);

            (_bubbleInfo.buildingIncom ? NowRow : NowRowText).FillBubbleLine(_bubbleInfo.buildingIncom, _bubbleInfo.nowText, false, false, 0);
            (_bubbleInfo.buildingIncom ? NowRowText : NowRow).HideBubbleLine();
            (_bubbleInfo.buildingIncom ? AfterRow : AfterRowText).FillBubbleLine(_bubbleInfo.buildingIncom, _bubbleInfo.afterText, false, false, 0);
            (_bubbleInfo.buildingIncom ? AfterRowText : AfterRow).HideBubbleLine();

            LeftRow.FillBubbleLine(null, bubbleInfo.timesLeft.ToString(), false, false, 0);
            // FillBubbleLine may already have hidden the row; it also stays hidden unless
            // timesLeft is above 0.
            LeftRow.gameObject.SetActive(LeftRow.gameObject.activeSelf && bubbleInfo.timesLeft > 0);

            // The progress bar's grandparent is shown only when getLoad is set; Update then copies
            // its value into fillAmount each frame.
            ProgressBar.transform.parent.parent.gameObject.SetActive(bubbleInfo.getLoad != null);
            NeedRowDeficit.gameObject.SetActive(false);
            // With the default deltaTime of 0.2, the bubble appears 0.2 s after this call, when
            // Update sees Time.time reach endTime.
            endTime = Time.time + _bubbleInfo.deltaTime;
            isTimeSet = true;

            // A pivot below the bottom edge places the bubble above its point; ShowBubble() may
            // flip it to hang below when it is near the top.
            bubbleRectTransform.pivot = new Vector2(.5f, -.17f);
        }

        /// <summary>
        /// Hides the regular rows and shows what bubbleInfo.needRes lacks against current stock,
        /// then positions the bubble at once without the delay.
        /// </summary>
        private void ShowBubbleDeficit()
        {
            NeedRow.gameObject.SetActive(false);
            IncomeRow.gameObject.SetActive(false);
            WorkerNeedRow.gameObject.SetActive(false);
            Picture.gameObject.SetActive(false);
            NowRow.gameObject.SetActive(false);
            AfterRow.gameObject.SetActive(false);
            LeftRow.gameObject.SetActive(false);
            ProgressBar.transform.parent.parent.gameObject.SetActive(false);
            NeedRowDeficit.FillBubbleLine(CLevelController.Instance.GetResourcesDeficit(bubbleInfo.needRes), false, false);
            WorkerNeedRowDeficit.FillBubbleLine(bubbleInfo.needWorkersDeficit, false, false);
            ShowBubble();
        }

        private void UpdateBuble()
        {
            if (!bubble.activeSelf)
            {
                return;
            }
            // Only rows that are currently active are refilled, so number colours and shortages
            // follow resource changes while the bubble is up.
            if (NeedRow.gameObject.activeSelf)
            {
                NeedRow.FillBubbleLine(bubbleInfo.needRes, true, false);
            }
            if (NeedRowDeficit.gameObject.activeSelf)
            {
                NeedRowDeficit.FillBubbleLine(CLevelController.Instance.GetResourcesDeficit(bubbleInfo.needRes), false, false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (bubbleInfo.getLoad != null)
            {
                ProgressBar.fillAmount = bubbleInfo.getLoad();
            }
            if (!isTimeSet || Time.time < endTime)
                return;
            ShowBubble();
            isTimeSet = false;
        }

        void ShowBubble()
        {
            // Positions in world space at z -25, the depth that IsBubbleVisible tests, then works
            // in anchored units against half the parent's size.
            bubbleRectTransform.position = new Vector3(bubbleInfo.position.x, bubbleInfo.position.y, -25f);
            var pos = bubbleRectTransform.anchoredPosition;

            var border = (bubble.transform.parent.GetComponent<RectTransform>().sizeDelta) / 2;
            // 55 is extra margin above the bubble's height before the bubble flips below its
            // point.
            if (pos.y + bubbleRectTransform.sizeDelta.y + 55 >= border.y)
            {
                bubbleRectTransform.pivot = new Vector2(.5f, 1.17f);
            }

            // Keeps the whole width inside the parent: with a parent 1920 wide and a bubble 400
            // wide, x_max is 760, so x 900 becomes 760 and -900 becomes -760.
            var x_max = border.x - bubbleRectTransform.sizeDelta.x / 2;
            if (pos.x > x_max)
            {
                pos.x = x_max;
            }
            else if (pos.x < -x_max)
            {
                pos.x = -x_max;
            }
            bubbleRectTransform.anchoredPosition = pos;
        }

        public void HideAnyBubble()
        {
            bubbleRectTransform.position = new Vector3(
                bubbleRectTransform.position.x, bubbleRectTransform.position.y, -100);
            // Cancelling the timer keeps a pending show from bringing the bubble back.
            isTimeSet = false;
        }

        GameObject _sender;
        public void HideBubble(GameObject sender)
        {
            if (_sender == sender)
                HideAnyBubble();

        }

        bool isShowDeficit;
        public void ShowDeficit()
        {
            isShowDeficit = true;
        }

        private void LateUpdate()
        {
            // The flag set by ShowDeficit is handled here, after every Update of the frame, and
            // cleared so the deficit view is built once per request.
            if (isShowDeficit)
            {
                isShowDeficit = false;
                ShowBubbleDeficit();
            }
        }

        /// <summary>
        /// Shown is at z -25, where ShowBubble puts it; hiding moves it to z -100.
        /// </summary>
        public bool IsBubbleVisible()
        {
            return bubble.activeSelf && Mathf.Approximately(bubbleRectTransform.position.z, -25f);
        }

        internal void NeedResourcesSound()
        {
            SoundManager.StartSound(this, audioSource, BubleNeedResourcesSound);
        }

        public void ClickSound()
        {
            SoundManager.StartSound(this, audioSource, BubleClickSound);
        }

        public void BadClickSound()
        {
            SoundManager.StartSound(this, audioSource, BubleBadClickSound);

        }


    }
}
