/*
 * Adds a second line for the mail resource to a home's resource bubble, using the Index that the
 * base class advances on state changes.
 */
using game;
using UnityEngine;

namespace Interactable
{
    public class GiveHomeResourcesBubble : GiveResourcesBubble
    {
        [SerializeField]
        private Sprite MailIncom;

        public int[] Mail = new int[] { 0, 1, 2, 3, 4, 0 };

        protected override void OnBubbleInfoUpdate(BubbleInfo info)
        {
            base.OnBubbleInfoUpdate(info);

            // The mail line is added only when the level controller returns something other than
            // 100 for 100 mail.
            if (CLevelController.Instance.UseAllIncomeResourcesBonus(MailIncom, 100) != 100)
                OnBubbleInfoUpdateMail(info);
        }

        private void OnBubbleInfoUpdateMail(BubbleInfo info)
        {
            info.buildingSecondIncom = MailIncom;
            // Mail is indexed in step with Values, so both arrays need the same length.
            info.nowSecondText = Mail[Index].ToString();
            // There is no next value once the object has no current state.
            if (self.CurrentState != null)
                info.afterSecondText = Mail[Index + 1].ToString();
        }
    }
}
