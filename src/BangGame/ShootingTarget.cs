/*
 * Before returning, this target shoots: it plays two sounds, triggers the bang animation and takes
 * five seconds off the countdown.
 */
using System.Collections;
using UnityEngine;

namespace BangGame
{
    public class ShootingTarget : ReturningTarget
    {
        protected override IEnumerator Final()
        {
            Shoot();
            yield return base.Final();
        }

        protected void Shoot()
        {
            GetComponent<AnimationHelper>().StartSound(0);
            GetComponent<AnimationHelper>().StartSoundWithDalay(1, 0.5f);
            GetComponentInChildren<Animator>().SetTrigger("bang");
            gameController.ChangeTime(-5);
        }
    }
}
