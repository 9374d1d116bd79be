/*
 * Plays a slideshow of pictures with captions: each caption is localized and paired with the child
 * object at the same index, and the next one appears on a click or after single_string_time
 * seconds. After the last caption it either activates the chained NextCartoon object and disables
 * itself, or moves to the scene name read from the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace game
{
	public class CCartoonScene : MonoBehaviour
	{
		string next_scene;
		public float single_string_time = 10f;
		public List<string> strings;
		public List<bool> isSoftMusic = new List<bool>();
		List<GameObject> scenes = new List<GameObject>();
		public CCartoonScene NextCartoon;

		//-----------
		Text outText;
		int current_string;
		float timer;
		bool isNextSceneActive;

		//-------------------
		void Start()
		{
			next_scene = ProfileManager.GetString("AfterCartooneScene", "");
            translateStrings();
			// The caption target is the child named "Text" of the first Canvas in this object's
			// own scene, so canvases of other loaded scenes are ignored.
			outText = FindObjectsOfType<Canvas>().First(c => c.gameObject.scene == gameObject.scene).transform.Find("Text").GetComponent<Text>();
			for(int i=0;i< strings.Count;i++)
			{
				// Child i is the picture for caption i, so this object needs at least as many
				// children as captions.
				scenes.Add(transform.GetChild(i).gameObject);
				scenes[i].SetActive(false);
			}
			
			if(strings.Count>0)
			{
                current_string = 0;
				outText.text = strings[current_string];
				scenes[current_string].SetActive(true);
			}
			timer = 0f;

		}

        private void translateStrings()
        {
            for (int i = 0; i < strings.Count; i++)
            {
                strings[i] = TextReplaceController.GetTextByKey(strings[i]);
            }
        }

        //-------------------------------
        void Update()
		{
			timer += Time.deltaTime;
			// The timer restarts with each caption; with no captions nothing is shown and the
			// first click or timeout goes straight to the ending.
			if(timer>= single_string_time|| Input.GetMouseButtonUp(0))
				nextScene();
		}
		public void showNextScene()
		{
			outText.text = "";
			if(!gameObject.activeSelf)
			 return;
			if( isNextSceneActive)
			return;
			// The flag lets the ending run once, even though Update keeps calling nextScene on
			// later frames until the scene changes.
			isNextSceneActive = true;
			if(NextCartoon)
			{
				showNextCartoon();
			}
			else	
			{ 
				SceneManager.Instance.MoveToScene(next_scene);
			}

		}
		void showNextCartoon()
		{
			if(! NextCartoon)
			return;
			NextCartoon.gameObject.SetActive(true);
			gameObject.SetActive(false);
		}
		public void nextScene()
		{
			current_string ++;
			// Every already shown picture is pushed back along z by 3 units and told to animate,
			// so the newest one sits in front; past the last string there are no more pictures.
			for(int i=0;i<Mathf.Min(current_string, scenes.Count);i++)
			{
				scenes[i].transform.position += Vector3.forward*3f;
				var animator = scenes[i].GetComponent<Animator>();
				if(animator)
				animator.SetTrigger("Next");
			}
			if(current_string>=strings.Count)
			{
				showNextScene();
			}
			else
			{
				scenes[current_string].SetActive(true);
				outText.text = strings[current_string];
				timer = 0f;
			}
		}

		//-------------------
	}
}
