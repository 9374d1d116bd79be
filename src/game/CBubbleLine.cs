/*
 * Fills a row of paired icon and text slots under this object, either from one sprite and one
 * localized line or from a whole resource list, and shows the row only when something was written.
 * Awake splits the child texts into one description label and the slot texts and gathers the child
 * images. Both fill methods then write into those lists by index and return whether the row ended
 * up active. The resource fill can grow the lists by cloning slots, and later calls see the larger
 * lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CBubbleLine : MonoBehaviour
    {
        protected List<Image> Images = new List<Image>();
        private List<Text> Texts = new List<Text>();
        private GameObject Description;

        [SerializeField]
        protected Color DefaultColor = Color.black, BrightColor = Color.red;

        private void Awake()
        {
            // GetComponentsInChildren returns components in hierarchy order, so the first Text
            // found becomes the description and every later one is a slot text.
            Texts.AddRange(GetComponentsInChildren<Text>());
            Description = Texts[0].gameObject;
            Texts.RemoveAt(0);

            Images.AddRange(GetComponentsInChildren<Image>());
        }
        public void HideBubbleLine() => gameObject.SetActive(false);
        public virtual bool FillBubbleLine(Sprite sprite, string text, bool isChangeColor, bool isChoice, int index)
        {
            gameObject.SetActive(!string.IsNullOrEmpty(text));
            Texts[index].text = TextReplaceController.GetTextByKey(text);
            TextReplaceController.SetTextParametr(Texts[index]);

            Images[index].sprite = sprite;
            // A Sprite converts to bool as non-null, so the icon is shown only when a sprite was
            // given.
            Images[index].gameObject.SetActive(sprite);

            return gameObject.activeSelf;
        }
        public virtual bool FillBubbleLine(ResourceList res, bool isChangeColor, bool isChoice)
        {
            if (res == null)
            {
                gameObject.SetActive(false);
                return false;
            }

            var textsMin = Math.Min(Images.Count, Texts.Count);
            int i = 0;

            foreach (var r in res)
            {
                if (i >= textsMin)
                {
                    // When the next free index reaches the paired count, the last slot's image and
                    // text are cloned under their own parents and the count grows by one; the
                    // clones stay in the lists.
                    Images.Add(Instantiate(Images[textsMin - 1], Images[textsMin - 1].transform.parent));
                    Texts.Add(Instantiate(Texts[textsMin - 1], Texts[textsMin - 1].transform.parent));
                    textsMin++;
                }

                // Zero amounts and resources that ResourceList marks as not shown are skipped
                // without using a slot, so i counts only written slots.
                if (r.Value == 0) continue;
                if (ResourceList.IsNeedShow(r.Key) == false) continue;

                Texts[i].text = Mathf.Abs(r.Value).ToString();
                TextReplaceController.SetTextParametr(Texts[i]);
                Images[i].sprite = r.Key;
                // The text holds the absolute value, so colour carries the sign or affordability:
                // with isChangeColor it is BrightColor when the level controller reports too
                // little, otherwise a negative amount is BrightColor, e.g. -3 shows "3" in
                // BrightColor.
                if (isChangeColor)
                {
                    var isEnough = CLevelController.Instance.EnoughResource(r.Key, r.Value);
                    Texts[i].color = isEnough ? DefaultColor : BrightColor;
                }
                else
                {
                    Texts[i].color = r.Value > 0 ? DefaultColor : BrightColor;
                }
                i++;
            }
            for (var j = 0; j < textsMin; j++)
            {
                // Slots written this call are shown and the rest up to the paired count are
                // hidden, so a shorter list than last time leaves no stale entries.
                var isActive = j < i;
                Images[j].gameObject.SetActive(isActive);
                Texts[j].gameObject.SetActive(isActive);
            }
            if (isChoice)
            {
                // In choice mode every shown text but the last gets " /", e.g. amounts 5, 2, 7
                // read "5 /", "2 /", "7".
                for (int j = 0; j < i - 1; j++)
                {
                    Texts[j].text = Texts[j].text + " /";
                }
            }

            gameObject.SetActive(i != 0);

            return gameObject.activeSelf;
        }
    }
}
