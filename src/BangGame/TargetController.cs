/*
 * Spawns targets in waves. Every PatternTime seconds it takes the next number from Pattern,
 * cycling back to the start, and reads its decimal digits from the lowest. Each digit d spawns
 * TargetPrefab[d - 1] at a random free slot, with start pauses staggered by 0.1 to 0.2 seconds.
 * Targets hand their slot back through FreePlace when they leave or are hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BangGame
{
    public class TargetController : MonoBehaviour
    {
        public float PatternTime = 2f;
        public float PatternTimeLeft { get; private set; }
        public List<Transform> Positions = new List<Transform>();
        public List<int> Pattern;
        private bool[] isFreePosition;
        public List<Target> TargetPrefab;
        private int patternIndex = 0;
        private Transform TargetsConteiner;


        void Start()
        {
            TargetsConteiner = transform.Find("Targets");
            // Every slot starts free, and there is one flag for each entry in Positions.
            isFreePosition = new bool[Positions.Count];
            for (int i = 0; i < isFreePosition.Length; i++)
            {
                isFreePosition[i] = true;
            }
            for (int i = 0; i < TargetPrefab.Count; i++)
            {
                // The prefabs are hidden so they never act themselves; only the activated copies
                // made in Update take part.
                TargetPrefab[i].gameObject.SetActive(false);
            }
        }

        // Update is called once per frame
        void Update()
        {
            // PatternTimeLeft starts at 0, so the first wave spawns on the first frame.
            PatternTimeLeft -= Time.deltaTime;
            if (PatternTimeLeft > 0)
            {
                return;
            }
            PatternTimeLeft = PatternTime;

            // The free list is built once per wave and shrinks as slots are taken, so one wave
            // never places two targets on the same slot.
            List<int> freeIndexes = new List<int>();
            for (int i = 0; i < Positions.Count; i++)
            {
                if (isFreePosition[i])
                {
                    freeIndexes.Add(i);
                }
            }

            int CurentPattern = Pattern[patternIndex];
            patternIndex++;
            if (patternIndex >= Pattern.Count)
            {
                patternIndex = 0;
            }
            float time = 0;
            // A zero digit or running out of free slots ends the wave, and any digits left over
            // are dropped. For example, 312 spawns TargetPrefab[1], then [0], then [2].
            while (CurentPattern % 10 > 0 && freeIndexes.Count > 0)
            {
                Target target = Instantiate(TargetPrefab[CurentPattern % 10 - 1]);
                CurentPattern /= 10;
                int targetPlaceIndex = getFreeIndex(freeIndexes);
                target.gameObject.SetActive(true);
                target.transform.position = Positions[targetPlaceIndex].position;
                target.transform.localScale = Positions[targetPlaceIndex].localScale;
                // Only a target with isBlockPlace marks its slot as taken, so a non-blocking
                // target leaves the slot open for the next wave.
                isFreePosition[targetPlaceIndex] &= !target.isBlockPlace;
                target.ControllerStart(this, targetPlaceIndex, time);
                target.transform.SetParent(TargetsConteiner);
                target.gameObject.SetActive(true);
                time += Random.Range(0.1f, 0.2f);
            }
        }

        public void FreePlace(int placeIndex)
        {
            isFreePosition[placeIndex] = true;
        }

        private int getFreeIndex(List<int> indexes)
        {
            // Update never calls this with an empty list, because its loop checks the count first.
            if (indexes.Count <= 0)
            {
                return -1;
            }
            int index = Random.Range(0, indexes.Count);
            int result = indexes[index];
            indexes.RemoveAt(index);
            return result;
        }
    }
}
