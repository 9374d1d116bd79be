/*
 * Passes the sibling StartStatesChanger's end event on to this object's own OnStartStatesEnd.
 */
namespace Interactable
{
    public class StatesChangerSenser : HomeStates
    {
        public new void Awake()
        {
            base.Awake();

            transform.parent.GetComponentInChildren<StartStatesChanger>().OnStartStatesEnd.AddListener(OnStartStatesEnd.Invoke);
        }
    }
}
