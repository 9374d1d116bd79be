/*
 * Once the object's current state finishes its interaction, rewrites the income of another
 * object's state so that its negative entries turn positive.
 */
using game;

namespace Interactable
{
    public class MailBoxActivator : ObjectComponent
    {
        public override void OnStartObject()
        {
            // Subscribes to the state that is current at start-up only.
            GetComponent<StateController>().CurrentState.interaction.EndInteraction.AddListener(OnBuild);
        }

        void OnBuild()
        {
            // Uses the second StateController found under the parent's first child.
            StateController stateController = transform.parent.GetChild(0).GetComponentsInChildren<StateController>()[1];
            var stateIncom = stateController.CurrentState.Incom;

            // Doubling and negating turns a -3 entry into 6; with the negative products removed,
            // adding back to the original yields 3, so costs become gains of the same size.
            var plus = stateIncom.Resources * -2;
            plus.RemoveNegativeValues();
            stateIncom.Resources += plus;
            // Incom is written back because stateIncom is a copy of it that was changed.
            stateController.CurrentState.Incom = stateIncom;
        }
    }
}
