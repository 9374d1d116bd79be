/*
 * Starts a dialog against endLevelDialog, holding it back while the game is paused until Update
 * sees time running again.
 */
using UnityEngine;

namespace game
{
    public class InGameDialog : MonoBehaviour
    {
        public LevelDialog endLevelDialog;
        bool isDelaedStart;
        CDialog dialog;

        public void StartInGameDialog(CDialog _dialog)
        {
            dialog = _dialog;
            // Started while paused, it waits for Update; unpaused, it runs at once.
            if (Time.timeScale == 0)
            {
                isDelaedStart = true;
            }
            else if (endLevelDialog)
                dialog.MainStart(endLevelDialog);
        }

        private void Update()
        {
            if (!isDelaedStart)
            {
                return;
            }

            if (Time.timeScale == 0)
            {
                return;
            }
            // The flag clears even without endLevelDialog, so a waiting dialog is dropped rather
            // than retried.
            isDelaedStart = false;
            if (endLevelDialog)
            {
                dialog.MainStart(endLevelDialog);
            }
        }
    }
}
