/*
 * Shows an object's current income and next income in its bubble. Each state change advances Index
 * into Values, and the texts include any bonus that the level controller adds.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class GiveResourcesBubble : ObjectComponent
    {
        [SerializeField]
        public int[] Values = new int[] { 0, 10, 20, 30, 40, 0 };

        [SerializeField]
        private Sprite BuildingIncom;

        protected int Index;

        protected InteractableObject self;

        public override void OnStartObject()
        {
            self = GetComponent<InteractableObject>();
            self.OnBubbleInfoUpdate.AddListener(OnBubbleInfoUpdate);
            // Every state change moves the shown income one step along Values.
            self.OnStateChange.AddListener((i) => AddIndex(1));
        }

        private void AddIndex(int inc)
        {
            Index += inc;
            // Once Index reaches Values.Length it is set back to Length - 2; with six values a
            // seventh change gives 6, which becomes 4.
            if (Index < 0)
                Index = 0;
            else if (Index >= Values.Length)
                Index = Values.Length - 2;
        }

        protected virtual void OnBubbleInfoUpdate(BubbleInfo info)
        {
            info.buildingIncom = BuildingIncom;
            info.nowText = GetBubbleText(Values[Index], BuildingIncom);

            if (self.CurrentState != null)
                info.afterText = GetBubbleText(Values[Index + 1], BuildingIncom);
        }

        protected string GetBubbleText(int value, Sprite resourse)
        {
            // Zero or negative income shows no text.
            if (value <= 0)
                return string.Empty;

            // The bonus is the controller's result minus the base value: value 20 with a result of
            // 25 gives "20 + 5".
            int bonus = CLevelController.Instance.UseAllIncomeResourcesBonus(resourse, value) - value;
            if (bonus>0)
                return $"{value} + {bonus}";

            return value.ToString();
        }
    }
}
