/*
 * Shows a row of boost slots that the player toggles before a fight and keeps a running gold total
 * for the boosts that must be bought. InitializePrimitive loads every BOOST item, binds each to
 * the slot at the same index with a click handler, and then applies the user's saved default
 * boosts. Each toggle goes through UpdateBoostDescription, which changes model.totalCost only for
 * boosts the profile holds none of, shows the remaining quantity for owned ones, and animates the
 * gold figure, red when it exceeds the profile's gold. Slot colliders are enabled only between
 * ShowPrimitive and HidePrimitive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameDataModel;
using GameDataModel.Models;

public class BBNewBoostsSelectorController : AbstractViewController<BBNewBoostsSelectorController.DataModel>
{
    /// <summary>
    /// totalCost is the gold price of the highlighted boosts the profile holds none of;
    /// onBoostClickedAction is optional and fires after each toggle.
    /// </summary>
    public class DataModel : ViewModel
    {
        public int totalCost;
        public UserProfile profile;
        public Action onBoostClickedAction;
    }

    [SerializeField]
    NumberTextAnimation _goldAmount;
    [SerializeField]
    tk2dTextMesh _goldText;

    [SerializeField]
    GameObject _selectedBoostDetailsContainer;

    [SerializeField]
    GameObject _defaultDetailsContainer;

    [SerializeField]
    BBSelectorBoostSlot[] _selectionSlots;

    [SerializeField]
    tk2dTextMesh _boostName;
    [SerializeField]
    tk2dTextMesh _boostDescription;
    [SerializeField]
    tk2dTextMesh _boostCost;

    /// <summary>
    /// Start value for the gold animation in ShowPrimitive, set to the current total after each
    /// such animation.
    /// </summary>
    int startGoldCost;

    /// <summary>
    /// Filled with a zero for each boost id during initialization.
    /// </summary>
    Dictionary<string, int> _boostCount;

    List<GameDataModel.Models.GameItemModel> allBoosts;

    public static DataModel CreateDataModel(
       UserProfile profile,
       int totalCost = 0,
       Action onBoostClickedAction = null)
    {
        return new DataModel()
        {
            totalCost = totalCost,
            profile = profile,
            onBoostClickedAction = onBoostClickedAction
        };
    }

    new public DataModel model
    {
        get { return base.model; }
        set { base.model = value; }
    }
    /// <summary>
    /// Builds a new list on every read, holding the boost of each highlighted slot in slot order.
    /// </summary>
    public IList<GameDataModel.Models.GameItemModel> selectedBoosts
    {
        get
        {
            // Package them up and return them to the caller
            List<GameDataModel.Models.GameItemModel> selectedBoosts = new List<GameDataModel.Models.GameItemModel>();
            foreach (BBSelectorBoostSlot selectorSlot in this._selectionSlots)
            {
                if (selectorSlot.highlighted)
                {
                    selectedBoosts.Add(selectorSlot.boostModel);
                }
            }

            return selectedBoosts;
        }
    }

    public int boostTotalCost
    {
        get { return model.totalCost; }
    }

    protected override IEnumerator InitializePrimitive()
    {

        yield return StartCoroutine(base.InitializePrimitive());

        // Boost i is bound to _selectionSlots[i], so the array needs at least as many slots as
        // there are boosts.
        allBoosts = GameDataModel.GameDataModelController.Item.GetAllModelsByType(GameDataModel.EnumTypes.ItemType.BOOST);
        yield return null;

        _boostCount = new Dictionary<string, int>(allBoosts.Count);
        int i = 0;
        foreach (GameDataModel.Models.GameItemModel boost in allBoosts)
        {

            _boostCount[boost.Id] = 0;
            // The handler flips the highlight first, so UpdateBoostDescription sees the new state.
            _selectionSlots[i].OnClick += (BBBaseBoostSlot slot) =>
            {
                AudioController.PlaySFX(SFXClipType.SelectBoost);

                slot.highlighted = !slot.highlighted;
                this.UpdateBoostDescription(slot as BBSelectorBoostSlot);
                // The callback is optional, so the model may have been created without onBoostClickedAction.
                if (model.onBoostClickedAction != null)
                {
                    model.onBoostClickedAction.Invoke();
                }
            };

            _selectionSlots[i].DisplayBoost(this, boost);
            // Slots stay unclickable until ShowPrimitive enables their colliders.
            _selectionSlots[i].collider.enabled = false;

            int qty;
            // A quantity is displayed only for boosts the profile holds at least one of.
            if (model.profile.itemsQuantity.TryGetValue(boost.Id, out qty))
            {
                if (qty > 0)
                {
                   
                    _selectionSlots[i].DisplayQuantity(qty);
                }
            }
            i++;
        }

        // Defaults are applied last, after every slot has its boost from DisplayBoost, because
        // matching is done on each slot's boostModel.
        LoadUserDefatulBoosts();
    }

    /// <summary>
    /// Applies one toggle to the cost and the details panel. An unowned boost with store cost 50
    /// raises totalCost from 0 to 50 when selected and lowers it back when deselected; an owned
    /// boost with quantity 3 shows 2 while selected and 3 again afterwards, leaving the total
    /// unchanged.
    /// </summary>
    void UpdateBoostDescription(BBSelectorBoostSlot selectedSlot)
    {
        GameDataModel.Models.GameItemModel item = selectedSlot.boostModel;
        GameDataModel.Models.GameStoreModel store = GameDataModelController.Store.GetModelByObjectId(item.intId);
        // The total before this toggle is kept so the animation runs from the old value to the new
        // one.
        int startGoldCost = model.totalCost;
        SetBoostDescription(item, store);

        int qty;
        // If the id is missing, qty stays 0 and the boost is treated as one that must be bought.
        model.profile.itemsQuantity.TryGetValue(selectedSlot.boostModel.Id, out qty);

        //Selected
        if (selectedSlot.highlighted)
        {
            _defaultDetailsContainer.SetActive(false);
            _selectedBoostDetailsContainer.SetActive(true);
            //Boost is free dude
            if (qty > 0)
            {
                selectedSlot.DisplayQuantity(qty - 1);
            }
            else
            {
                model.totalCost += store.Cost;
            }
        }
        else
        {
            //Boost is free dude
            if (qty > 0)
            {
                selectedSlot.DisplayQuantity(qty);
            }
            else
            {
                model.totalCost -= store.Cost;
            }
            // The default details come back only when no slot remains highlighted.
            bool allUnselected = true;
            foreach (BBSelectorBoostSlot slot in this._selectionSlots)
            {
                if (slot.highlighted)
                {
                    allUnselected = false;
                    break;
                }
            }
            if (allUnselected)
            {
                _defaultDetailsContainer.SetActive(true);
                _selectedBoostDetailsContainer.SetActive(false);
            }
        }

        _goldAmount.AnimateParams(
            model.totalCost,
            startGoldCost,
            500,
            () =>
            {
                // Red marks a total larger than the profile's gold.
                this._goldText.color = (model.totalCost > ((model.profile.gold))
                    ? UnityEngine.Color.red : UnityEngine.Color.white);
            }
        );

    }

    void SetBoostDescription(GameDataModel.Models.GameItemModel itemModel, GameDataModel.Models.GameStoreModel storeModel)
    {
        _boostName.text = itemModel.Name;
        _boostDescription.text = itemModel.Description;
        _boostCost.text = storeModel.Cost.ToString();
    }

    public void UpdateModel(Action<BBNewBoostsSelectorController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    IEnumerator UpdateModelCoroutine(Action<BBNewBoostsSelectorController> callback = null)
    {
        // We yield 1 frame here as we need to give the layout one frame to see the hidden items
        // move into place so it can determine its bounds properly.
        yield return null;

        if (callback != null)
        {
            callback(this);
        }
    }


    protected override IEnumerator ShowPrimitive(bool animate)
    {
        yield return StartCoroutine(base.ShowPrimitive(animate));

        // The details show the first highlighted slot's boost; with none highlighted the default
        // container is shown instead.
        int firstSelectedIndex = -1;
        int selectedCount = 0;
        int i = 0;
        foreach (BBSelectorBoostSlot slot in this._selectionSlots)
        {
            slot.collider.enabled = true;

            if (slot.highlighted)
            {
                selectedCount++;
                if (firstSelectedIndex == -1)
                {
                    firstSelectedIndex = i;
                }
                //There should be only one selected boost
            }

            i++;
        }

        if (selectedCount == 0)
        {
            _selectedBoostDetailsContainer.SetActive(false);
            _defaultDetailsContainer.SetActive(true);
        }
        else if(firstSelectedIndex != -1)
        {
            GameDataModel.Models.GameItemModel boostModel = _selectionSlots[firstSelectedIndex].boostModel;
            GameDataModel.Models.GameStoreModel storeModel = GameDataModelController.Store.GetModelByObjectId(boostModel.intId);
            this.SetBoostDescription(
                boostModel,
                 storeModel);

            _defaultDetailsContainer.SetActive(false);
            _selectedBoostDetailsContainer.SetActive(true);
        }

        // The gold figure animates from the value recorded at the previous show, and that value is
        // then updated so the next show starts from the current total.
        if (_goldAmount != null)
        {
            _goldAmount.AnimateParams(
                model.totalCost,
                startGoldCost,
                500,
                () =>
                {
                    this._goldText.color = (model.totalCost > ((model.profile.gold))
                        ? UnityEngine.Color.red : UnityEngine.Color.white);
                }
            );
            startGoldCost = model.totalCost;
        }

    }

    protected override IEnumerator HidePrimitive(bool animate)
    {
        yield return StartCoroutine(base.HidePrimitive(animate));

        // Colliders are turned off only after the base hide finishes.
        foreach (BBSelectorBoostSlot slot in this._selectionSlots)
        {
            slot.collider.enabled = false;
        }
    }

    /// <summary>
    /// Runs only when autoRenewBoosts is set; otherwise highlights and totalCost are left as they
    /// are. Slots whose boost is in the saved list are highlighted and all others cleared. Owned
    /// boosts show one less and add nothing, while the rest add their store cost, so defaults A
    /// owned twice and B unowned at 30 leave A showing 1 and a total of 30.
    /// </summary>
    void LoadUserDefatulBoosts()
    {
        if (model.profile.userSettings.autoRenewBoosts)
        {
            int totalCost = 0;
            IList<GameDataModel.Models.GameItemModel> userDefaultBoosts = model.profile.userSettings.selectedBoosts;

            foreach (BBSelectorBoostSlot selectorSlot in this._selectionSlots)
            {
                if (userDefaultBoosts.IndexOf(selectorSlot.boostModel) != -1)
                {
                    GameDataModel.Models.GameItemModel item = selectorSlot.boostModel;
                    GameDataModel.Models.GameStoreModel storeModel = GameDataModelController.Store.GetModelByObjectId(item.intId);
                    selectorSlot.highlighted = true;

                    int qty;
                    if (model.profile.itemsQuantity.TryGetValue(selectorSlot.boostModel.Id, out qty))
                    {
                        if (qty > 0)
                        {
                            selectorSlot.DisplayQuantity(qty - 1);
                            continue;
                        }
                    }

                    totalCost += storeModel.Cost;
                }
                else
                {
                    selectorSlot.highlighted = false;
                }
            }
            // The total is replaced rather than added to, since it is rebuilt from all slots.
            model.totalCost = totalCost;
        }
    }

    /// <summary>
    /// Maps the id of each selected BOOST-category item to its boost model; Dictionary.Add throws
    /// if two selected items resolve to the same id.
    /// </summary>
    Dictionary<string, GameBoostModel> GetBoosts()
    {
        Dictionary<string, GameBoostModel> boosts = new Dictionary<string, GameBoostModel>();

        foreach (GameDataModel.Models.GameItemModel boost in this.selectedBoosts)
        {
            if (boost != null && boost.ItemCategory == GameDataModel.EnumTypes.ItemType.BOOST)
            {
                GameDataModel.Models.GameBoostModel boostModel = GameDataModelController.Boost.GetModel(boost.Id);
                boosts.Add(boostModel.Id, boostModel);
            }
        }

        return boosts;
    }
}
