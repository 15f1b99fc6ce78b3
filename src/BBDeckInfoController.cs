
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * Displays panels for the health, speed and power of a deck, optionally
 * compared against another deck.
 */
public class BBDeckInfoController : AbstractViewController<BBDeckInfoController.DataModel>
{
	[SerializeField]
	private BBInfoController _health = null;
	[SerializeField]
	private BBInfoController _speed = null;
	[SerializeField]
	private BBInfoController _power = null;

	public class DataModel : ViewModel
	{
		public ICollection<UserCharacter> deck;
		public ICollection<GameDataModel.Models.GameBoostModel> deckBoosts;
		public ICollection<UserCharacter> versusDeck;
		public ICollection<GameDataModel.Models.GameBoostModel> versusDeckBoosts;
	}

	/**
	 * Convenience method for creating a data model for this view.
	 * 
	 * @param deck The main deck to display
	 * @param versusDeck The other deck to compare, or null if deck is to be rendered
	 * 			standalone.
	 */
	public static DataModel CreateDataModel(ICollection<UserCharacter> deck = null,
	                                        ICollection<GameDataModel.Models.GameBoostModel> deckBoosts = null,
	                                        ICollection<UserCharacter> versusDeck = null,
	                                        ICollection<GameDataModel.Models.GameBoostModel> versusDeckBoosts = null)
	{
		return new DataModel()
		{
			deck = deck,
			deckBoosts = deckBoosts,
			versusDeck = versusDeck,
			versusDeckBoosts = versusDeckBoosts
		};
	}

	/**
	 * Returns the data model.
	 */
	public new DataModel model
	{
		get { return base.model; }
	}

	/**
	 * Initializes the info panels and then renders the view from the data model.
	 */
	protected override IEnumerator InitializePrimitive()
	{
		yield return StartCoroutine(base.InitializePrimitive());

		// Each panel signals completion through its own flag; a missing panel counts as already
		// done, so the wait below cannot hang on it.
		bool healthInit = false;
		if (_health != null)
		{
			_health.Initialize(BBInfoController.CreateDataModel(),
			                   () => { AddView(_health); healthInit = true; });
		}
		else healthInit = true;

		bool speedInit = false;
		if (_speed != null)
		{
			_speed.Initialize(BBInfoController.CreateDataModel(),
			                  () => { AddView(_speed); speedInit = true; });
		}
		else speedInit = true;

		bool powerInit = false;
		if (_power != null)
		{
			_power.Initialize(BBInfoController.CreateDataModel(),
			                  () => { AddView(_power); powerInit = true; });
		}
		else powerInit = true;

		while (!healthInit || !speedInit || !powerInit) yield return null;

		// The first render waits until all three panels have been added as views, because
		// UpdateModel writes into their models.
		bool done = false;
		UpdateModel((c) => { done = true; });
		while (!done) yield return null;
	}

	/**
	 * Updates the rendering of this view to reflect the new data model
	 */
	public new void UpdateModel(System.Action<BBDeckInfoController> callback = null)
	{
		StartCoroutine(UpdateModelCoroutine(callback));
	}

	/**
	 * Does the actual work for updating the data model from a coroutine
	 */
	private IEnumerator UpdateModelCoroutine(System.Action<BBDeckInfoController> callback = null)
	{
		// With no deck nothing is rendered, but the callback still fires.
		if (model.deck != null)
		{
			// Gather the deck stats
			int health;
			int speed;
			int power;
			GetDeckStats(model.deck, model.deckBoosts, out health, out speed, out power);

			// Gather the versus deck stats
			int? versusHealth = null;
			int? versusSpeed = null;
			int? versusPower = null;
			// The versus stats stay null when there is no versus deck, which makes each panel hide
			// its delta.
			if (model.versusDeck != null)
			{
				int h;
				int s;
				int p;
				GetDeckStats(model.versusDeck, model.versusDeckBoosts, out h, out s, out p);
				versusHealth = h;
				versusSpeed = s;
				versusPower = p;
			}

			bool healthDone = false;
			bool speedDone = false;
			bool powerDone = false;

			// Update Health
			if (_health != null)
			{
				_health.model.value = health;
				_health.model.versusValue = versusHealth;
				_health.UpdateModel((c) => { healthDone = true; });
			}
			else healthDone = true;

			// Update Speed
			if (_speed != null)
			{
				_speed.model.value = speed;
				_speed.model.versusValue = versusSpeed;
				_speed.UpdateModel((c) => { speedDone = true; });
			}
			else speedDone = true;

			if (_power != null)
			{
				_power.model.value = power;
				_power.model.versusValue = versusPower;
				_power.UpdateModel((c) => { powerDone = true; });
			}
			else powerDone = true;

			while (!healthDone || !speedDone || !powerDone) { yield return null; }
		}

		if (callback != null) callback(this);
	}

	/// <summary>
	/// Sums each character's health, speed and power with the given boosts applied. For example,
	/// two characters with health 120 and 80 give health 200. An empty deck gives all zeros. The
	/// first stat from GetCharacterStats is discarded.
	/// </summary>
	public static void GetDeckStats(IEnumerable<UserCharacter> deck, IEnumerable<GameDataModel.Models.GameBoostModel> boosts, out int health, out int speed, out int power)
	{
		health = 0;
		speed = 0;
		power = 0;
		foreach (UserCharacter character in deck)
		{
			int a;
			int h;
			int s;
			int p;
			BBCharacterInfoController.GetCharacterStats(character, out a, out h, out s, out p, boosts);
			health += h;
			speed += s;
			power += p;
		}
	}
}
