using System.Collections.Generic;
using GameDataModel;
using GameDataModel.Models;
using LitJson;

/// <summary>
/// Holds one owned character. ParseUserCharacter fills the stats from a full JSON record and binds
/// the data model through SetCharacterDM, while UpdateUserCharacter applies partial updates.
/// IsEvolvable checks each material in the model's EvolutionRecipe against the UserProfile's item
/// counts. GetEvolveRequiredItems builds a cached list once and afterwards only refreshes the held
/// counts. SetCharacterDM must run before HasTheMaxLevel and the evolution members, since they
/// dereference the model or the list it creates.
/// </summary>
public class UserCharacter
{
	private GameCharacterModel _chararacterDM;
	public GameDataModel.Models.GameCharacterModel characterDM
	{
		get { return _chararacterDM; }
		set { _chararacterDM = value; }
	}
	
	/// <summary>
	/// Created or emptied by SetCharacterDM and filled lazily by GetEvolveRequiredItems; it stays
	/// null until SetCharacterDM runs.
	/// </summary>
	private List<UserCharacterRecipeItem>	_requiredItemsForEvolve;
	public string					 	id;
	public int						 	hp;
	public int						 	power;
	public int						 	level;
	public int						 	speed;
	public long						 	updateAt;
	public long						 	createAt;
	public int 							currentValue;
	public GameDataModel.EnumTypes.CharacterRarity 			rarity;
	public bool						 	isNewCharacter;
		
	public UserCharacter()
	{
	}
	
	/// <summary>
	/// Rebinds the model by id and empties the cache, so a changed model rebuilds its list on the
	/// next GetEvolveRequiredItems call.
	/// </summary>
	public void SetCharacterDM(string id)
	{
		_chararacterDM = GameDataModelController.Character[id];
		
		if (_requiredItemsForEvolve == null)
			_requiredItemsForEvolve = new List<UserCharacterRecipeItem>();
		else
			_requiredItemsForEvolve.Clear();
	}
	
	/// <summary>
	/// True only when level equals MaxLevel exactly, so a level above the cap returns false.
	/// </summary>
	public bool HasTheMaxLevel()
	{
		return (level == _chararacterDM.MaxLevel);
	}
	
	/// <summary>
	/// Each stat changes only when its key passes ContainsAndNotNull. The model, rarity and evolve
	/// cache are left untouched.
	/// </summary>
	public void UpdateUserCharacter(JsonData data)
	{
		if(data.ContainsAndNotNull("hp"))
		{
			hp = (int) data["hp"];
		}
		
		if(data.ContainsAndNotNull("pow"))
		{
			power = (int) data["pow"];
		}
		
		if(data.ContainsAndNotNull("sp"))
		{
			speed = (int) data["sp"];
		}
	
		if(data.ContainsAndNotNull("uat"))
		{
            updateAt = (long) data["uat"];				
		}
		
		if(data.ContainsAndNotNull("cat"))
		{
            createAt = (long) data["cat"];				
		}
		
		if(data.ContainsAndNotNull("lvl"))
		{
            level = (int) data["lvl"];				
		}
		
		if(data.ContainsAndNotNull("new"))
		{
            isNewCharacter = (bool) data["new"];				
		}
	}
	
	/// <summary>
	/// A shallow copy that shares the same model instance. hp, createAt and the cache are not
	/// carried over, so the clone has hp 0, createAt 0 and a null cache until SetCharacterDM runs
	/// on it.
	/// </summary>
	public UserCharacter Clone ()
	{
		return new UserCharacter(){
			id = this.id,
			power = this.power,
			level = this.level,
			speed = this.speed,
			updateAt = this.updateAt,
			currentValue = this.currentValue,
			rarity = this.rarity,
			isNewCharacter = this.isNewCharacter,
			_chararacterDM = _chararacterDM
		};
	}
	
	/// <summary>
	/// SetCharacterDM must come before rarity, because rarity is taken from the newly bound model
	/// rather than from the JSON.
	/// </summary>
	public void ParseUserCharacter (JsonData item)
	{
		this.id = (string) item["_id"];
		this.hp = (int)item["hp"];
		this.power = (int) item["pow"];
		this.level = (int) item["lvl"];
		this.createAt = (long) item["cat"];
		this.updateAt = (long) item["uat"];
		this.speed = (int) item["sp"];
		SetCharacterDM((string) item["charId"]);
		this.rarity = this.characterDM.UnitRarity;
		this.isNewCharacter = (bool) item["new"];
	}
	
	/// <summary>
	/// Recomputes the stats from the model for the current level; with no model, or a level of 0 or
	/// less, the stored values stay.
	/// </summary>
	public void UpdateStats()
	{
		if(characterDM != null && level > 0)
		{
			hp = characterDM.AdjustedHP(level);
			power = characterDM.AdjustedPower(level);
			speed = characterDM.AdjustSpeed(level);
		}
	}

	public bool HasEvolutionRecipe
	{
		get { return characterDM.EvolutionRecipe != null; }
	}
	
	/// <summary>
	/// With checkMaxLevel set, a character below MaxLevel fails at once. Otherwise the eighteen
	/// slots are checked in a fixed order (warrior, wizard, rogue, guardian, ranger, totem, each A
	/// to C), and the first shortfall returns false. A null profile fails on the first check.
	/// Example: if WarriorA needs 3 and the profile holds 2, the rest are never checked.
	/// </summary>
	public bool IsEvolvable (UserProfile profile, bool checkMaxLevel = false)
	{
		if (checkMaxLevel && level < characterDM.MaxLevel) 
			return false;
		
		var recipe = characterDM.EvolutionRecipe;
		if (recipe == null)
			return false;

		//warrior
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWarriorA, recipe.WarriorA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWarriorB, recipe.WarriorB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWarriorC, recipe.WarriorC))
			return false;

		//wizard	
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWizardA, recipe.WizardA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWizardB, recipe.WizardB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialWizardC, recipe.WizardC))
			return false;
		
		//rogue
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRogueA, recipe.RogueA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRogueB, recipe.RogueB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRogueC, recipe.RogueC))
			return false;

		//guardian
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialGuardianA, recipe.GuardianA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialGuardianB, recipe.GuardianB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialGuardianC, recipe.GuardianC))
			return false;
		
		//ranger
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRangerA, recipe.RangerA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRangerB, recipe.RangerB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialRangerC, recipe.RangerC))
			return false;
		
		//totem
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialTotemA, recipe.TotemA))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialTotemB, recipe.TotemB))
			return false;
		
		if(!CheckEnoughEvolutionMaterials(profile, GameDataModelController.Constant.EvolutionMaterialTotemC, recipe.TotemC))
			return false;
		
		return true;
	}
	
	/// <summary>
	/// Always returns the same list instance. When the list is empty it adds one entry per slot
	/// above zero, in IsEvolvable's order; later calls keep those entries and only reread
	/// CurrentCount from the given profile. A recipe with every slot at zero leaves the list empty,
	/// so that empty list is rebuilt on each call.
	/// </summary>
	public List<UserCharacterRecipeItem> GetEvolveRequiredItems (UserProfile profile)
	{
		var recipe = characterDM.EvolutionRecipe;
		if (recipe == null)
			return _requiredItemsForEvolve;
		
		if (_requiredItemsForEvolve.Count == 0) {
			if (recipe.WarriorA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWarriorA, recipe.WarriorA));
			
			if (recipe.WarriorB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWarriorB, recipe.WarriorB));
			
			if (recipe.WarriorC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWarriorC, recipe.WarriorC));
			
			if (recipe.WizardA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWizardA, recipe.WizardA));
			
			if (recipe.WizardB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWizardB, recipe.WizardB));
			
			if (recipe.WizardC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialWizardC, recipe.WizardC));
			
			if (recipe.RogueA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRogueA, recipe.RogueA));
			
			if (recipe.RogueB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRogueB, recipe.RogueB));
			
			if (recipe.RogueC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRogueC, recipe.RogueC));
			
			if (recipe.GuardianA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialGuardianA, recipe.GuardianA));
			
			if (recipe.GuardianB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialGuardianB, recipe.GuardianB));
			
			if (recipe.GuardianC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialGuardianC, recipe.GuardianC));
			
			if (recipe.RangerA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRangerA, recipe.RangerA));
	
			if (recipe.RangerB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRangerB, recipe.RangerB));
	
			if (recipe.RangerC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialRangerC, recipe.RangerC));
			
			if (recipe.TotemA > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialTotemA, recipe.TotemA));

			if (recipe.TotemB > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialTotemB, recipe.TotemB));

			if (recipe.TotemC > 0)
				_requiredItemsForEvolve.Add(GetEvolutionUserItem(profile, GameDataModelController.Constant.EvolutionMaterialTotemC, recipe.TotemC));
		}
		else
		{
			// Item and TotalRequired stay from the first build; only the held quantity is
			// refreshed.
			for (int i = 0; i < _requiredItemsForEvolve.Count; i++)
			{
				var recipeItem = _requiredItemsForEvolve[i];
				
				recipeItem.CurrentCount = profile.GetItemQuantity(recipeItem.Item.Id);
			}
		}
		
		return _requiredItemsForEvolve;
	}
	
	/// <summary>
	/// When the item model is missing, this logs a warning and returns null, which the caller adds
	/// to the list as is.
	/// </summary>
	private UserCharacterRecipeItem GetEvolutionUserItem(UserProfile profile, int itemId, int requiredCount)
	{
		var item = GameDataModelController.Item.GetModel(itemId);
		if (item == null) { 
			Log.WarningNoTrace(">>>UserCharacter.GetEvolutionUserItem:: Item Model is Null for ID={0}", itemId);
			return null;
		}
		
		var recipeItem = new UserCharacterRecipeItem()
		{
			Item = item,
			CurrentCount = profile.GetItemQuantity(item.Id),
			TotalRequired = requiredCount,
		};
		
		return recipeItem;
	}
	
	/// <summary>
	/// A null profile fails before requiredCount is looked at, so even a zero requirement returns
	/// false in that case. A requirement of 0 or less passes. Otherwise a missing model counts as a
	/// quantity of 0. Example: a requirement of 5 passes with 5 held and fails with 4.
	/// </summary>
	private static bool CheckEnoughEvolutionMaterials(UserProfile profile, int itemId, int requiredCount)
	{
		if (profile == null) {
			Log.WarningNoTrace("Pasing null profile");
			return false;
		}
		
		if(requiredCount > 0)
		{				
			var item = GameDataModelController.Item.GetModel(itemId);
			
			var qty = item != null ? profile.GetItemQuantity(item.Id) : 0;
			
			return qty >= requiredCount;
		}
		
		return true;
	}
}
