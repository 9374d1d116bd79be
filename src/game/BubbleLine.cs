/*
 * Fills a row of icon and number pairs from a ResourceList, reusing pooled Image and Text slots
 * and hiding the ones left over. Entries with zero or negative amounts, or that
 * ResourceList.IsNeedShow rejects, are skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ResourceValue = System.Collections.Generic.KeyValuePair<UnityEngine.Sprite, int>;

namespace game
{
    public class BubbleLine : MonoBehaviour
    {
        [SerializeField]
        private Color brightColor;
        [SerializeField]
        private Color defaultColor;

        List<Image> images = new List<Image>();
        List<Text> texts = new List<Text>();

        private void Awake()
        {
        }

        private void Update()
        {
        }

        private void FillBubbleLine(ResourceList res, BubbleLineOptions option)
        {
            if (res == null)
            {
                gameObject.SetActive(false);
                return;
            }
            int allCount = images.Count;
            int count = 0;
            foreach (var resource in res)
            {
                // When the pool is used up, the last pair is cloned under the same parents; this
                // happens before the entry is checked, so a skipped entry may add a slot that the
                // later loop hides.
                if (count >= allCount)
                {
                    images.Add(Instantiate(images[allCount - 1], images[allCount - 1].transform.parent));
                    texts.Add(Instantiate(texts[allCount - 1], texts[allCount - 1].transform.parent));
                    allCount++;
                }
                if (resource.Value > 0 && ResourceList.IsNeedShow(resource.Key))
                {
                    texts[count].text = resource.Value.ToString();
                    TextReplaceController.SetTextParametr(texts[count]);
                    images[count].sprite = resource.Key;
                    // With CheckResources set, the number is drawn in defaultColor when the level
                    // has enough of that resource and in brightColor when it is short.
                    if ((option & BubbleLineOptions.CheckResources) == BubbleLineOptions.CheckResources)
                    {
                        bool isEnough = CLevelController.Instance.EnoughResource(resource.Key, resource.Value);
                        texts[count].color = isEnough ? defaultColor : brightColor;
                    }
                    count++;
                }

            }
            for (int i = 0; i < allCount; i++)
            {
                var isActive = i < count;
                images[i].gameObject.SetActive(isActive);
                texts[i].gameObject.SetActive(isActive);
            }
            // Every shown number except the last gets a separator: three entries read "5 /", "2
            // /", "7".
            for (int i = 0; i < count - 1; i++)
            {
                texts[i].text += " /";
            }

            gameObject.SetActive(count != 0);
        }

        private bool checkOption(BubbleLineOptions option, BubbleLineOptions mask)
        {
            return (option & mask) == mask;
        }
    }
}
