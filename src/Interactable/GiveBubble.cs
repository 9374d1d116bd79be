/*
 * Fills an object's bubble with a resource icon and a current text and next text taken from a
 * serialized list, at a position that IndexUpdate moves.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class GiveBubble : ObjectComponent
    {
        [SerializeField]
        private string[] Texts = new string[] { "", "" };

        [SerializeField]
        private Sprite BuildingIncom;

        private int Index;

        private InteractableObject self;

        public void IndexUpdate(int inc)
        {
            // Index is kept within 0 to Texts.Length - 2 so that Texts[Index + 1] stays in range;
            // with two texts it is always 0.
            Index += inc;
            if (Index < 0)
                Index = 0;
            else if (Index >= Texts.Length - 1)
                Index = Texts.Length - 2;
        }

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);
        }

        private void OnBubbleInfoUpdate(BubbleInfo info)
        {
            info.buildingIncom = BuildingIncom;
            info.nowText = Texts[Index];
            info.afterText = Texts[Index + 1];
        }
    }
}
