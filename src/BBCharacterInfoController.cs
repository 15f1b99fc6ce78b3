/*
 * Fills a character panel from a UserCharacter: text labels, class and rarity sprites, main-skill
 * details, a portrait, and stat widgets for level, level range, health, speed and power.
 * Initialization first brings up the portrait and stat widgets with placeholder values and waits
 * for all of them. It then runs the same update pass that callers use later. Each update writes
 * values straight into the child widgets' models and asks them to refresh, so the children must
 * already be initialized. Stats come from GetCharacterStats, which adds percentage boosts, and an
 * optional versus character supplies comparison values for each stat.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BridaFen.Common.Singleton;

using GameDataModel;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

/*
 * Displays character information: name, level, stats, class, description and token for skill1.
 */
public class BBCharacterInfoController : AbstractViewController<BBCharacterInfoController.DataModel> 
{
	/// <summary>
	/// Every serialized reference here is optional: each use in this class sits behind a null
	/// check, so a prefab may leave any of them unassigned.
	/// </summary>
	[SerializeField] private BBCharacterPortraitController _portrait;
	[SerializeField] private tk2dTextMesh _name;
	[SerializeField] private tk2dTextMesh _shortName;
	[SerializeField] private tk2dTextMesh _description;
	[SerializeField] private tk2dTextMesh _class;
	[SerializeField] private tk2dSprite _classIcon;
	[SerializeField] private tk2dSprite _classFrame;
	[SerializeField] private tk2dSprite _skillClassIcon;
	[SerializeField] private tk2dSprite _skillClassFrame;
	[SerializeField] private BBInfoController _level;
	[SerializeField] private BBInfoController _levelMinMax;
	[SerializeField] private BBInfoController _health;
	[SerializeField] private BBInfoController _power;
	[SerializeField] private BBInfoController _speed;
	[SerializeField] private tk2dTextMesh _skill1Name;
	[SerializeField] private tk2dTextMesh _skill1Description;
	[SerializeField] private tk2dTextMesh _skill1PiecesToActive;
	[SerializeField] private tk2dTextMesh _skill1PiecesToActiveText;
	[SerializeField] private tk2dTextMesh _skill2Name;
	[SerializeField] private tk2dTextMesh _skill2Description;

	/// <summary>
	/// Filled once in InitializePrimitive and read only by SetGrayscale, which skips null entries.
	/// </summary>
	private MonoBehaviour[] _weakChildren;

	public class DataModel : ViewModel
	{
		public UserProfile profile;
		public UserCharacter character;
		/// <summary>
		/// When set, its stats are computed the same way as the main character's and passed to each
		/// stat widget as versusValue.
		/// </summary>
		public UserCharacter versusCharacter;
		public Action onClick;
		/// <summary>
		/// Boost entries feed both the stat arithmetic in GetCharacterStats and the green
		/// highlighting of boosted stats; null means no boosts.
		/// </summary>
		public ICollection<GameBoostModel> boosts = null; 
	}

	public static BBCharacterInfoController.DataModel CreateDataModel(UserProfile profile, UserCharacter character=null, UserCharacter versusCharacter=null, Action onClick=null, ICollection<GameBoostModel> boosts=null)
	{
		return new BBCharacterInfoController.DataModel(){
			profile = profile,
			character = character,
			versusCharacter = versusCharacter,
			onClick = onClick,
			boosts = boosts
		};
	}

	/// <summary>
	/// Hides the base property and casts it to this view's DataModel; the explicit cast throws if a
	/// different model type was assigned.
	/// </summary>
	new public BBCharacterInfoController.DataModel model { get { return (BBCharacterInfoController.DataModel)base.model; } }

	#region Initialization

	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());
		
		_weakChildren = new MonoBehaviour[] { _portrait, 
				_name, _shortName, _description, _class, 
				_classIcon, _classFrame, _skillClassIcon, _skillClassFrame, _level, _levelMinMax, _health, _power, _speed,
				_skill1Name, _skill1Description, _skill1PiecesToActive, _skill2Name, _skill2Description
		};
		
		var portraitDone = false;
		// The portrait starts with no character, which is assigned on the first update pass. Each
		// child sets its own flag from its Initialize callback, and a missing child counts as done
		// at once.
		if(_portrait != null)
			_portrait.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile, null, model.boosts), 
					() => { AddView(_portrait); portraitDone = true; });
		else
			portraitDone = true;
		
		var levelDone = false;
		if(_level != null)
			_level.Initialize(BBInfoController.CreateDataModel(0), 
				() => { AddView(_level); levelDone = true; });
		else
			levelDone = true;

		var levelMinMaxDone = false;
		if(_levelMinMax != null)
			_levelMinMax.Initialize(BBInfoController.CreateDataModel(0), 
				() => { AddView(_levelMinMax); levelMinMaxDone = true; });
		else
			levelMinMaxDone = true;
		
		var healthDone = false;
		if(_health != null)
			_health.Initialize(BBInfoController.CreateDataModel(0), 
				() => { AddView(_health); healthDone = true; });
		else
			healthDone = true;
		
		var speedDone = false;
		if(_speed != null)
			_speed.Initialize(BBInfoController.CreateDataModel(0), 
				() => { AddView(_speed); speedDone = true; });
		else
			speedDone = true;
		
		var powerDone = false;
		if(_power != null)
			_power.Initialize(BBInfoController.CreateDataModel(0), 
				() => { AddView(_power); powerDone = true; });
		else
			powerDone = true;
		
		// UpdateModel writes into the models handed to these children, so it must not run before
		// every Initialize callback has fired.
		while(!portraitDone || !levelDone || !levelMinMaxDone || !healthDone || !speedDone || !powerDone)
			yield return null;
		
		var done = false;

		// Initialization completes only after the first full update, including the portrait and
		// all stat widgets.
		UpdateModel(c => { done = true; });
		
		while(!done)
			yield return null;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Starts the update as a coroutine on this MonoBehaviour and returns at once; completion is
	/// reported only through the callback.
	/// </summary>
	public void UpdateModel(Action<BBCharacterInfoController> callback=null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	IEnumerator UpdateModelCoroutine(Action<BBCharacterInfoController> callback=null)
	{

		// With a character, every present label and sprite is filled from its characterDM. Without
		// one, the else branch clears only some labels, leaving frames, skill name and piece
		// counters as they were.
		if (model.character != null)
		{
			if (_name != null)
			{
				_name.text = model.character.characterDM.Name;
			}
			if (_shortName != null)
			{
				_shortName.text = model.character.characterDM.ShortName;
			}

			if (_description != null)
			{
				_description.text = model.character.characterDM.Description;
			}

			if (_class != null) {
				// The class label is a localization key from UnitConstants, resolved through
				// LocalizationManager.
				_class.text = Singleton<LocalizationManager>.instance.Get(UnitConstants.GetClassName(model.character.characterDM.UnitClass));
			}

			if (_classIcon != null)
			{
				// Type is cast to CharacterClass to pick the token sprite, and UnitRarity picks
				// the frame sprite.
				CharacterClass c = (CharacterClass)model.character.characterDM.Type;
				_classIcon.SetSprite(GameCharacterUIDefinitions.ClassTokenSpriteName[c]);
			}
			if (_classFrame != null)
			{
				_classFrame.SetSprite(GameCharacterUIDefinitions.RarityFrames[model.character.characterDM.UnitRarity]);
			}
				

			if (_skillClassIcon != null)
			{
				CharacterClass c = (CharacterClass)model.character.characterDM.Type;
				_skillClassIcon.SetSprite(GameCharacterUIDefinitions.ClassTokenSpriteName[c]);
				// Unlike the main class sprites, the skill sprites are also activated on every
				// pass with a character.
				_skillClassIcon.gameObject.SetActive(true);
			}
			if (_skillClassFrame != null)
			{
				_skillClassFrame.SetSprite(GameCharacterUIDefinitions.RarityFrames[model.character.characterDM.UnitRarity]);
				_skillClassFrame.gameObject.SetActive(true);
			}

			if (_skill1Name != null)
			{
				// Without a main skill, localized placeholder texts replace the skill name and
				// description.
				if(model.character.characterDM.MainSkill != null)
				{
					_skill1Name.text = model.character.characterDM.MainSkill.Name;
				}
				else
				{
					_skill1Name.text = Singleton<LocalizationManager>.instance.Get("ui_no_skill_title");
				}
			}

			if (_skill1Description != null)
			{
				if(model.character.characterDM.MainSkill != null)
				{
					_skill1Description.text = model.character.characterDM.MainSkill.Description;
				}
				else
				{
					_skill1Description.text = Singleton<LocalizationManager>.instance.Get("ui_no_skill_desc");
				}
			}
			
			if (_skill1PiecesToActive != null)
			{
				if(model.character.characterDM.MainSkill != null)
				{
					// CounterMeter is shown as a plain number, or "-" without a main skill, in
					// which case the caption label is hidden below.
					_skill1PiecesToActive.text = string.Format("{0}", model.character.characterDM.MainSkill.CounterMeter);
				}
				else
				{
					_skill1PiecesToActive.text = "-";
				}
			}

			if (_skill1PiecesToActiveText != null)
			{
				if(model.character.characterDM.MainSkill != null)
				{
					_skill1PiecesToActiveText.gameObject.SetActive(true);
				}
				else
				{
					_skill1PiecesToActiveText.gameObject.SetActive(false);
				}
			}
		}
		else
		{
			if (_name != null)
			{
				_name.text = string.Empty;
			}
			if (_shortName != null)
			{
				_shortName.text = string.Empty;
			}

			if (_description != null)
			{
				_description.text = string.Empty;
			}

			if (_class != null) {
				_class.text = string.Empty;
			}

			if (_classIcon != null)
			{
				// -1 is passed instead of a sprite id taken from the lookup tables.
				_classIcon.SetSprite(-1);
			}
			if (_skill1Description != null)
			{
				// Unlike the other labels, the skill description gets the localized ui_none text
				// rather than an empty string.
				_skill1Description.text = Singleton<LocalizationManager>.instance.Get("ui_none");
			}
			if (_skill2Description != null)
			{
				_skill2Description.text = string.Empty;
			}
		}

		var portraitDone = false;
		if(_portrait != null)
		{
			// The portrait is given the same profile, boosts and character so that it can refresh
			// its own view.
			_portrait.model.profile = model.profile;
			_portrait.model.boosts = model.boosts;
			_portrait.model.character = model.character;
			_portrait.UpdateModel(p => { portraitDone = true; });
		}
		else
			portraitDone = true;
		
		// The portrait refresh runs alongside this stat update; both must finish before the
		// callback is invoked.
		yield return StartCoroutine(UpdateInfosCoroutine());
		
		while(!portraitDone)
			yield return null;

		if(callback != null)
			callback(this);
	}

	/// <summary>
	/// Computes the displayed and versus stats, pushes them into the stat widgets and waits until
	/// all of them have refreshed. The versus character gets the same boost list as the main one,
	/// so both sides of each comparison include the same percentages.
	/// </summary>
	IEnumerator UpdateInfosCoroutine(Action<BBCharacterInfoController> callback=null)
	{
		int level;
		int health;
		int speed; 
		int power;

		GetCharacterStats(model.character, out level, out health, out speed, out power, model.boosts);

		// The versus values stay null without a versus character, and the widgets receive them
		// that way.
		int? versusLevel = null;
		int? versusHealth = null;
		int? versusSpeed = null;
		int? versusPower = null;

		if(model.versusCharacter != null)
		{
			int l;
			int h;
			int s; 
			int p;
			GetCharacterStats(model.versusCharacter, out l, out h, out s, out p, model.boosts);

			versusLevel = l;
			versusHealth = h;
			versusSpeed = s;
			versusPower = p;
		}

		var levelDone = false;
		if(_level != null)
		{
			_level.model.value = level;
			_level.model.versusValue = versusLevel;
			// maxValue is null without a character and otherwise comes from characterDM: MaxLevel
			// here, then MaxHp, MaxSpeed and MaxPower below.
			_level.model.maxValue = model.character == null? (int?)null : model.character.characterDM.MaxLevel;
			_level.UpdateModel(c => { levelDone = true; });
		}
		else
			levelDone = true;

		var levelMinMaxDone = false;
		if(_levelMinMax != null)
		{
			_levelMinMax.model.versusValue = versusLevel;
			_levelMinMax.model.maxValue = model.character == null? (int?)null : model.character.characterDM.MaxLevel;
			_levelMinMax.model.value = level;
			_levelMinMax.UpdateModel(c => { levelMinMaxDone = true; });
		}
		else
			levelMinMaxDone = true;
		
		var healthDone = false;
		if(_health != null)
		{
			// The colour is reset to white on every pass, so a green highlight from an earlier
			// boost list does not carry over.
			_health.SetValueTextColor(Color.white);
			_health.model.value = health;
			_health.model.versusValue = versusHealth;
			_health.model.maxValue = model.character == null? (int?)null : model.character.characterDM.MaxHp;
			_health.UpdateModel(c => { healthDone = true; });
		}
		else
			healthDone = true;

		var speedDone = false;
		if(_speed != null)
		{
			_speed.SetValueTextColor(Color.white);
			_speed.model.value = speed;
			_speed.model.versusValue = versusSpeed;
			_speed.model.maxValue = model.character == null? (int?)null : model.character.characterDM.MaxSpeed;
			_speed.UpdateModel(c => { speedDone = true; });
		}
		else
			speedDone = true;
		
		var powerDone = false;
		if(_power != null)
		{
			_power.SetValueTextColor(Color.white);
			_power.model.value = power;
			_power.model.versusValue = versusPower;
			_power.model.maxValue = model.character == null? (int?)null : model.character.characterDM.MaxPower;
			_power.UpdateModel(c => { powerDone = true; });
		}
		else
			powerDone = true;

		// Any boost of a stat's type turns that stat green, and further boosts of the same type
		// set it again. Level has no boost type.
		if(model.boosts != null)
		{
			foreach(var boost in model.boosts)
			{
				if(boost.BoostType == ItemBoostType.Health && _health != null)
				{
					_health.SetValueTextColor(Color.green);
				}
				else if(boost.BoostType == ItemBoostType.Power && _power !=null)
				{
					_power.SetValueTextColor(Color.green);
				}
				else if(boost.BoostType == ItemBoostType.Speed && _speed != null)
				{
					_speed.SetValueTextColor(Color.green);
				}
			}
		}

		while(!levelMinMaxDone || !levelDone || !healthDone || !speedDone || !powerDone)
			yield return null;		
		
		if(callback != null)
			callback(this);
	}

	/// <summary>
	/// Broadcasts SetGrayscale only to referenced children that lie outside this object's transform
	/// hierarchy; children under this transform are skipped. DontRequireReceiver lets objects
	/// without such a method ignore the message.
	/// </summary>
	public void SetGrayscale(bool grayscaleEnabled)
	{
		var transform = this.transform;
		
		foreach(var child in _weakChildren) {
			if(child == null)
				continue;
			
			if(!child.transform.IsChildOf(transform)) {
				child.gameObject.BroadcastMessage("SetGrayscale", grayscaleEnabled, SendMessageOptions.DontRequireReceiver);
			}
			
		}
	}

	/// <summary>
	/// Invokes the model's onClick if one was given; otherwise the click does nothing.
	/// </summary>
	public void OnClick()
	{
		if(model.onClick != null)
			model.onClick();
	}

	/// <summary>
	/// Copies level, hp, speed and power from the character. When boosts are given, it adds each
	/// boost's Perc of the unboosted stat, so boosts never compound. Example: hp 200 with Health
	/// boosts of 0.1 and 0.05 gives 20 + 10 = 30, so health is 230. A null character yields all
	/// zeros.
	/// </summary>
	public static void GetCharacterStats(UserCharacter character, out int level, out int health, out int speed, out int power, IEnumerable<GameBoostModel> boosts = null)
	{
		if(character != null)
		{
			// Level is never changed by boosts.
			level = character.level;
			health = character.hp;
			speed = character.speed;
			power = character.power;
			
			if(boosts != null)
			{
				float hBonus = 0;
				float sBonus = 0;
				float pBonus = 0;

				foreach(var boost in boosts)
				{
					if(boost.BoostType == ItemBoostType.Health)
					{
						hBonus += boost.Perc * health;
					}
					else if(boost.BoostType == ItemBoostType.Power)
					{
						pBonus += boost.Perc * power;
					}
					else if(boost.BoostType == ItemBoostType.Speed)
					{
						sBonus += boost.Perc * speed;
					}
				}
				
				// Flooring happens once on the summed bonus: hp 107 with a 0.15 boost gives 16.05,
				// which floors to 16, so health is 123; two 0.5-point fractions add up to a whole
				// point.
				health = (int)(health + Mathf.FloorToInt(hBonus));
				power = (int)(power + Mathf.FloorToInt(pBonus));
				speed = (int)(speed + Mathf.FloorToInt(sBonus));
			}
		}
		else
		{
			level = 0;
			health = 0;
			speed = 0;
			power = 0;
		}
	}
	#endregion
}
