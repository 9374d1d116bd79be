using System.Collections;
using UnityEngine;

namespace Interactable
{
    /// <summary>
    /// Throws its object in an arc to a spot, e.g. a pile beside the building that dropped it.
    /// </summary>
    public class Moover : MonoBehaviour
    {
        [SerializeField] private float jumpTime = 0.5f;
        [SerializeField] private float jumpHeight = 0.5f;

        public void Jumping(Vector3 to)
        {
            StartCoroutine(Jump(to));
        }

        private IEnumerator Jump(Vector3 to)
        {
            Vector3 from = transform.position;
            // The object keeps its depth.
            to.z = from.z;
            for (float t = 0; t < 1f; t += Time.deltaTime / jumpTime)
            {
                // The line from start to end, lifted by a parabola that peaks halfway.
                transform.position = Vector3.Lerp(from, to, t) + new Vector3(0, 4f * jumpHeight * t * (1f - t));
                yield return null;
            }
            transform.position = to;
        }
    }
}
