using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace BangGame
{
    public class Target : MonoBehaviour
    {
        public UnityEvent Effect;
        public Vector3 Delta = new Vector3(0, 1);
        public float Speed = 1;
        public bool isBlockPlace = true;
        public bool isBlastResist = false;
        private TargetController controller;
        protected BangGameController gameController;
        private int PlaceIndex;
        protected Vector3 startPosition;

        public void ControllerStart(TargetController _controller, int _placeIndex, float startPause = 0f)
        {
            startPosition = transform.position;
            controller = _controller;
            gameController = _controller.GetComponent<BangGameController>();
            PlaceIndex = _placeIndex;
            StartCoroutine(Life(startPause));
        }

        public void Blasting()
        {
            // The blast reaches every target in the scene that can be hit, including the source,
            // unless a target is blast resistant.
            var targets = FindObjectsOfType<Target>();
            foreach(var t in targets) 
            {                
                t.OnBlast();
            }            
        }

        IEnumerator Life(float startPause)
        {
            Collider2D collider = GetComponent<Collider2D>();
            // The collider stays off during the staggered start pause, so targets cannot be hit
            // before they appear.
            collider.enabled = false;
            yield return new WaitForSeconds(startPause);
            collider.enabled = true;
            // Rise distance and speed follow the slot's scale, so bigger slots move farther and
            // faster.
            yield return Move(startPosition
                + Vector3.Scale(Delta, transform.localScale),
                Speed * transform.localScale.y);
            yield return new WaitForSeconds(2 / Speed);
            collider.enabled = false;
            // The collider turns off before Final, so targets that leave cannot be hit.
            yield return Final();
            controller.FreePlace(PlaceIndex);
            Destroy(gameObject);
        }

        protected virtual IEnumerator Final()
        {
            yield break;
        }

        private void OnMouseDown()
        {
            // A hit ends Life, so a hit target neither finishes its move nor frees its slot later.
            StopAllCoroutines();
            Effect.Invoke();
            // A hit frees its slot at once, and Destroy after eight seconds gives effects time to
            // finish.
            FreePlace();
            GetComponent<Collider2D>().enabled = false;
            Destroy(gameObject, 8);
        }

        protected void FreePlace()
        {
            controller.FreePlace(PlaceIndex);
        }

        protected virtual IEnumerator Move(Vector3 to, float speed)
        {
            Vector3 start = transform.position;
            // Converts units per second into lerp progress per second: speed 2 over 4 units gives
            // 0.5, taking 2 seconds.
            speed /= (start - to).magnitude;
            float t = 0;
            while (t < 1)
            {
                transform.position = Vector3.Lerp(start, to, t);
                yield return null;
                t += Time.deltaTime * speed;
            }
            transform.position = to;
        }

        protected virtual void OnBlast()
        {
            // Only a target that can be hit now is hit by a blast.
            if(!isBlastResist && GetComponent<Collider2D>().enabled) OnMouseDown();
        }

        public void MoveOnDead(float speed)
        {
            StopAllCoroutines();
            // Starts slightly below top speed, then accelerates toward it while sliding 50 units
            // left.
            StartCoroutine(MoveLeft(speed - 0.09f, speed));
        }

        protected virtual IEnumerator MoveLeft(float startSpeed, float topSpeed)
        {
            float speed = startSpeed;
            Vector3 start = transform.position;
            Vector3 to = transform.position + Vector3.left * 50;
            float t = 0;
            while (t < 1)
            {
                transform.position = Vector3.Lerp(start, to, t);
                if(speed < topSpeed)
                {
                    speed += (topSpeed - startSpeed) * Time.deltaTime;
                }
                yield return null;
                t += Time.deltaTime * speed;
            }
            transform.position = to;
        }
    }
}
