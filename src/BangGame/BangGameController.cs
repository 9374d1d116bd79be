/*
 * Runs the click-to-shoot minigame. On Start it finds the score and countdown timer among its
 * children. It disables the timer on easy; otherwise it starts it at 100 seconds, or 85 on hard.
 * Time is then frozen until Play is called. While time runs, each left click inside the play area
 * spawns a one-second bang effect. Other code adjusts time and score through ChangeTime and
 * ChangeScore. FinishGame is reached either from the timer running out or from the score reaching
 * gold.
 */
using UnityEngine;
using UnityEngine.UI;
using MiniGame;

namespace BangGame
{
    public class BangGameController : MonoBehaviour
    {
        [SerializeField] private GameObject prefabBang;
        public float PatternTimeLeft { get; private set; }
        private StarScore score;
        private Text scoreText;
        [SerializeField] private AudioClip endClip;

        void Start()
        {
            scoreText = GetComponentInChildren<Text>();
            score = gameObject.GetComponentInChildren<StarScore>();
            switch (game.ProfileManager.CurrentProfileDifficulty)
            {
                case game.DIFFICULTY_NAMES.EASY:
                    GetComponentInChildren<CountDownTimer>().Disable();
                    break;
                default:
                    float time = (game.ProfileManager.CurrentProfileDifficulty == game.DIFFICULTY_NAMES.HARD) ? 85 : 100;
                    GetComponentInChildren<CountDownTimer>().StartTimer(time, FinishGame);
                    break;
            }

            score.OnGoldMedalReach = FinishGame;
            // Everything stays frozen here until Play sets the time scale back to 1.
            Time.timeScale = 0;
        }

        public void Play()
        {
            Time.timeScale = 1;
        }

        // Update is called once per frame
        void Update()
        {
            // The time scale check ignores clicks before Play and after FinishGame, since both
            // leave time at 0.
            if (Input.GetMouseButtonDown(0) && Time.timeScale > 0)
            {
                Vector3 v = Input.mousePosition;
                v = Camera.main.ScreenToWorldPoint(v);
                v.z = -15;
                // Only clicks within 6 units horizontally and 3.5 vertically of the origin spawn a
                // bang, so a click at (5, 4) is ignored.
                if (Mathf.Abs(v.x) < 6 && Mathf.Abs(v.y) < 3.5f)
                {
                    GameObject bang = Instantiate(prefabBang, transform);
                    bang.transform.position = v;
                    bang.SetActive(true);
                    Destroy(bang, 1);
                }
            }
        }

        public void ChangeTime(float delta)
        {
            GetComponentInChildren<CountDownTimer>().ChangeTime(delta);
        }

        public void ChangeScore(int delta)
        {
            score.ChangeScore(delta);
        }

        public void FinishGame()
        {
            game.SoundManager.StartSound(this, gameObject.AddComponent<AudioSource>(), endClip, 0);
            Time.timeScale = 0;
            // The result panel is looked up by these two child names on every call.
            transform.Find("Minigame_Interface").Find("level_result_panel").GetComponent<ResultPanel>().show();
        }
    }
}
