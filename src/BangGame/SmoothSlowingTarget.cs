/*
 * Replaces Target's movement with one that starts fast and eases down.
 */
using System.Collections;
using UnityEngine;

namespace BangGame
{
    public class SmoothSlowingTarget : Target
    {

        [SerializeField] float startSpeed = 4;
        [SerializeField] float endSpeed = 1;


        /// <summary>
        /// The speed argument is ignored, and speed here is lerp progress per second, not divided
        /// by distance. With defaults 4 and 1, speed falls by 3 each second and stops falling once
        /// it is no longer above 1.
        /// </summary>
        protected override IEnumerator Move(Vector3 to, float speed)
        {
            float _speed = startSpeed;

            Vector3 start = transform.position;
            float t = 0;
            while (t < 1)
            {
                transform.position = Vector3.Lerp(start, to, t);
                if (_speed > endSpeed)
                {
                    _speed += (endSpeed - startSpeed) * Time.deltaTime;
                }
                yield return null;
                t += Time.deltaTime * _speed;
            }
            transform.position = to;
        }
    }
}
