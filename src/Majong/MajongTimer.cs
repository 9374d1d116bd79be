using UnityEngine;

namespace Majong
{
    /// <summary>
    /// Game time spent on the board and the medal it earns: 3 within GoldTime, 2 within
    /// SilverTime, 1 later.
    /// </summary>
    public class MajongTimer : MonoBehaviour
    {
        public float GoldTime = 120f;
        public float SilverTime = 240f;

        public float FullTime { get; private set; }

        public int Medal => FullTime <= GoldTime ? 3 : FullTime <= SilverTime ? 2 : 1;

        void Update()
        {
            FullTime += Time.deltaTime;
        }
    }
}
