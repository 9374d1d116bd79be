/*
 * Runs one level. Awake builds an empty resource store and the hero-type buckets, and publishes
 * the static Instance. Start then seeds the start resources, registers every InteractableObject in
 * the scene, activates the profile's skills and hands the object list to the objectives
 * controller. During play, resources come in through AddResource and AddHiddenResources and go out
 * through PayPrice; each raises OnResourceCountChange, and amounts for displayable sprites are
 * mirrored to CUIinventory. SetLevelComplete runs once, freezes the level objects and opens the
 * result panel after a delay. Income bonuses are held in two ResourceLists and applied by
 * UseAllIncomeResourcesBonus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Interactable;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace game
{
	public class CLevelController : MonoBehaviour, ISerializationCallbackReceiver
	{
		public UnityEvent OnResourceCountChange;
		public CBubble Bubble;

		public CIncomeText IncomeTextPrefrab;
		public Transform incomParent; // Каждый ресурс спаунить относительно трансформанарента

		public GameObject defaultCheckMark;

		public GameObject defaultInteractionVFX;


		public ResourceList PlayersResources { get; private set; }

		public List<InteractableObject> LevelObjectsList { get; private set; }

		//Статические объекты
		public static CLevelController Instance { get; private set; }

		// Бонусы из доп. артефактов

		//постоянный доход
		private ResourceList bonus_income_resource;

		//процент
		private ResourceList bonus_income_resource_percent;

		/// <summary>
		/// Maps a hero type to the objects that AlarmBuildingContainsHero alerts. Awake creates one
		/// list for each enum value from E_WORKER to E_COOK, so indexing with a type outside that
		/// range throws KeyNotFoundException.
		/// </summary>
		private Dictionary<E_PEOPLE_TYPE, List<InteractableObject>> HeroesList;

		//Канава от старых UI
		private Panel scroll_panel;
		private Panel SelfPanel;
		private Transform fireworks;
		private bool is_level_complete;

		public Sprite[] BaseResources;

		public AudioClip end_level_clip;
		public AudioClip end_level_sad_clip;

		private AudioSource audioSource;

		/// <summary>
		/// Stays false through the AddResource calls in Start, so the start resources are not
		/// reported to CInGameAwards. It becomes true as the last step of Start.
		/// </summary>
		private bool achivementUnlocked;

		private void Awake()
		{
			GetComponent<Canvas>().worldCamera = Camera.main;


			// The int[] constructor writes a zero for every base resource, so all base keys exist
			// before any income arrives.
			PlayersResources = new ResourceList(new int[] { });
			LevelObjectsList = new List<InteractableObject>();

			HeroesList = new Dictionary<E_PEOPLE_TYPE, List<InteractableObject>>();
			// Relies on the enum values from E_WORKER to E_COOK being contiguous; the ++ step
			// would otherwise create keys for unnamed values.
			for (E_PEOPLE_TYPE i = E_PEOPLE_TYPE.E_WORKER; i <= E_PEOPLE_TYPE.E_COOK; i++)
			{
				HeroesList.Add(i, new List<InteractableObject>());
			}
			// Set in Awake, so other components can use CLevelController.Instance from their own
			// Start.
			Instance = this;

			bonus_income_resource = new ResourceList();
			bonus_income_resource_percent = new ResourceList();

			audioSource = gameObject.AddComponent<AudioSource>();

			Bubble = gameObject.GetComponent<CBubble>();
		}

		private void Start()
		{
			objectivesController = gameObject.GetComponentInChildren<CObjectivesController>();

			CUnitController.Instance.LevelStart();
			bool is_easy = ProfileManager.CurrentProfileDifficulty == DIFFICULTY_NAMES.EASY;

			GameObject.Find("bg_top_timer").SetActive(!is_easy);
			GameObject.Find("bg_top_no_timer").SetActive(is_easy);

			// An empty base list still sends each displayable base sprite to CUIinventory with an
			// amount of 0 and raises OnResourceCountChange before the real start resources are
			// added.
			AddResource(new ResourceList(new int[] { }));
			AddResource(CLevelConfig.Instance.start_resorce);
			// После тальнейшие маневры с ресурсами игнорируем( дает дополнительные очки)

			AddAllObjects();
			// A skill is activated when the profile property named after it is positive.
			foreach (SkillType skill in Enum.GetValues(typeof(SkillType)))
				if (ProfileManager.GetProperty(skill.ToString()) > 0) CSkillController.ActivateSkill(skill);

			objectivesController.LevelStart(LevelObjectsList);

			if (transform.Find("fireworks"))
			{
				fireworks = transform.Find("fireworks");
				fireworks.gameObject.SetActive(false);
			}

			if (transform.Find("level_number_text") && TextReplaceController.IsInstance)
			{
				transform.Find("level_number_text").GetComponent<Text>().text = TextReplaceController.GetLevelName(GameController.CurrentLevelNumber);
			}

			// Канава от старой верстки, да и ладно...
			SelfPanel = transform.Find("InterfacePanel").GetComponent<Panel>();
			scroll_panel = transform.Find("scroll_panel").GetComponent<Panel>();


			// Includes inactive children because the result panel stays hidden until shown. An
			// IndexOutOfRangeException is thrown if there is no CLevelResult.
			levelResultPanel = gameObject.GetComponentsInChildren<CLevelResult>(true)[0];
			// До этих строк надо было опекать

			SoundManager.SetAllSoundVolume();

			GetComponent<CDialog>().MainStart(Resources.Load<LevelDialog>("Dialog/" + SceneManager.Instance.GetActiveSceneName()));
			achivementUnlocked = true;
		}
		#region Ресурсы

		public Vector3 GetResUiPos(Sprite res)
		{
			return CUIinventory.GetPosition(res);
		}

		/// <summary>
		/// Nothing is spawned for a count of zero or less. With count 5 and bonus 2, the text is
		/// "5+2".
		/// </summary>
		public void ShowIncomeText(Sprite resSprite, int count, Vector3 pos, bool isDoorPosition, int bonus = 0)
		{
			if (count <= 0) return;

			string cont = count.ToString();

			if (bonus > 0) cont += "+" + bonus;

			CIncomeText incomeText = Instantiate(IncomeTextPrefrab);
			incomeText.transform.SetParent(incomParent);
			StartCoroutine(incomeText.show(cont, resSprite, pos, isDoorPosition));
		}

		// Сначала спаунится эффект из UiInventory, потом производится его анимация
		// Добавляет ресурсы и проигрывает их анимацию
		public void AddResource(ResourceList resList, bool hide = false)
		{
			// Works on a copy with negatives clamped to 0, so this call never lowers a stock. For
			// example, {gold 3, wood -2} adds 3 gold and nothing to wood. Only sprites that pass
			// IsNeedShow are stored here, and hide only skips the UI inventory update.
			ResourceList givenResource = resList.Copy();
			givenResource.RemoveNegativeValues();


			if (achivementUnlocked)
			{
				CInGameAwards.Instance.AddProgress(givenResource);
			}

			foreach (KeyValuePair<Sprite, int> keyValuePair in givenResource)
			{

				if (ResourceList.IsNeedShow(keyValuePair.Key))
				{
					PlayersResources.AddResource(keyValuePair.Key, keyValuePair.Value);
					if (!hide)
						CUIinventory.ChangeInventoryObject(keyValuePair.Key, keyValuePair.Value);
				}
			}

			OnResourceCountChange.Invoke();
		}
		/// <summary>
		/// The counterpart of AddResource for sprites that fail IsNeedShow. It does not clamp
		/// negative amounts and does not touch CUIinventory.
		/// </summary>
		public void AddHiddenResources(ResourceList res)
		{
			if (achivementUnlocked)
			{
				CInGameAwards.Instance.AddProgress(res, true);
			}
			foreach (KeyValuePair<Sprite, int> keyValuePair in res)
			{
				if (!ResourceList.IsNeedShow(keyValuePair.Key))
				{
					PlayersResources.AddResource(keyValuePair.Key, keyValuePair.Value);
				}
			}
			OnResourceCountChange.Invoke();
		}

		#endregion

		#region Объекты

		public void AddAllObjects()
		{
			// Appends to the list, so a second call registers each object twice. An object named
			// "castle" or "WorkerInCage" goes to the worker bucket. An object whose parent's first
			// child has a CHero goes to that hero's bucket, so one object can end up in two
			// buckets.
			LevelObjectsList.AddRange(FindObjectsOfType<InteractableObject>());
			foreach (InteractableObject interactableObject in LevelObjectsList)
			{
				if (interactableObject.Name == "castle")
				{
					HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(interactableObject);
				}

				if (interactableObject.Name == "WorkerInCage")
				{
					HeroesList[E_PEOPLE_TYPE.E_WORKER].Add(interactableObject);
				}

				if (interactableObject.transform.parent)
				{
					// Only the parent's first child is checked for a CHero.
					CHero hero = interactableObject.transform.parent.GetChild(0).GetComponent<CHero>();
					if (hero)
					{
						HeroesList[hero.hero_type].Add(interactableObject); // добавление объекта для оживления по его типу	
					}
				}

				interactableObject.OnLevelStart();
			}

			// Railroads receive the RailObject components of the registered level objects only.
			RailObject[] rail_points = LevelObjectsList.Select(o => o.GetComponent<RailObject>()).Where(o => o != null).ToArray();
			foreach (Railroad rail in FindObjectsOfType<Railroad>())
			{
				rail.OnLevelStart(rail_points);
			}

			ChangeDanger();
		}

		/// <summary>
		/// Alarms only the objects in that bucket that have a current state. For workers, every
		/// BuildingWorkerController also highlights its workers.
		/// </summary>
		public void AlarmBuildingContainsHero(E_PEOPLE_TYPE type)
		{
			foreach (InteractableObject interactableObject in HeroesList[type])
			{
				if (interactableObject.CurrentState != null)
					interactableObject.StartAlarm();

			}
			// Подсветить всех рабочих по инфоленте
			if (type == E_PEOPLE_TYPE.E_WORKER)
			{
				var workers = FindObjectsOfType<BuildingWorkerController>();
				foreach (var w in workers)
				{
					w.HilightWorkers();
				}
			}
		}

		public void ChangeDanger()
		{
			// Reachability is recomputed from CUnitController's place_pos. AddAllObjects calls
			// this after registering objects.
			CWaypoints.Instance.MarkAllReachablePointFrom(CUnitController.Instance.place_pos);
		}

		private CObjectivesController objectivesController;

		private CLevelResult levelResultPanel;

		public void OnObjectStageChange(InteractableObject _obj)
		{
			objectivesController.UpdateReadyInfo(_obj.Name);
		}

		#endregion

		#region Для условий уровня

		/// <summary>
		/// Counts objects with this name whose current state name equals _stage_name. An object
		/// with no state counts only when _stage_name is null or empty, and an object whose state
		/// name is empty never counts. For example, three "mill" objects with states null, "built"
		/// and "" give 1 for "built" and 1 for "". Every object with the name needs a
		/// StateController.
		/// </summary>
		public int GetObjectCount(string _name, string _stage_name)
		{
			int count = 0;
			foreach (var obj in LevelObjectsList)
			{
				if (obj.Name == _name)
				{
					var curState = obj.GetComponent<StateController>().CurrentState;
					if (curState == null)
					{
						if (string.IsNullOrEmpty(_stage_name)) count++;
						continue;
					}
					if (string.IsNullOrEmpty(curState.StateName)) continue;
					if (curState.StateName == _stage_name) count++;
				}
			}

			return count;
		}

		public InteractableObject GetObjectByPlacePos(Point place_pos)
		{
			return LevelObjectsList.Find((item) => item.PlacePos == place_pos);
		}

		#endregion

		#region Обработка внутриигровой валюты
		public int GetInventoryObjectCount(Sprite _sprite)
		{
			if (_sprite == null)
				return 0;
			// Returns 0 for a null sprite or one the player has never held.
			return !PlayersResources.ContainsKey(_sprite) ? 0 : PlayersResources[_sprite];
		}

		public bool IsUIPanelVisible()
		{
			// The single | evaluates IsBaseUIPanelVisible even after completion, so SelfPanel must
			// already be set by Start.
			return is_level_complete | IsBaseUIPanelVisible();
		}

		public bool IsBaseUIPanelVisible()
		{
			return !SelfPanel.IsCurrent;
		}

		public void SetLevelComplete()
		{
			// The flag set below makes later calls return here.
			if (is_level_complete) return;

			CLevelTiming.Instance.StopTimer();

			foreach (InteractableObject levelObject in LevelObjectsList)
			{
				levelObject.workerController.CancelInteraction();
				levelObject.workerController.CancelInteraction();
				levelObject.workerController.CancelInteraction();
				levelObject.StopAllCoroutines();

				// Each level object must have a Collider2D; disabling it stops the object from
				// receiving 2D collider hits after completion.
				levelObject.GetComponent<Collider2D>().enabled = false;
			}

			float WaitTime = 3.0f;
			// пометка, что уровень завершен
			is_level_complete = true;

			CTutorialControl tutorial = FindObjectOfType<CTutorialControl>();
			if (tutorial)
			{
				tutorial.gameObject.SetActive(false);
			}
			InGameDialog inGameDialog = gameObject.GetComponent<InGameDialog>();
			if (inGameDialog)
			{
				inGameDialog.StartInGameDialog(GetComponent<CDialog>());
			}

			CLevelConfig.Instance.EndLevelEvent.Invoke();
			//----------Панелька с сообщением завершения------------
			SoundManager.StartSound(this, audioSource, end_level_clip);
			Bubble.HideAnyBubble();
			// WaitForSeconds runs on scaled time, so the 3 second delay does not pass while
			// Time.timeScale is 0, which ShowScrollPanel can set.
			StartCoroutine(ShowLevelResultPanel(WaitTime));
		}

		IEnumerator ShowLevelResultPanel(float time)
		{
			if (time > 0)
				yield return new WaitForSeconds(time);
			Bubble.HideAnyBubble();
			levelResultPanel.show();
		}

		/// <summary>
		/// A sprite the player lacks counts as 0. The check stops at the first shortfall and, with
		/// isAlarm, alarms every object whose current state's income contains that sprite. For
		/// example, a price of {wood 5} with 3 wood on hand returns false.
		/// </summary>
		public bool EnoughResources(ResourceList price, bool isAlarm = false)
		{
			foreach (Sprite sprite in price.Keys)
			{
				if ((PlayersResources.ContainsKey(sprite) ? PlayersResources[sprite] : 0) < price[sprite])
				{
					if (isAlarm)
					{
						LevelObjectsList.FindAll(o => o.CurrentState != null && o.CurrentState.Incom.Resources.ContainsKey(sprite)).ForEach(
							o =>
							{
								o.StartAlarm();
							});
					}
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Subtracts the price and then zeroes every surplus, leaving only shortfalls as negatives.
		/// With {gold 10, wood 2} on hand and a price of {wood 5}, the result is {gold 0, wood -3}.
		/// </summary>
		public ResourceList GetResourcesDeficit(ResourceList price)
		{
			var result = PlayersResources - price;
			result.RemovePositiveValues();
			return result;
		}

		public bool EnoughResource(Sprite sprite, int count)
		{
			return PlayersResources.ContainsKey(sprite) && PlayersResources[sprite] >= count;
		}

		/// <summary>
		/// Снятие ресурса
		/// </summary>
		/// <param name="_price"> Сам ресурс </param>
		public bool PayPrice(ResourceList _price)
		{
			// Negative price entries are clamped to 0 before the check, so they are never
			// credited.
			var price = _price.Copy();
			price.RemoveNegativeValues();
			if (!EnoughResources(price, true))
				return false;
			PlayersResources.RemResourceList(price);

			//No update ui if price is ZERO
			if (price.IsEmpty()) return true;
			OnResourceCountChange.Invoke();
			foreach (var r in price.Where(r => ResourceList.IsNeedShow(r.Key)))
				CUIinventory.ChangeInventoryObject(r.Key, -r.Value);
			return true;
		}

		/// <summary>
		/// The percent bonus is applied first with integer division, then the flat bonus is added,
		/// but only to positive amounts. Income 10 with 20 percent and a flat 3 gives 10*120/100 =
		/// 12, then 15. Income 7 with 15 percent gives 8.
		/// </summary>
		public ResourceList UseAllIncomeResourcesBonus(ResourceList incom)
		{
			ResourceList newIncom = incom.Copy();
			foreach (Sprite sprite in bonus_income_resource_percent.Keys)
				if (newIncom.ContainsKey(sprite))
					newIncom[sprite] = (newIncom[sprite] * (bonus_income_resource_percent[sprite] + 100)) / 100;

			foreach (Sprite sprite in bonus_income_resource.Keys)
				if (newIncom.ContainsKey(sprite)) if (newIncom[sprite] > 0) newIncom[sprite] += bonus_income_resource[sprite];

			return newIncom;
		}

		/// <summary>
		/// Unlike the list version, the flat bonus is added whatever the sign of count. A sprite
		/// with no bonus entry reads as 0 through the indexer and leaves count unchanged.
		/// </summary>
		public int UseAllIncomeResourcesBonus(Sprite res, int count)
		{
			if (res == null) return count;
			return (count * (bonus_income_resource_percent[res] + 100)) / 100 + bonus_income_resource[res];
		}

		public void AddBonusIncomeResource(Sprite sprite, int count)
		{
			if (sprite == null) return;
			bonus_income_resource.AddResource(sprite, count);
		}

		public void AddBonusIncomeResourcePercent(Sprite sprite, int count)
		{
			bonus_income_resource_percent.AddResource(sprite, count);
		}
		#endregion

		public void OnAfterDeserialize()
		{
		}

		public InteractableObject defaultDropRes;
		public InteractableObject packageDropRes;

		/// <summary>
		/// The title text comes from the key scene_name + "_title". Old listeners are removed
		/// before adding the new one, so repeated calls do not stack scene changes on the yes
		/// button.
		/// </summary>
		public void ShowSimplePanel(string scene_name)
		{
			var panel = transform.Find("simple_panel").GetComponent<Panel>();
			panel.transform.Find("title").GetComponent<Text>().text =
				TextReplaceController.GetTextByKey(scene_name + "_title");
			panel.Open();

			var yes_button = panel.transform.Find("yes_button");
			var onClick = yes_button.GetComponent<Button>().onClick;
			onClick.RemoveAllListeners();
			onClick.AddListener(() => MoveToScene(scene_name));
		}

		/// <summary>
		/// A sprite whose name contains "Scroll" opens the panel, pauses all sound and sets
		/// Time.timeScale to 0. Any other sprite closes the panel and restores time scale 1.
		/// </summary>
		public void ShowScrollPanel(Sprite sprite)
		{
			bool is_active = sprite.name.Contains("Scroll");
			if (is_active) { scroll_panel.Open(); }
			else scroll_panel.Close();
			SoundManager.SetAllSoundPause(is_active);
			Time.timeScale = is_active ? 0 : 1;
			if (is_active)
			{
				scroll_panel.transform.Find("Text").GetComponent<Text>().text = TextReplaceController.GetTextByKey(sprite.name);
				scroll_panel.transform.Find("Image").GetComponent<Image>().sprite = sprite;
			}
		}

		public void ShowDanger(Point dangerPoint)
		{
			// Alarms only the first object on the point with a positive DangerWeight.
			InteractableObject interactableObject = dangerPoint.objects.Find(obj => obj.DangerWeight > 0);

			if (interactableObject)
				interactableObject.StartAlarm();
		}

		/// <summary>
		/// "AfterCartooneScene" is always set to "MapScene" first. "continue_button" goes to
		/// next_cartoon, or to MapScene if it is empty. "Restart" reloads the scene, and any other
		/// value is taken as a scene name.
		/// </summary>
		public void MoveToScene(string button_name)
		{
			ProfileManager.SetString("AfterCartooneScene", "MapScene");
			if (button_name == "continue_button")
			{
				if (CLevelConfig.Instance.next_cartoon != "")
				{
					SceneManager.Instance.MoveToScene(CLevelConfig.Instance.next_cartoon);
				}
				else
				{
					SceneManager.Instance.MoveToScene("MapScene");
				}
			}
			else
			{
				if (button_name == "Restart")
				{
					SceneManager.Instance.RestartScene();
				}
				else
				{
					SceneManager.Instance.MoveToScene(button_name);
				}
			}
		}

		public void OnBeforeSerialize()
		{
		}
	}
}
