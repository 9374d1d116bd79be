/*
 * Sends a set number of visitors through a line. Two are spawned at once, and each new one follows
 * the one spawned before it. When a visitor arrives, one more is spawned and the arriving
 * visitor's release action is passed on to request a task. This keeps two visitors in line until
 * the count is used up.
 */
using System;
using System.Linq;
using UnityEngine;

namespace PostMinigame
{
    public class VisitorQueue : MonoBehaviour
    {
        [SerializeField] Visitor[] _visitorPrefabs;
        private int _curentIndex;
        private Transform _next;
        private Action<Action> _onVisitorArive;

        public void Activate(int visitorCount, Action<Action> onVisitorArive)
        {
            _onVisitorArive = onVisitorArive;
            _curentIndex = visitorCount;
            _next = new GameObject("empty").transform;
            _next.parent = transform;
            // The first leader is an empty marker at x = 100, far enough away that it never holds
            // the first visitor back.
            _next.localPosition = Vector3.right * 100;
            _visitorPrefabs = _visitorPrefabs.OrderBy(_ => Guid.NewGuid()).ToArray();
            GenerateVisitor();
            GenerateVisitor();
        }

        private void GenerateVisitor()
        {
            if (_curentIndex == 0) return;
            // The index counts down from the visitor count, and taking it modulo the shuffled
            // prefab count reuses prefabs when there are more visitors than prefabs.
            var visitor = Instantiate(_visitorPrefabs[_curentIndex-- % _visitorPrefabs.Length], transform);
            visitor.Activate(_next, 5, 4, OnVisitorArive);
            _next = visitor.transform;
        }

        private void OnVisitorArive(Action FreeVisitor)
        {
            GenerateVisitor();
            _onVisitorArive(FreeVisitor);
        }
    }
}
