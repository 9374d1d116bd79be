/*
 * A bubble row that draws one icon per unit instead of a number: a resource worth 3 shows its
 * sprite three times, and a zero or negative amount shows none.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ResourceValue = System.Collections.Generic.KeyValuePair<UnityEngine.Sprite, int>;

namespace game
{
    public class CBubbleItemsLine : CBubbleLine
    {
        /// <summary>
        /// This overload does nothing and reports false.
        /// </summary>
        public override bool FillBubbleLine(Sprite sprite, string text, bool isChangeColor, bool isChoice, int index)
        {
            return false;
        }

        public override bool FillBubbleLine(ResourceList res, bool isChangeColor, bool isChoice)
        {
            if (res == null)
            {
                gameObject.SetActive(false);
                return false;
            }
            int allCount = Images.Count;
            int count = 0;
            foreach (var resource in res)
            {
                if (ResourceList.IsNeedShow(resource.Key))
                {
                    for (int i = 0; i < resource.Value; i++)
                    {
                        if (count >= allCount)
                        {
                            // The last image is cloned under the same parent when the pool runs
                            // out, so at least one Image must already be in Images.
                            Images.Add(Instantiate(Images[allCount - 1], Images[allCount - 1].transform.parent));
                            allCount++;
                        }
                        Images[count].sprite = resource.Key;
                        Images[count].color = DefaultColor ;
                        count++;
                    }
                }
            }
            for (int i = 0; i < allCount; i++)
            {
                var isActive = i < count;
                Images[i].gameObject.SetActive(isActive);
            }
            gameObject.SetActive(count != 0);
            // Returns whether any icon was shown; isChangeColor and isChoice are ignored, and
            // every icon uses DefaultColor.
            return gameObject.activeSelf;
        }


    }
}
