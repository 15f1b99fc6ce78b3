/*
 * Shows a dialog that lists the base gacha offers, previews random characters from the selected
 * offer's pool and runs purchases. CreateDataModel builds the offer list, and InitializePrimitive
 * wires the portrait and the list panel. Selecting an offer goes to OnGachaSelected, which
 * refreshes the texts and cost buttons and restarts the CycleInfoPanel coroutine;
 * _cyclingInfoPanel is the shared flag that ends that loop and silences late show callbacks. A
 * purchase runs from MinimumPurchaseGachaAsync into PurchaseGachaAsync, which first checks reserve
 * capacity, then builds a BBPurchaseModel. That model goes either to a confirm dialog or, in
 * tutorial mode, to _gachaFinishCallback; _buttonGroup.StartHandler gates entry and StopHandler
 * releases it on the completion and cancel paths.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common;
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using LinqTools;
using LitJson;
using Tutorial;
using Analytics;
public class BBGachaPrisonScene : DialogController {
    /// <summary>
    /// Written into purchaseModel.StoreID by TutorialGachaFinishCallback for tutorial purchases.
    /// </summary>
    private int _tutorialGachaID = 1;
    /// <summary>
    /// One entry per purchase whose reveal animation has closed: gacha id, new character instance
    /// id, character definition id and rarity. Cleared on each initialization.
    /// </summary>
    protected List<SimpleQuadruple<int,string,int,int>> purchased = new List<SimpleQuadruple<int, string, int, int>>() ;

    /// <summary>
    /// Scene data: the player profile and the offer items shown in the list panel. The dialog type
    /// and splitter style are fixed.
    /// </summary>
    public class DataModel : DialogController.DataModel {
        public UserProfile profile;
        public IList<BBGachaListItem.DataModel> gachaList;

        override public DialogType type {
            get {
                return DialogType.BBGachaPrisonScene;
            }
        }

        override public DialogSplitterType splitter {
            get {
                return DialogSplitterType.Solid;
            }
        }
    }

    /// <summary>
    /// Sorts the offers by intId ascending, then keeps only BASE_GACHA ones, so the list order
    /// follows ids. For example, offers 3 (base), 1 (other) and 2 (base) give items for 2 then 3.
    /// Capacity is reserved for all offers, even those filtered out.
    /// </summary>
    public static DataModel CreateDataModel(
        UserProfile profile, List<GameGachaOfferModel> gachaOfferModels)
    {
        List<BBGachaListItem.DataModel> gachaModels = new List<BBGachaListItem.DataModel>(gachaOfferModels.Count);

        foreach(GameGachaOfferModel gachaOffer in gachaOfferModels.OrderBy(r=>r.intId)
            .Where(r=>r.Type == (int) BBGachaListItem.GachaOfferType.BASE_GACHA))
        {
            BBGachaListItem.DataModel gachaModel = BBGachaListItem.CreateDataModel(gachaOffer);
            gachaModels.Add(gachaModel);
        }

        return new DataModel
        {
            profile = profile,
            gachaList = gachaModels,
        };

    }

    /// <summary>
    /// Typed view of the base model; the as cast yields null if the base holds a different model
    /// type.
    /// </summary>
    public DataModel model {
        get {
            return base.model as DataModel;
        }
    }

    /// <summary>
    /// UpdateCostButtons writes index 0 and hides index 1, so the array needs at least two entries.
    /// </summary>
    [SerializeField]
    private BBCostButton[] _costButtons;
    [SerializeField]
    private BBGachaListPanel _gachaListPanel;
    [SerializeField]
    private tk2dTextMesh _textTitle;
    [SerializeField]
    private tk2dTextMesh _textDescription;
    [SerializeField]
    private BBCharacterPortraitController _characterPortrait;
    [SerializeField]
    private BBCharacterInfoController _infos;
    [SerializeField]
    private tk2dSprite _splitter;
    /// <summary>
    /// Overwritten in InitializePrimitive by a newly added component, so any serialized value is
    /// replaced.
    /// </summary>
    public BBButtonGroupHandler _buttonGroup;

    /// <summary>
    /// Instance id of the character from the latest success response; the tutorial callback later
    /// swaps this id into the team.
    /// </summary>
    private string _characterId;
    /// <summary>
    /// Null in normal mode, so purchases show a confirm dialog. When set, the built purchase model
    /// is passed here instead.
    /// </summary>
    private System.Action<BBPurchaseModel> _gachaFinishCallback;

    /// <summary>
    /// Base initialization runs first. The portrait and list panel are then initialized with
    /// callbacks, and the list panel callback selects the first offer once the panel is ready.
    /// </summary>
    protected override IEnumerator InitializePrimitive() {
        yield return StartCoroutine(base.InitializePrimitive());

        // This button group is the guard that purchase methods and Close check with StartHandler
        // before acting.
        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler;

        // Starts the purchase record empty for each initialization of the dialog.
        purchased.Clear();

        // The portrait's ready callback only adds the view and fades the splitter out if cycling
        // is already running; otherwise it does nothing.
        _characterPortrait.Initialize(BBCharacterPortraitController.CreateDataModel(model.profile),
            () =>
            {
                if (_cyclingInfoPanel)
                {
                    AddView(_characterPortrait);
                    _splitter.GetComponent<BBFade>().FadeOut();
                }
            });

        // The selection handler forwards every list selection, with its callback, to
        // OnGachaSelected.
        _gachaListPanel.Initialize(
            BBGachaListPanel.CreateDataModel(
                model.gachaList, 
                (g,cb)=>
                {
                    OnGachaSelected(g,cb);
                }),
            c => {
                // Once the panel is ready it is added as a view, shown, and the first offer is
                // selected.
                AddView(c);
                c.Show();
                _gachaListPanel.SelectFirstGacha();
            });
        
        yield return null;
    }

    protected override IEnumerator ShowPrimitive(bool animate) {
        yield return StartCoroutine(base.ShowPrimitive(animate)); // MUST BE CALLED!

        // The tutorial is told the player entered the gacha only after the base show has finished.
        TutorialMainController.RaiseUserAction(UserActionEventType.UAET_EnterGacha);
        
    }
    
    /// <summary>
    /// Shared between OnGachaSelected, CycleInfoPanel and the portrait and info callbacks. Clearing
    /// it ends the loop at its next check and makes pending show callbacks do nothing.
    /// </summary>
    private bool _cyclingInfoPanel;
    /// <summary>
    /// Stops cycling, updates title and description, refreshes the cost buttons for the new
    /// selection, restarts the preview coroutine, then runs the optional callback.
    /// </summary>
    private void OnGachaSelected(BBGachaListItem.DataModel gacha, System.Action callback=null)
    {
        _cyclingInfoPanel = false;
        System.Action animate = () => {
            _textTitle.text = _gachaListPanel.selectedGacha.title;
            _textDescription.text = _gachaListPanel.selectedGacha.description;
        };
        // When the portrait is visible, the splitter fades in first and the texts change in its
        // callback, so they swap behind the fade; otherwise they change at once.
        if(_characterPortrait.state == ViewState.Shown)
        {
            _splitter.GetComponent<BBFade>().FadeIn(animate);
        }
        else
        {
            animate();
        }

        UpdateCostButtons(_gachaListPanel.selectedGacha);

        // Stopping by name works because the coroutine is always started with the same string. The
        // flag was cleared at the top and nothing in between sets it, so the restart below runs on
        // every selection.
        StopCoroutine("CycleInfoPanel");
        if (!_cyclingInfoPanel)
        {
            _cyclingInfoPanel = true;
            StartCoroutine("CycleInfoPanel");
        }

        if (callback != null)
        {
            callback();
        }
    }
    
    /// <summary>
    /// Each pass draws one random character from the selected offer's pool and shows it at max
    /// level in the portrait and info panel. It then waits 7 s, fades the splitter in and waits 0.8
    /// s, so each character stays up for about 7.8 s. The same UserCharacter object is reused on
    /// every pass.
    /// </summary>
    private IEnumerator CycleInfoPanel()
    {
        UserCharacter character = new UserCharacter();
        // If the portrait is already visible, the 0.5 s pause gives the splitter fade started in
        // OnGachaSelected time to run before the first swap.
        if (_characterPortrait.state == ViewState.Shown)
        {
            yield return new WaitForSeconds(0.5f);
        }

        while (_cyclingInfoPanel)
        {
            //Create the character
            List<string> randomCharacterIds = getGachaPartyFromPool(((GameBaseGachaModel)_gachaListPanel.selectedGacha.gachaOfferContents).GachaPoolId, 1);
            character.SetCharacterDM(randomCharacterIds[0]);
            // Max level, so the previewed stats are those of a fully levelled character.
            character.level = character.characterDM.MaxLevel;
            character.UpdateStats();

            //Show the card right away without skill descriptions
            _characterPortrait.Show();
            _characterPortrait.model.character = character;
            // Completion may arrive after a new selection; the flag check keeps a stale preview
            // from being re-shown.
            _characterPortrait.UpdateModel(c=>{
                if(_cyclingInfoPanel){
                    _characterPortrait.Show();
                    _splitter.GetComponent<BBFade>().FadeOut();
                }
            });

            // The info panel is rebuilt on each pass for the new character, and is shown only if
            // cycling is still on when it is ready.
            _infos.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, character, null, null, null), () =>
            {
                if (_cyclingInfoPanel)
                {
                    _infos.Show();
                }
            });

            // Wait
            yield return new WaitForSeconds(7.0f);

            // The splitter fades in before the next character is drawn, so the swap happens behind
            // it.
            _splitter.GetComponent<BBFade>().FadeIn();
            yield return new WaitForSeconds(0.8f);
            
            // Swap
        }
    }

    /// <summary>
    /// Runs the single purchase with no completion callback.
    /// </summary>
    private void MinimumPurchaseGacha() {
        MinimumPurchaseGachaAsync();
    }

    /// <summary>
    /// Acts only when StartHandler returns true. Gem offers pay in gems; other offers pay with keys
    /// when the player holds at least one, otherwise with gold. This is the same rule
    /// UpdateCostButtons uses for the displayed price.
    /// </summary>
    private void MinimumPurchaseGachaAsync(System.Action callback = null)
    {
        if (_buttonGroup.StartHandler())
        {
            if (((GameBaseGachaModel)_gachaListPanel.selectedGacha.gachaOfferContents).CurrencyType == GameGachaCurrencyType.Gem)
            {
                PurchaseGachaAsync(_gachaListPanel.selectedGacha, CurrencyType.GEMS, callback);
            }
            else
            {
                PurchaseGachaAsync(_gachaListPanel.selectedGacha, GetUserGachaKeyCount() > 0 ? CurrencyType.ITEM : CurrencyType.GOLD, callback);
            }
        }
    }

    private void BulkPurchaseGacha() {
        BulkPurchaseGachaAsync();
    }

    private void BulkPurchaseGachaAsync(System.Action callback = null)
    {
    }

    /// <summary>
    /// Runs the purchase with no completion callback and does not call StartHandler itself.
    /// </summary>
    public void PurchaseGacha(BBGachaListItem.DataModel gachaModel, CurrencyType currency) {
        PurchaseGachaAsync(gachaModel, currency);
    }

    /// <summary>
    /// Blocks the purchase when the reserve is over capacity. Otherwise it picks the message and
    /// cost for the currency, builds success and cancel handlers, and wraps them in a
    /// BBPurchaseModel for the confirm dialog or the tutorial callback.
    /// </summary>
    public void PurchaseGachaAsync(BBGachaListItem.DataModel gachaModel, CurrencyType currency, System.Action callback = null)
    {
        int characterCount = Singleton<UserProfileManager>.instance.UserProfile.characterInventory.Count;
        GameUserLevelModel userLevel = GameDataModelController.UserLevel[Singleton<UserProfileManager>.instance.UserProfile.stats.level];
        // The check uses MaxReserveAvailable, but the count to remove uses MaxReserve. For
        // example, with 55 characters, MaxReserve 50 and MaxReserveAvailable 52, the purchase is
        // blocked and the message asks to remove 5.
        if (characterCount > userLevel.MaxReserveAvailable)
        {
            int amountToRemove = characterCount - userLevel.MaxReserve;
            string message = Singleton<LocalizationManager>.instance.Get("ui_error_deckSize", characterCount.ToString(), userLevel.MaxReserve.ToString(), amountToRemove.ToString());
            // OK opens the deck dialog. Closing the popup releases the button group and runs the
            // callback, and the return below skips building any purchase.
            HeavySingleton<BBFrontend>.instance.PushPopupDialog(
                BBPopupDialogController.CreateOkDataModel(
                    title: Singleton<LocalizationManager>.instance.Get("ui_error_deckSize_title"),
                    message: message,
                    okAction: () =>
                    {
                        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
                            BBDeckDialogController.CreateDataModel(Singleton<UserProfileManager>.instance.UserProfile),
                            null
                        );
                    },
                    okLabel: "ui_button_ok"
                ),
                _ =>
                {
                    _buttonGroup.StopHandler();
                    if (callback != null)
                    {
                        callback();
                    }
                }
                );
            return;
        }

        // Gems and gold both charge LeftCost; keys charge BuyWithItemLeftCost. Any other currency
        // leaves an empty message and a cost of 0.
        string msg = string.Empty;
        int cost = 0;
        if(currency == CurrencyType.GEMS)
        {
            msg = Singleton<LocalizationManager>.instance.Get( "ui_confirm_hc", ((GameBaseGachaModel)gachaModel.gachaOfferContents).LeftCost );
            cost = ((GameBaseGachaModel)gachaModel.gachaOfferContents).LeftCost;
        }
        else if(currency == CurrencyType.GOLD)
        {
            msg = Singleton<LocalizationManager>.instance.Get( "ui_confirm_sc", ((GameBaseGachaModel)gachaModel.gachaOfferContents).LeftCost );
            cost = ((GameBaseGachaModel)gachaModel.gachaOfferContents).LeftCost;
        }
        else if(currency == CurrencyType.ITEM)
        {
            msg = Singleton<LocalizationManager>.instance.Get( "ui_confirm_item", ((GameBaseGachaModel)gachaModel.gachaOfferContents).BuyWithItemLeftCost );
            cost = ((GameBaseGachaModel)gachaModel.gachaOfferContents).BuyWithItemLeftCost;
        }

        // Runs the caller's callback, releases the button group, and records the PURCHASE log as
        // not completed. It is also used when a success response lacks "updated".
        System.Action CancelPurchase = () =>
        {
            if (callback != null)
            {
                callback();
            }
            _buttonGroup.StopHandler();
            
            //purchase cancle analytics
            AnalyticsController.AddLog("PURCHASE", "completed", false);
            AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());

        };

        BBPurchaseModel purchaseModel = null;
        // Gem purchases refresh the HUD when the animation hides and again when the character
        // dialog shows.
        if (currency == CurrencyType.GEMS)
        {
            System.Action<JsonData> SuccessResponse = (json) =>
            {
                if (!json.ContainsAndNotNull("updated"))
                {
                    Log.Error("BBGachaPrisonScene + PurchaseGachaAsync + json[updated] is null or empty");
                    _buttonGroup.StopHandler();
                    CancelPurchase();
                    return;
                }
                
                var socket = json["updated"];
                // The first entry of the returned character_inventory is taken as the new
                // character. The later characterInventory lookups need the local profile to
                // already hold that id.
                _characterId = (string)socket["character_inventory"][0]["_id"];

                AnalyticsController.AddLog("PURCHASE", "completed", true);
                AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
                
                // The GACHA log opened here is closed in the character dialog's hideAction,
                // together with whether it was dismissed.
                BBAnalyticsGachaLogStart(int.Parse(gachaModel.data.Id),_characterId,(int)model.profile.characterInventory[_characterId].rarity);

                BBGachaPrisonAnimationDialogController.DataModel animationModel =
                    BBGachaPrisonAnimationDialogController.CreateDataModel(model.profile,
                                                                           model.profile.characterInventory[_characterId]);
                // Reveal sequence: the animation dialog is followed, when it hides, by the
                // character info dialog. The info dialog's hide ends the flow with the callback
                // and button release.
                animationModel.hideAction = () =>
                {
                    HeavySingleton<BBFrontend>.instance.hud.UpdateView();
                    
                    BBCharacterInfoDialog.DataModel characterModel =
                    BBCharacterInfoDialog.CreateDataModel(model.profile,
                                                          animationModel.character);
                    characterModel.showAction = () =>
                    {
                        TutorialMainController.RaiseUserAction(UserActionEventType.UAET_ReleasedCard);
                        HeavySingleton<BBFrontend>.instance.hud.UpdateView();
                    };
                    characterModel.hideAction = () =>
                    {
                        BBAnalyticsGachaLogStop(characterModel.dismissed);
                        if(callback != null)
                            callback();
                        _buttonGroup.StopHandler();
                    };
                        
                    // The purchase is recorded when the animation closes, not when the response
                    // arrives.
                    purchased.Add(new SimpleQuadruple<int,string,int,int>(int.Parse(gachaModel.data.Id),_characterId,
                        int.Parse(model.profile.characterInventory[_characterId].characterDM.Id),
                        (int)model.profile.characterInventory[_characterId].rarity));

                    HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
                        model: characterModel,
                        callback: null
                        );
                };
                HeavySingleton<BBFrontend>.instance.PushFrontendDialog(animationModel, null); 
            }; 
            purchaseModel = new BBPurchaseModel(
                cost: cost,
                successResponse: SuccessResponse,
                cancelResponse: CancelPurchase,
                currencyType: CurrencyType.GEMS,
                purchaseType: BBPurchaseModel.PurchaseType.GACHA,
                gachaID: Convert.ToInt32(gachaModel.data.Id)
                );
        }
        else
        {
            // Same flow as the gem branch, except the HUD is refreshed once right away and the
            // list item and cost buttons are refreshed immediately.
            System.Action<JsonData> SuccessResponse = (json) =>
            {
                if (!json.ContainsAndNotNull("updated"))
                {
                    Log.Error("BBGachaPrisonScene + PurchaseGachaAsync + json[updated] is null or empty");
                    _buttonGroup.StopHandler();
                    CancelPurchase();
                    return;
                }
                
                var socket = json["updated"];
                _characterId = (string)socket["character_inventory"][0]["_id"];

                AnalyticsController.AddLog("PURCHASE", "completed", true);
                AnalyticsController.StopLog("PURCHASE", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
                
                BBAnalyticsGachaLogStart(int.Parse(gachaModel.data.Id),_characterId,(int)model.profile.characterInventory[_characterId].rarity);

                BBGachaPrisonAnimationDialogController.DataModel animationModel =
                    BBGachaPrisonAnimationDialogController.CreateDataModel(model.profile,
                                                                           model.profile.characterInventory[_characterId]);
                animationModel.hideAction = () =>
                {
                    BBCharacterInfoDialog.DataModel characterModel =
                    BBCharacterInfoDialog.CreateDataModel(model.profile,
                                                          animationModel.character);
                    characterModel.showAction = () =>
                    {
                        TutorialMainController.RaiseUserAction(UserActionEventType.UAET_ReleasedCard);
                    };
                    characterModel.hideAction = () =>
                    {
                        BBAnalyticsGachaLogStop(characterModel.dismissed);
                        if(callback != null)
                            callback();
                        _buttonGroup.StopHandler();
                    };
                        
                    purchased.Add(new SimpleQuadruple<int,string,int,int>(int.Parse(gachaModel.data.Id),_characterId,
                        int.Parse(model.profile.characterInventory[_characterId].characterDM.Id),
                        (int)model.profile.characterInventory[_characterId].rarity));

                    HeavySingleton<BBFrontend>.instance.PushFrontendDialog(
                        model: characterModel,
                        callback: null
                        );
                };
                HeavySingleton<BBFrontend>.instance.hud.UpdateView();
                HeavySingleton<BBFrontend>.instance.PushFrontendDialog(animationModel, null); 
                // The list item and cost buttons re-read their data, so the displayed currency
                // follows the current key count, for example falling back to gold once no keys
                // remain.
                _gachaListPanel.selectedListItem.UpdateModel();
                UpdateCostButtons(_gachaListPanel.selectedGacha);
            }; 

            // The currency is chosen here by re-reading the key count, not from the currency
            // argument that picked the message and cost.
            if (GetUserGachaKeyCount() > 0)
            {
                purchaseModel = new BBPurchaseModel(
                cost: cost,
                successResponse: SuccessResponse,
                cancelResponse: CancelPurchase,
                currencyType: CurrencyType.ITEM,
                purchaseType: BBPurchaseModel.PurchaseType.GACHA,
                gachaID: Convert.ToInt32(gachaModel.data.Id)
                );
            }
            else
            {
                purchaseModel = new BBPurchaseModel(
                cost: cost,
                successResponse: SuccessResponse,
                cancelResponse: CancelPurchase,
                currencyType: CurrencyType.GOLD,
                purchaseType: BBPurchaseModel.PurchaseType.GACHA,
                gachaID: Convert.ToInt32(gachaModel.data.Id)
                );
            }
        }

        // In normal mode the confirm dialog is shown; its boolean argument is false only for key
        // purchases. In tutorial mode the model goes to the callback with no confirmation.
        if(_gachaFinishCallback == null)
        {                   
            if(purchaseModel.CurrencyType == (CurrencyType.ITEM))
                HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(purchaseModel, msg, ()=>{}, false, "ui_continue", "ui_button_cancel"); 
            else
                HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(purchaseModel, msg, ()=>{}, true, "ui_continue", "ui_button_cancel"); 
        }
        else
        {
            _gachaFinishCallback(purchaseModel);
        }
    }

    public void SwitchToNormalGacha()
    {
        // Back to normal mode: purchases show the confirm dialog again.
        _gachaFinishCallback = null;    
    }

    public void SwitchToTutorialGacha()
    {
        // Tutorial mode: later purchases skip confirmation and go through
        // TutorialGachaFinishCallback.
        _gachaFinishCallback = TutorialGachaFinishCallback;

    }



    /// <summary>
    /// Tags the model with the tutorial store id and buys through BBPurchaseController. After
    /// BuyGacha completes, the team is rebuilt with _characterId in place of the tutorial swap
    /// character. StopHandler runs right after BuyGacha is called, not inside its completion
    /// callback.
    /// </summary>
    private void TutorialGachaFinishCallback(BBPurchaseModel purchaseModel)
    {
        purchaseModel.StoreID = _tutorialGachaID;
        Log.InfoNoTrace(">>>BBGachaPrisonScene.TutorialGachaFinishCallback:: Offer id=[{0}]", purchaseModel.StoreID);
        BBPurchaseController.BuyGacha(purchaseModel, () =>
            {
                List<string> updatedTeam = new List<string>();
                // The constant is parsed as a float, then converted to an int string, so "12.0"
                // compares as "12" against definition ids.
                string tutorialSwapID = Convert.ToInt32(float.Parse(GameDataModelController.Constant.TutorialSwapID)).ToString();

                // Every team slot is copied in enumeration order. Any slot whose character
                // definition matches the swap id is replaced by the new character's instance id.
                foreach (var currentSlot in Singleton<UserProfileManager>.instance.UserProfile.characterTeam)
                {
                    if(tutorialSwapID == currentSlot.Value.characterDM.Id){
                        updatedTeam.Add(_characterId);
                    }
                    else
                    {
                        updatedTeam.Add(currentSlot.Value.id);
                    }
                }

                // A failed team update is only logged; nothing is retried or rolled back.
                Singleton<SessionManager>.instance.UpdateTeam(updatedTeam, r =>
                    {
                        if(r.Error != null)
                        {
                            Log.Error(">>>BBGachaPrisonScene.TutorialGachaFinishCallback:: Could not update Team");
                        }
                        else
                        {
                            Log.InfoNoTrace(">>>BBGachaPrisonScene.TutorialGachaFinishCallback:: TUTORIAL Team updated");
                        }
                    });
            });
        _buttonGroup.StopHandler();
    }

    

    /// <summary>
    /// Returns null, after logging, when the pool id is unknown. Otherwise it returns partySize
    /// character ids drawn at distinct random positions in the pool.
    /// </summary>
    private static List<string> getGachaPartyFromPool(int poolID, int partySize)
    {
        if (!GachaPrisonController.ShowablePoolCards.ContainsKey(poolID))
        {
            Debug.LogError("BBGachaPrisonScene ERROR: the\t" + poolID + " doesn't exists");
            return null;
        }

        List<string> _selectedCharacters;

        List<GameGachaPoolModel> chars = GachaPrisonController.ShowablePoolCards[poolID];

        _selectedCharacters = new List<string>();

        System.Random rand = new System.Random();

        int partySizeVar = partySize;
        int rangeMin = 0;
        // Random.Next treats the upper bound as exclusive, so indices run from 0 to chars.Count -
        // 1.
        int rangeMax = chars.Count;

        //this set is guaranteed to be unique and will contian partySize elements (unless the pool contains less cards
        var set = Enumerable.Range(0, int.MaxValue).Select(i => rand.Next(rangeMin, rangeMax)).Distinct().Take(Math.Min(partySizeVar, rangeMax - rangeMin)).ToList();

        //get a random character from every pedestal configuration.
        for (int i = 0; i < partySize; i++)
        {
            string id = chars[set[i]].CharacterId.ToString();
            _selectedCharacters.Add(id);
        }

        return _selectedCharacters;
    }

    /// <summary>
    /// When false, key count reads as 0, so every non-gem offer is priced and paid in gold.
    /// </summary>
    private bool _enableKeyPurchases = true;
    
    /// <summary>
    /// Returns how many gacha key items the profile holds, or 0 if key purchases are off or the key
    /// item definition is not found.
    /// </summary>
    private int GetUserGachaKeyCount()
    {
        if (!_enableKeyPurchases)
        {
            return 0;
        }
        GameItemModel gachaKeyItemModel = GameDataModelController.Item.GetModel(GameDataModelController.Constant.GachaKey);
        return gachaKeyItemModel != null ? model.profile.GetItemQuantity(gachaKeyItemModel.Id) : 0;
    }

    /// <summary>
    /// Prices button 0 by the same rule as MinimumPurchaseGachaAsync: gems, else keys if any are
    /// held, else gold. Button 1 is always hidden.
    /// </summary>
    private void UpdateCostButtons(BBGachaListItem.DataModel selectedGacha)
    {
        if (((GameBaseGachaModel)selectedGacha.gachaOfferContents).CurrencyType == GameGachaCurrencyType.Gem)
        {
            _costButtons[0].currency = CurrencyType.GEMS;
            _costButtons[0].cost = ((GameBaseGachaModel)selectedGacha.gachaOfferContents).LeftCost;
        }
        else if(GetUserGachaKeyCount() > 0)
        {
            _costButtons[0].currency = CurrencyType.ITEM;
            _costButtons[0].cost = ((GameBaseGachaModel)selectedGacha.gachaOfferContents).BuyWithItemLeftCost;
        }
        else
        {
            _costButtons[0].currency = CurrencyType.GOLD;
            _costButtons[0].cost = ((GameBaseGachaModel)selectedGacha.gachaOfferContents).LeftCost;
        }
        _costButtons[1].gameObject.SetActive(false);
    }

    #region Analytics
    /// <summary>
    /// Opens the GACHA analytics log with the offer id, character instance id and rarity.
    /// BBAnalyticsGachaLogStop closes it.
    /// </summary>
    void BBAnalyticsGachaLogStart(int id, string charId, int rarityId){
        AnalyticsController.StartLog("GACHA");
        AnalyticsController.AddLog("GACHA", "id",id);
        AnalyticsController.AddLog("GACHA", "charId",charId);
        AnalyticsController.AddLog("GACHA", "rarityId",rarityId);
    }

    /// <summary>
    /// Records whether the character dialog was dismissed, then closes the GACHA log with the
    /// player state.
    /// </summary>
    void BBAnalyticsGachaLogStop(bool dismissed){
        AnalyticsController.AddLog("GACHA", "dismiss",dismissed);
        AnalyticsController.StopLog("GACHA", Singleton<UserProfileManager>.instance.UserProfile.GeneratePlayerStateJSON());
    }
    #endregion

    /// <summary>
    /// Pops the dialog only when the button group accepts the action; the handler is not stopped
    /// here.
    /// </summary>
    public void Close()
    {
        if (_buttonGroup.StartHandler())
        {
            HeavySingleton<BBFrontend>.instance.PopDialog();
        }
    }
}
