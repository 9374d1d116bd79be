/*
 * Shows progress as a sprite whose width follows elapsed time. StartFilling animates the bar from
 * empty over a given duration in Update, while SetFilling shows a fixed fraction with the timer
 * paused. A full bar deactivates its GameObject. Awake records the full width and hides the bar
 * until one of those calls.
 */
using UnityEngine;

namespace game
{
    public class CTimeBar : MonoBehaviour
    {
        SpriteRenderer image;
        private float fillingTime;
        private float timePassed;
        private float fullWidth;
        bool isPause = true;

        // Use this for initialization
        protected void Awake()
        {
            image = gameObject.GetComponent<SpriteRenderer>();
            fullWidth = image.size.x;
            this.gameObject.SetActive(false);
        }

        public void SetFilling(float t)
        {
            // A fillingTime of 1 makes t a fraction: 0.25 on a full width of 2 draws 0.5, and 1 or
            // more hides the bar.
            fillingTime = 1;
            timePassed = t;
            gameObject.SetActive(true);
            isPause = true;
            if (timePassed >= fillingTime)
            {
                gameObject.SetActive(false);
                timePassed = fillingTime;
            }
            SetImageFilling(timePassed / fillingTime);
        }

        protected virtual void SetImageFilling(float f)
        {
            this.image.size = new Vector2(fullWidth * f, image.size.y);
        }

        public void StartFilling(float time)
        {
            fillingTime = time;
            timePassed = 0;
            gameObject.SetActive(true);
            isPause = false;
        }

        // Update is called once per frame
        void Update()
        {

            // Nothing advances while the bar is paused or while the renderer is disabled.
            if (image.enabled && !isPause)
            {
                timePassed += Time.deltaTime;
                if (timePassed >= fillingTime)
                {
                    gameObject.SetActive(false);
                    timePassed = fillingTime;
                }
                SetImageFilling(timePassed / fillingTime);
            }
        }
    }
}
