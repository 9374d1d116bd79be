/*
 * Runs a dialog of numbered localized lines: MainStart checks the level's dialog data and opens
 * the panel, and each Next call shows the following line through the replica controller until a
 * numbered key has no text. Closing the dialog opens the StartPanel found among this object's
 * children.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
    public class CDialog : MonoBehaviour
    {
        public Panel DialogPanel;
        private ActiveReplicaController replicaController;
        private string strings_key;
        private int current_string;
        private readonly int maxLength = 150;
        private bool notAllText;
        private bool isLeftActiv = true;
        private string textPart;

        AudioSource audioSource;
        public AudioClip WriteClip;

        LevelDialog dialogInfo;

        void Awake()
        {
            replicaController = DialogPanel.gameObject.GetComponent<ActiveReplicaController>();
        }

        public void MainStart(LevelDialog levelDialog)
        {
            dialogInfo = levelDialog;
            if(dialogInfo == null)
            {
				Debug.Log("DialogInfo not found!");
                HidePanel();
                return;
            }

			audioSource = gameObject.AddComponent<AudioSource>();

            strings_key = dialogInfo.dialogKey;
            isLeftActiv = dialogInfo.dialogLeftFirst;

            // Without a text lookup, a dialog key or at least one speaker there is nothing to
            // show, so the start panel opens at once.
            if (!TextReplaceController.IsInstance || strings_key == "" || dialogInfo.dialogSpeakers.Count <= 0)
            {
                HidePanel();
                return;
            }

            DialogPanel.Open();

            current_string = 0;
            replicaController.SetFirstSide(isLeftActiv);
            ShowNextString();
        }
        //==============================================================

        string getNameByKey(string _name)
        {
			string nameSuffix = "_name";
			string TextName = TextReplaceController.GetTextByKey(_name + nameSuffix);

            if (TextName != _name + nameSuffix)
                return TextName;

            _name = _name.Substring(0, _name.LastIndexOf('_'));
			return TextReplaceController.GetTextByKey(_name + nameSuffix);
        }
        public void Next()
        {
            // Input is ignored while the dialog panel is not the current panel.
            if (!DialogPanel.IsCurrent)
                return;

            ShowNextString();
        }
        
        void ShowNextString()
        {
            if (WriteClip)
            {
                SoundManager.StartSound(this, audioSource, WriteClip, 0f);
            }

            current_string++;
            // Line keys are the dialog key plus a 1-based number, e.g. key "intro" gives "intro1",
            // then "intro2".
            string key = strings_key + current_string;
            string line = key;

            if (TextReplaceController.IsInstance)
                line = TextReplaceController.GetTextByKey(key);

            // A lookup that returns the key unchanged means no such line exists, which ends the
            // dialog; line n uses speaker entry n-1.
            if (line == key)
            {
                HidePanel();
                return;
            }

            replicaController.SetReplica(line, dialogInfo.dialogSpeakers[current_string-1]);

            // Game time stays paused while a line is on screen.
            Time.timeScale=0f;
        }
        public void HidePanel()
        {
            StopAllCoroutines();
            DialogPanel.Close();
            // Passing true lets GetComponentInChildren find the StartPanel even on an inactive
            // object.
            GetComponentInChildren<StartPanel>(true).Open();
        }
    }
}
