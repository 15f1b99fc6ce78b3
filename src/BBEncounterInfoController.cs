/*
 * Fills one encounter card from a dungeon event, a daily dungeon or an arena log, and keeps its
 * labels, badges, class tokens, reward bundle and optional enemy portrait in sync with its
 * DataModel. One of the static CreateDataModel overloads builds the model from game data.
 * InitializePrimitive first initializes the child reward bundle and waits for its callback, then
 * clears highlight and selection and runs UpdateModelCoroutine. UpdateModelCoroutine can be rerun
 * later to refresh the card. A click is forwarded to the model's clickedAction, which an owning
 * panel can replace to drive selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;
using LinqTools;

public class BBEncounterInfoController : AbstractViewController<BBEncounterInfoController.DataModel>
{
	[SerializeField]
	tk2dUILayout _layout;

	[SerializeField]
	tk2dTextMesh _name;

	[SerializeField]
	tk2dTextMesh _description;
	
	[SerializeField]
	tk2dTextMesh _waves;

	[SerializeField]
	tk2dTextMesh _cost;

	[SerializeField]
	BBButton _selectButton;

	[SerializeField]
	BBRewardBundleController _rewards;
	
	[SerializeField]
	GameObject _newContainer;
	
	[SerializeField]
	GameObject _lockedContainer;
	
	[SerializeField]
	GameObject _firstTimeContainer;
	
	[SerializeField]
	GameObject _completedContainer;

	[SerializeField]
	GameObject _mainClassesContainer;
	
	[SerializeField]
	tk2dBaseSprite[] _mainClasses;

	[SerializeField]
	GameObject _wildContainer;
	
	[SerializeField]
	GameObject _highlightedContainer;
	
	[SerializeField]
	GameObject _mainPiecesContainer;
	
	[SerializeField]
	GameObject _allPiecesContainer;
	
	[SerializeField]
	GameObject _facePrefab;
	
	[SerializeField]
	GameObject _layoutContainer;
	
	[SerializeField]
	bool _loadEnemyFaces;
	
	[SerializeField]
	AlignObjectsComponent _centerObj;

	private bool _highlighted;

	private GameObject _enemyFace;

	[SerializeField]
	GameObject _selectedContainer;

	private bool _selected;

	/// <summary>
	/// Extra horizontal margin per reward beyond two, applied to the reward bundle's container
	/// sizer in UpdateModelCoroutine.
	/// </summary>
	[SerializeField]
	int _rewardMarginPerItem = -40;
	
	public static DataModel CreateDataModel(Action<BBEncounterInfoController, Action> clickedAction = null)
	{
		return new DataModel()
		{
			name = string.Empty,
			description = string.Empty,
			rewardBundle = BBRewardBundleController.CreateDataModel(),
			clickedAction = clickedAction
		};
	}
	
	/// <summary>
	/// timesCompleted picks the reward bundle shown: zero selects FirstRewardBundle, and any other
	/// value selects RewardBundle.
	/// </summary>
	public static DataModel CreateDataModel(GameDungeonEventModel dungeonEvent, int timesCompleted, bool justCompleted, Action<BBEncounterInfoController, Action> clickedAction = null)
	{
		IList<CharacterClass> mainClasses = GameDataModelController.PuzzleDropPattern.GetMainClassesForMainPiecesByPatternID(dungeonEvent.DropPattern);

		DataModel model = new DataModel()
		{
			data = dungeonEvent,
			name = dungeonEvent.Name,
			description = dungeonEvent.Description,
			waves = dungeonEvent.Waves.Count,
			cost = dungeonEvent.StaminaCost,
			timesCompleted = timesCompleted,
			justCompleted = justCompleted,
			rewardBundle = BBRewardBundleController.CreateDataModel(
				( timesCompleted == 0 ? dungeonEvent.FirstRewardBundle : dungeonEvent.RewardBundle )
			),
			mainClasses = mainClasses,
			clickedAction = clickedAction
		};

		return model;
	}
	
	public static DataModel CreateDataModel(GameDailyDungeonModel dailyDungeon, Action<BBEncounterInfoController, Action> clickedAction = null, bool isWild = false)
	{
		// Only the first model returned for the daily dungeon's enemy party pool supplies the drop
		// pattern for the class tokens.
		GameEnemyPartyPoolModel pool = GameDataModelController.EnemyPartyPool.GetAllModelsByPoolID(dailyDungeon.EnemyPartyPoolId).First();
		
		IList<CharacterClass> mainClasses = GameDataModelController.PuzzleDropPattern.GetMainClassesForMainPiecesByPatternID(pool.DropPattern);

		string encounterDescription = string.Empty;
		
		// Day is cast to System.DayOfWeek, so 0 and 6 (Sunday and Saturday) get the golden
		// description key.
		DayOfWeek dayOfWeek = (DayOfWeek) dailyDungeon.Day;
		if(dayOfWeek == DayOfWeek.Saturday || dayOfWeek == DayOfWeek.Sunday) {
			encounterDescription = "ui_daily_dungeon_goldenc_description";
		} else {
			encounterDescription = "ui_daily_dungeon_enc_description";
			// On other days the key switches to the wild one when this model is, by reference, the
			// last daily dungeon returned for day index TimeUtility.DayOfWeek + 1.
			if(dailyDungeon == GameDataModelController.DailyDungeon.GetAllModelsByDay((int)TimeUtility.DayOfWeek + 1).Last()) {
				encounterDescription = "ui_daily_dungeon_wildenc_description";
			}
		}
		
		encounterDescription = LocalizationManager.instance.Get(encounterDescription);
		
		DataModel model = new DataModel()
		{
			data = dailyDungeon,
			name = dailyDungeon.Name,
			description = encounterDescription,
			waves = dailyDungeon.Waves,
			cost = dailyDungeon.StaminaCost,
			rewardBundle = BBRewardBundleController.CreateDataModel(dailyDungeon.RewardBundle),
			mainClasses = mainClasses,
			clickedAction = clickedAction,
			isWild = isWild
		};
		
		return model;
	}
	
	/// <summary>
	/// Arena logs carry no name, description, waves or cost, and dropPatternId must hold a value
	/// because .Value is read directly.
	/// </summary>
	public static DataModel CreateDataModel(BattleArenaLogModel log, BBRewardBundleController.DataModel rewardBundle)
	{
		IList<CharacterClass> mainClasses = GameDataModelController.PuzzleDropPattern.GetMainClassesForMainPiecesByPatternID(log.dropPatternId.Value);
		
		DataModel model = new DataModel()
		{
			name = string.Empty,
			description = string.Empty,
			rewardBundle = rewardBundle,
			mainClasses = mainClasses
		};
		
		return model;
	}


	/// <summary>
	/// Hides the base property to expose the model as this controller's typed DataModel.
	/// </summary>
	public new DataModel model
	{
		get
		{
			return base.model;
		}
		set
		{
			base.model = value;
		}
	}

	public tk2dUILayout layout
	{
		get
		{
			return _layout;
		}
	}

	public tk2dSprite portraitSprite { get; private set; }
	
	public bool highlighted
	{
		get
		{
			return _highlighted;
		}
		set
		{
			_highlighted = value;
			if (_highlightedContainer != null)
			{
				_highlightedContainer.SetActive(_highlighted);
			}
		}
	}
	
	public bool selected
	{
		get
		{
			return _selected;
		}
		set
		{
			_selected = value;
			if (_selectedContainer != null)
			{
				_selectedContainer.SetActive(_selected);
			}
		}
	}

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		bool rewardsDone = false;
		// The reward bundle reports completion through a callback, so a local flag is polled below
		// until it fires; without a bundle the flag is set at once.
		if (_rewards != null)
		{
			_rewards.Initialize(model.rewardBundle, (AbstractViewController<BBRewardBundleController.DataModel> c) =>
			{
				this.AddView(c);
				rewardsDone = true;
			});
		}
		else
		{
			rewardsDone = true;
		}

		while (!rewardsDone)
		{
			yield return null;
		}
		
		// Goes through the setters so both overlay containers start deactivated.
		highlighted = false;
		selected = false;
		
		yield return StartCoroutine(UpdateModelCoroutine());
	}
	
	public void UpdateModel(Action<BBEncounterInfoController> callback = null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}
	
	public IEnumerator UpdateModelCoroutine(Action<BBEncounterInfoController> callback = null)
	{
		bool rewardsDone = false;
		// Daily dungeons switch off portrait loading for the rest of this instance's life and make
		// the reward bundle show percentages.
		if (model.data is GameDailyDungeonModel)
		{
			_loadEnemyFaces = false;
			if (_rewards != null)
			{
				_rewards.ShowPercentage = true;
			}
		}
		
		if (_rewards != null)
		{
			_rewards.transform.gameObject.SetActive(true);
			
			_rewards.model = model.rewardBundle;
			_rewards.UpdateModel((BBRewardBundleController c) =>
			{
				rewardsDone = true;
			});
			
			// Margin is _rewardMarginPerItem times (count - 2), so with the default -40, four
			// rewards give -80, two give 0 and one gives +40.
			_rewards.transform.GetComponent<tk2dUILayoutContainerSizer>().margin.x = _rewardMarginPerItem * (model.rewardBundle.rewards.Count - 2);
			
		}
		else
		{
			rewardsDone = true;
		}
		
		// Wild encounters hide the reward bundle only when a wild container exists to show in its
		// place.
		if (model.isWild)
		{
			if(_wildContainer != null) {
				if(_rewards != null) {
					_rewards.Hide();
				}
				_wildContainer.SetActive(true);
			}
		}
		else
		{
			if (_wildContainer != null)
			{
				_wildContainer.SetActive(false);
			}

			if(_rewards != null) {
				_rewards.Show();
			}
		}
		
		if (_name != null)
		{
			_name.text = model.name;
		}
		
		if (_description != null)
		{
			_description.text = model.description;
		}
		
		if (_cost != null)
		{
			_cost.text = string.Format("x {0}", model.cost);
		}
		
		if (_waves != null)
		{
			_waves.text = string.Format("Waves: {0}", model.waves);
		}
		
		if (_lockedContainer != null)
		{
			// timesCompleted of -1 marks a locked encounter, 0 a new one and any positive count a
			// completed one.
			_lockedContainer.SetActive(model.timesCompleted == -1);
		}
		
		// Daily dungeons leave the new badge as it is.
		if (_newContainer != null && !(model.data is GameDailyDungeonModel))
		{
			_newContainer.SetActive(model.timesCompleted == 0);
		}
		
		// For other data the completed badge is only switched on here, never off.
		if (_completedContainer != null)
		{
			if (model.data is GameDailyDungeonModel)
			{
				_completedContainer.SetActive(false);
			}
			else if (model.timesCompleted > 0)
			{
				_completedContainer.SetActive(true);
			}
		}

		if (_mainClasses != null && model.mainClasses != null)
		{
			// A list of exactly five classes shows the all-pieces container instead of individual
			// tokens.
			if (model.mainClasses.Count == 5)
			{
				if (_allPiecesContainer != null)
				{
					_allPiecesContainer.SetActive(true);
				}
				
				if (_mainPiecesContainer != null)
				{
					_mainPiecesContainer.SetActive(false);
				}
			}
			else
			{
				if (_allPiecesContainer != null)
				{
					_allPiecesContainer.SetActive(false);
				}

				if (_mainPiecesContainer != null)
				{
					_mainPiecesContainer.SetActive(true);
					
					// Token slots past the end of mainClasses are hidden, so a shorter class list
					// leaves trailing slots empty.
					for (int i = 0; i < _mainClasses.Length; ++i)
					{
						if (model.mainClasses == null ||
						    model.mainClasses.Count <= i)
						{
							_mainClasses[i].gameObject.SetActive(false);
							continue;
						}
						
						_mainClasses[i].gameObject.SetActive(true);
						_mainClasses[i].SetSprite(GameCharacterUIDefinitions.ClassTokenSpriteName[model.mainClasses[i]]);
					}
				}
			}

			if(_centerObj != null) {
				_centerObj.Init();
			}
		}

		// Waits one frame before the optional portrait work.
		yield return null;
		
		// load face
		if(_loadEnemyFaces) {
			// load face for Wave Dungeons only
			if (_enemyFace == null)
			{
				// The face object is created once and reused on later refreshes.
				_enemyFace = Instantiate(_facePrefab) as GameObject;
			}
			GameObject _currBestEnemyFace = _enemyFace;
			RemoteSpriteLoader _portrait = _currBestEnemyFace.GetComponent<RemoteSpriteLoader>();

			// Only reached for non-daily data because of the switch above, and the cast assumes
			// the data is a GameDungeonEventModel.
			var waves = (model.data as GameDungeonEventModel).Waves;
			IList<GameCharacterModel> bestCharacters = new List<GameCharacterModel>();
			foreach(var wave in waves) {
				bestCharacters.Add(wave.EnemyParty.StrongerCharacter.characterDM);
			}

			// Keeps the strongest character of each wave, drops those with intId 0 and picks the
			// highest Power, so at least one such character must remain.
			GameCharacterModel best = bestCharacters.Where(r => r.intId != 0).OrderByDescending(r => r.Power).ElementAt(0);
			_portrait.id = best.Id;
			_currBestEnemyFace.transform.parent = _layoutContainer.transform;
			_currBestEnemyFace.transform.localPosition = new Vector3(0f, -80f, -2f);
			_portrait.Reload(s => {
				portraitSprite = null;
				portraitSprite = s;
				if(portraitSprite.renderer != null) {
					AddRenderer(s.renderer);
					
					s.color = new Color(1f, 1f, 1f, 0.5f);
					SetRendererEnabled(portraitSprite.renderer, true);
					// The portrait renderer is enabled only when the view state holds no flags
					// other than Showing and Shown.
					portraitSprite.renderer.enabled = state == (state & (ViewState.Showing | ViewState.Shown));
				}
			});
		}
		
		// The refresh callback fires only after the reward bundle has finished updating.
		while (!rewardsDone)
		{
			yield return null;
		}
		
		if (callback != null)
		{
			callback(this);
		}
	}

	public void Click()
	{
		ClickAsync(null);
	}
	
	/// <summary>
	/// Without a clickedAction the callback is still invoked, so callers waiting on it always
	/// continue.
	/// </summary>
	public void ClickAsync(Action callback)
	{
		if (model.clickedAction != null)
		{
			model.clickedAction(this, callback);
		}
		else if (callback != null)
		{
			callback();
		}
	}
	
	/// <summary>
	/// Clears the profile's completed dungeon event id.
	/// </summary>
	public void PlayCompletedAnimation()
	{
		UserProfileManager.instance.UserProfile.completedDungeonEventID = string.Empty;
	}

	/// <summary>
	/// Clears the profile's unlocked dungeon event id.
	/// </summary>
	public void PlayUnlockAnimation()
	{
		UserProfileManager.instance.UserProfile.unlockedDungeonEventID = string.Empty;
	}

	IEnumerator playUnlockAnimation()
	{
		yield return new WaitForSeconds(_completedContainer.animation.clip.length);

		_newContainer.animation.PlayQueued("UnlockEvent");

		yield return new WaitForSeconds(_newContainer.animation.clip.length);

		model.clickedAction(this, null);
	}
	
	public class DataModel : ViewModel
	{
		/// <summary>
		/// Holds the source game model; the daily-dungeon type check in UpdateModelCoroutine reads
		/// it.
		/// </summary>
		public object data;
		public string name;
		public string description;
		public int waves;
		public int cost;
		public int timesCompleted;
		/// <summary>
		/// Checked by the panel to decide whether to play the unlock step and sound.
		/// </summary>
		public bool firstTime;
		public bool justCompleted;
		public bool isWild;

		public BBRewardBundleController.DataModel rewardBundle;
		
		public IList<CharacterClass> mainClasses;

		public Action<BBEncounterInfoController, Action> clickedAction;
	}
}
