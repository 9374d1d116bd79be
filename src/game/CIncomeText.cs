/*
 * Shows a floating income label with an icon at a world position: it pops in by scaling, drifts up
 * one unit and destroys its own object. Queued calls share a static time, so they appear half a
 * second apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CIncomeText : MonoBehaviour
    {
		static float LastTime;
        public IEnumerator show(string text, Sprite resSprite, Vector2 pos, bool isQueue)
        {
			if(isQueue)
			{
				// Example: three queued calls at time 10 set LastTime to 10.5, 11 and 11.5 and
				// wait 0, 0.5 and 1 s.
				var dTime = LastTime-Time.time;
				if(dTime>0f)
				{
					LastTime += 0.5f;
					yield return new WaitForSeconds(dTime);
				}
				else
					LastTime = Time.time + 0.5f;
			}

            var tr = gameObject.transform;
            gameObject.SetActive(true);
            gameObject.GetComponent<Text>().text =  text;
            tr.Find("icon").GetComponent<Image>().sprite = resSprite;
            Vector3 startPos = pos;
            tr.localPosition = Vector3.zero;
            startPos.z = tr.position.z;
            tr.position = startPos;

            // Scale grows by 3 per second, about a third of a second to full size; the rise then
            // takes about one second.
            for (float _scale = 0; _scale <= 1f; _scale += 3f*Time.deltaTime)
            {
                tr.localScale = new Vector3(_scale, _scale, 1f);
                yield return null;
            }


            Vector3 endPosition = startPos + new Vector3(0f, 1f);
            for (float _progress = 0; _progress <= 1f; _progress += Time.deltaTime)
            {
                tr.position = Vector3.Lerp(startPos, endPosition, _progress);
                yield return null;
            }
            Destroy(gameObject);
        }
    }
}
