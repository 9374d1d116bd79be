/*
 * Sets up the box-matching minigame. It fills the stacks with boxes in pairs, one pair per
 * visitor. It then connects the parts: visitors arriving request tasks, clicked boxes go to the
 * selector, the selector checks tasks, and a completed task adds score. Time starts frozen, and
 * the game ends on the timer or on reaching gold.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PostMinigame
{
    public class GameStarter : MonoBehaviour
    {
        [SerializeField] int _visitorCount;
        [SerializeField] Box[] _boxPrefabs;
        [SerializeField] Color[] _boxColors;

        void Start()
        {
            // Boxes are generated first, because this can lower _visitorCount, and the score and
            // visitor queue below must get the lowered count.
            var boxes = GenerateBoxes();

            var taskProvider = new GameObject("TaskGenerator").AddComponent<TaskGenerator>();
            taskProvider.transform.parent = transform;
            var score = gameObject.GetComponentInChildren<MiniGame.StarScore>();
            // Using the visitor count as the revert value makes the display count the visitors
            // still to serve, and gold means all of them were served.
            score.SetRevertScore(_visitorCount);
            taskProvider.Activate(boxes, transform.Find("TaskRenderer"), score.AddScore);

            var selector = gameObject.AddComponent<BoxSelector>();
            selector.Activate(taskProvider.CheckTask);
            foreach (var box in boxes)
            {
                box.Activate(selector.Select);
            }

            gameObject.GetComponentInChildren<VisitorQueue>().Activate(_visitorCount, taskProvider.GenerateTask);
            var finisher = gameObject.GetComponent<GameFinisher>();

            switch (game.ProfileManager.CurrentProfileDifficulty)
            {
                case game.DIFFICULTY_NAMES.EASY:
                    GetComponentInChildren<CountDownTimer>().Disable();
                    break;
                default:
                    // Normal difficulty gets 110 seconds and hard gets 90. On easy the timer is
                    // disabled instead.
                    float time = (game.ProfileManager.CurrentProfileDifficulty == game.DIFFICULTY_NAMES.HARD) ? 90 : 110;
                    GetComponentInChildren<CountDownTimer>().StartTimer(time, finisher.FinishGame);
                    break;
            }

            score.OnGoldMedalReach = finisher.FinishGame;

            Time.timeScale = 0;
        }

        private List<Box> GenerateBoxes()
        {
            var boxes = new List<Box>(_visitorCount * 2);
            var stacks = GetComponentsInChildren<Stack>();
            for (int i = 0; i < _visitorCount; i++)
            {
                var boxPair = TryGenerateTwoBoxes(stacks);
                boxes.AddRange(boxPair);
                // If a pair cannot be placed, the visitor count is cut to the pairs made. With 5
                // visitors and room for only 3 pairs, the count becomes 3.
                if (boxPair.Length == 0)
                {
                    _visitorCount = i;
                    break;
                }
            }
            return boxes;
        }

        private Box[] TryGenerateTwoBoxes(Stack[] stacks)
        {
            var first = TryGennerateBox(stacks);
            if (first == null)
            {
                return new Box[0];
            }

            var second = TryGennerateBox(stacks);
            if (second != null)
            {
                return new Box[] { first, second } ;
            }
            // A single box without a partner is dropped, so every remaining visitor still has two
            // boxes available.
            Object.Destroy(first.gameObject);
            return new Box[0];
        }

        private Box TryGennerateBox(Stack[] stacks)
        {
            var boxPrefab = _boxPrefabs.GetRandom();
            // A stack is chosen at random among those the chosen prefab fits. Another prefab is
            // not tried, so one that fits nowhere ends generation.
            var fitStack = stacks.Where((s) => s.IsFit(boxPrefab)).ToArray().GetRandom();
            if (fitStack == null)
            {
                return null;
            }

            var box = Instantiate(boxPrefab);
            box.SetColor(_boxColors.GetRandom());
            fitStack.TryAddBox(box);
            return box;
        }

        T GetRandomElement<T>(T[] array)
        {
            return array.Length > 0 ? array[Random.Range(0, array.Length)] : default(T);
        }
    }

    public static class RandomExtention
    {
        public static T GetRandom<T>(this T[] array)
            => array.Length == 0 ? default(T) : array[Random.Range(0, array.Length)];
    }
}
