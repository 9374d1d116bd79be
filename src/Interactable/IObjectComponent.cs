namespace Interactable
{
    /// <summary>
    /// A part of an object that the object starts in InteractableObject.OnLevelStart.
    /// </summary>
    public interface IObjectComponent
    {
        void OnStartObject();
    }
}
