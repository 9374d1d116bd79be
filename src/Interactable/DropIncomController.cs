/*
 * Turns an object's income into piles on the ground just before the object's state changes. The
 * income is first multiplied, then dropped as pile objects next to the object, and then the extra
 * from the level's all-income bonus is dropped as a second batch. The same multiplier is applied
 * to the income shown in the object's info bubble. Piles are prefab instances parented under a
 * holder made at start, and each jumps to a random point in a unit square leaning toward the world
 * origin. Package resources go straight to the level and drop one pile per unit, each carrying the
 * next item from PackageController.
 */
using game;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Interactable
{
    public class DropIncomController : ObjectComponent
    {
        protected InteractableObject self;
        [SerializeField] private int maxResInPile = 10;
        [SerializeField] private int Multyplyer = 1;
        private Transform DropHolder;

        public override void OnStartObject()
        {
            // A second start call returns here, so the listeners are never added twice.
            if (self) return;
            self = GetComponent<InteractableObject>();
            self.BeforStateChange.AddListener(BeforStateChange);
            self.OnBubbleInfoUpdate.AddListener(AddBubbleInfo);
            // The holder has no parent, so its local position is its world position, the origin.
            var dropHolder = new GameObject() { name = "dropHolder" };
            DropHolder = dropHolder.transform;
            DropHolder.localPosition = Vector3.zero;
        }

        public void SetMultyplyer(int value)
        {
            this.Multyplyer = value;
        }

        private void AddBubbleInfo(BubbleInfo info)
        {
            // The bubble shows the multiplied amount so that it matches what will be dropped.
            info.incomRes = GetFinalIncom(info.incomRes);
        }

        internal virtual void BeforStateChange(EventInfo info)
        {
            StartCoroutine(DropAllIncomPlusBonus(GetFinalIncom(self.CurrentState.Incom.Resources)));
        }

        protected ResourceList GetFinalIncom(ResourceList incom)
        {
            ResourceList res = incom.Copy();
            // Multyplyer 3 adds the income twice more, giving three times the amount; 0 or 1 skips
            // the loop and still yields one copy.
            for (int i = 1; i < Multyplyer; i++)
            {
                res.AddResourceList(incom);
            }
            return res;
        }

        protected IEnumerator DropAllIncomPlusBonus(game.ResourceList incom)
        {
            yield return DropAllIncom(incom);
            // Subtracting the original leaves only the extra granted by the bonus. It is dropped
            // after the main income, flagged as bonus so gold piles use the alternate sprite.
            var bonusRes = CLevelController.Instance.UseAllIncomeResourcesBonus(incom) - incom;
            yield return DropAllIncom(bonusRes, true);
        }

        protected IEnumerator DropAllIncom(game.ResourceList incom, bool isBonus = false)
        {
            var delta = new Rect(0, 0, 1, 1);
            // The 1x1 box is centred half a unit toward the origin on each axis: an object at x =
            // -3 gets x offsets in [0, 1], and one at x = 2 gets [-1, 0].
            delta.center = new Vector2(transform.position.x < 0 ? 0.5f : -0.5f, transform.position.y < 0 ? 0.5f : -0.5f);
            foreach (var pair in incom)
            {
                if (ResourceList.IsNeedShow(pair.Key))
                {
                    // Package resources are credited to the level at once and then shown as one
                    // pile per unit with the package prefab. Each pile's income is the next
                    // package item, shown on its second renderer, while its first renderer shows
                    // the package icon.
                    if (pair.Key.name.Contains("package_res"))
                    {
                        CLevelController.Instance.AddResource(new ResourceList(pair.Key, pair.Value), true);
                        for (int i = pair.Value; i > 0; i--)
                        {
                            var sr = DropPile(PackageController.GetNext(), 1, delta, CLevelController.Instance.packageDropRes)
                                .GetComponentsInChildren<SpriteRenderer>(true);
                            sr[1].sprite = sr[0].sprite;
                            sr[0].sprite = pair.Key;
                            yield return new WaitForSeconds(0.2f);
                        }
                    }
                    else
                    {
                        // Full piles come first: 25 with a pile size of 10 gives two piles of 10
                        // here and a remainder of 5 below.
                        for (int i = pair.Value / maxResInPile; i > 0; i--)
                        {
                            var pile = DropPile(pair.Key, maxResInPile, delta);
                            // For bonus gold, the first renderer takes the second renderer's
                            // sprite.
                            if (isBonus && pair.Key.name.Contains("gold"))
                            {
                                pile.GetComponentInChildren<SpriteRenderer>().sprite = pile.GetComponentsInChildren<SpriteRenderer>()[1].sprite;
                            }
                            yield return new WaitForSeconds(0.2f);
                        }
                        // The remainder pile is skipped when the value divides evenly, since
                        // DropPile returns null for zero. A bonus remainder of gold looks like the
                        // full bonus piles.
                        var rest = DropPile(pair.Key, pair.Value % maxResInPile, delta);
                        if (rest && isBonus && pair.Key.name.Contains("gold"))
                            rest.GetComponentInChildren<SpriteRenderer>().sprite = rest.GetComponentsInChildren<SpriteRenderer>()[1].sprite;
                    }
                }
            }
        }

        private InteractableObject DropPile(Sprite key, int value, Rect delta)
        {
            return DropPile(key, value, delta, CLevelController.Instance.defaultDropRes);
        }

        private InteractableObject DropPile(Sprite key, int value, Rect delta, InteractableObject pilePrefab)
        {
            // Zero or negative amounts spawn nothing and return null, and callers check for that.
            if (value <= 0) return null;
            // The pile spawns five units toward the camera at this object's position and then
            // jumps out to the random offset.
            InteractableObject pile = Instantiate(pilePrefab,
                transform.position + Vector3.back * 5, Quaternion.identity, DropHolder);
            pile.OnLevelStart();
            var x = UnityEngine.Random.Range(delta.xMin, delta.xMax);
            var y = UnityEngine.Random.Range(delta.yMin, delta.yMax);
            pile.GetComponent<Moover>().Jumping(transform.position + new Vector3(x, y));
            // Setting the pile's income decides what collecting it yields, and the first renderer
            // shows the resource sprite.
            pile.CurrentState.Incom.Resources = new ResourceList(key, value);
            pile.GetComponentInChildren<SpriteRenderer>().sprite = key;
            return pile;
        }
    }
}
