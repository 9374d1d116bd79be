/*
 * Scrolls a ScrollRect from buttons. Each direction method sets a direction and resets the speed
 * to zero. While a direction is set, Update adds 10 to the speed every frame, up to 100, and
 * writes speed times direction into the scroll velocity. StopMove clears the direction, so Update
 * stops writing velocity.
 */
using UnityEngine;

namespace game
{
    public class MoveImage : MonoBehaviour//for scroll parallelx
    {
        private UnityEngine.UI.ScrollRect selfScroll;
        private Vector2 direction;
        private float speed;

        void Start()
        {
            selfScroll = GetComponent<UnityEngine.UI.ScrollRect>();        
        }

        public void StopMove() 
        {
            direction = Vector2.zero;
            speed = 0;
        }

        public void LeftMove() 
        {
            direction = Vector2.left;
            speed = 0;
        }

        public void RightMove()
        {
            direction = Vector2.right;
            speed = 0;
        }

        public void UpMove()
        {
            direction = Vector2.up;
            speed = 0;
        }

        public void DownMove()
        {
            direction = Vector2.down;
            speed = 0;
        }

        void Update()
        {
            if (direction.sqrMagnitude > 0) 
            {
                // The ramp counts frames, not seconds, so full speed is reached after ten frames
                // whatever the frame rate.
                speed += 10;
                speed = Mathf.Min(speed, 100);
                selfScroll.velocity = speed * direction;
            }
        }
    }
}
