/*
 * Base for object components that the host starts by calling OnStartObject.
 */
using UnityEngine;

namespace Interactable
{
    public abstract class ObjectComponent : MonoBehaviour, IObjectComponent
    {
        public abstract void OnStartObject();
    }
}
