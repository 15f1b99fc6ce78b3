/*
 * Shows a store dialog that lists items to buy: real-money gem packs or gem-priced gold packs. The
 * CreateDataModel overloads turn item records into item models and pick the payment store. If no
 * items are given, InitializePrimitive loads gold items from local game data or asks the IAP
 * manager for gem items and waits for the reply. It then builds one item view per item with a
 * nonzero display order, waits until every view reports ready, and sets up the scroll arrows. Each
 * item's purchase and collecting actions call back into OnPurchase and OnStartCollecting, and Back
 * closes the dialog by popping it from the frontend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using LinqTools;
using GameDataModel;
using BridaFen.Common.Singleton;
using GameDataModel.Models;
using GameDataModel.EnumTypes;

public class BBStoreDialogController : DialogController
{
    /// <summary>
    /// Settings the dialog is built from; items may be null, in which case InitializePrimitive
    /// fills them according to store.
    /// </summary>
    public class DataModel : DialogController.DataModel
    {
        public override DialogType type { get { return DialogType.BBStoreDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }

        public UserProfile profile;
        public GameDataModel.EnumTypes.StorePaymentType store;

        /// <summary>
        /// When true, a purchase that completes through the collect animation closes the dialog
        /// after _hideDelay seconds.
        /// </summary>
        public bool autohide;
        public IList<BBStoreItemController.DataModel> items;
    }

    [SerializeField] private tk2dUIScrollableArea _layout;

    [SerializeField] GameObject _itemPrefab;
    /// <summary>
    /// Seconds to wait before popping the dialog when autohide is set.
    /// </summary>
    [SerializeField] float _hideDelay = 0.2f;

    /// <summary>
    /// Maps each item model to the view built for it; filled only by the ready callback in
    /// InitializePrimitive, and used by OnPurchase to disable and re-enable every other item.
    /// </summary>
    IDictionary<BBStoreItemController.DataModel, BBStoreItemController> _items;

    [SerializeField] tk2dSprite _leftArrow;
    [SerializeField] tk2dSprite _rightArrow;

    [SerializeField] tk2dTextMesh _realMoneyText;
    [SerializeField] string _realMoneyWarningKey = "ui_real_money_warning";

    /// <summary>
    /// Item count that fits without scrolling; with this many or fewer shown items the arrows are
    /// hidden and scrolling is turned off.
    /// </summary>
    [SerializeField] int _numItemsPerScreen = 3;

    /// <summary>
    /// Packs the arguments into a DataModel without checking them; leaving items null defers
    /// loading to InitializePrimitive.
    /// </summary>
    public static DataModel CreateDataModel (UserProfile profile, GameDataModel.EnumTypes.StorePaymentType store, IList<BBStoreItemController.DataModel> items = null, bool autohide = false)
    {
        DataModel model = new DataModel {
            profile = profile,
            store = store,
            items = items,

            autohide = autohide
        };

        return model;
    }

    /// <summary>
    /// Converts IAP store records into item models; null input gives null rather than an empty
    /// list, which InitializePrimitive treats as items still to be loaded.
    /// </summary>
    static IList<BBStoreItemController.DataModel> CreateItems (IList<ItemData> storeItems)
    {
        List<BBStoreItemController.DataModel> items = storeItems != null ? new List<BBStoreItemController.DataModel>(storeItems.Count) : null;
        if (storeItems != null) {
            foreach (ItemData item in storeItems) {
                BBStoreItemController.DataModel model = BBStoreItemController.CreateDataModel(item);
                items.Add(model);
            }
        }

        return items;
    }

    /// <summary>
    /// ItemData records are paid with real money through the IAP manager and grant gems, so the
    /// store is GEMS.
    /// </summary>
    public static DataModel CreateDataModel (UserProfile profile, IList<ItemData> storeItems, bool autohide = false)
    {
        return CreateDataModel(profile, GameDataModel.EnumTypes.StorePaymentType.GEMS, CreateItems(storeItems), autohide);
    }

    /// <summary>
    /// Same conversion as the ItemData version, for gem-priced gold entries.
    /// </summary>
    static IList<BBStoreItemController.DataModel> CreateItems (IList<GameInGameGemStoreModel> storeItems)
    {
        List<BBStoreItemController.DataModel> items = storeItems != null ? new List<BBStoreItemController.DataModel>(storeItems.Count) : null;
        if (storeItems != null) {
            foreach (GameInGameGemStoreModel item in storeItems) {
                BBStoreItemController.DataModel model = BBStoreItemController.CreateDataModel(item);
                items.Add(model);
            }
        }
        
        return items;
    }
    
    /// <summary>
    /// These entries cost gems and grant gold, so the store is GOLD.
    /// </summary>
    public static DataModel CreateDataModel (UserProfile profile, IList<GameInGameGemStoreModel> storeItems, bool autohide = false)
    {
        return CreateDataModel(profile, GameDataModel.EnumTypes.StorePaymentType.GOLD, CreateItems(storeItems), autohide);
    }

    /// <summary>
    /// Typed view of the base model; null if the dialog was given a model of another type.
    /// </summary>
    public DataModel model { get { return base.model as DataModel; } }

    protected override IEnumerator InitializePrimitive ()
    {
        // Waits for base initialization to finish before model is read.
        yield return StartCoroutine(base.InitializePrimitive());

        if (model.items == null) {
            if (model.store == GameDataModel.EnumTypes.StorePaymentType.GOLD) {
                // Gold entries come from local game data, so no waiting is needed; only entries
                // whose category is GOLD are kept.
                IList<GameInGameGemStoreModel> items = GameDataModelController.InGameGemStore.GetAllModels().Where(i => i.StoreCategory == GameDataModel.EnumTypes.PurchaseType.GOLD).ToList();
                model.items = CreateItems(items);
                // Gold is bought with gems, so the real-money warning is cleared.
                this._realMoneyText.text = string.Empty;
            } else if (model.store == GameDataModel.EnumTypes.StorePaymentType.GEMS) {
                this._realMoneyText.text = Singleton<LocalizationManager>.instance.Get(this._realMoneyWarningKey);
                // Set from the IAP callback, which may arrive on a later frame; the loop below
                // polls it once per frame.
                bool gotItems = false;
                Singleton<IAPManager>.instance.GetStoreItemList((items) => {
                    if (items == null) {
                        // On a failed fetch an OK popup is shown; confirming it calls
                        // SetASCStoreItems, releases the wait and closes this dialog, so
                        // model.items stays null and no item views are built.
                        HeavySingleton<BBFrontend>.instance.PushFrontendDialog(BBPopupDialogController.CreateOkDataModel(Singleton<LocalizationManager>.instance.Get("ui_error_title_NetworkError"), Singleton<LocalizationManager>.instance.Get("ui_error_message_NetworkError"),
                                                                                                 () => {
                            Singleton<IAPManager>.instance.SetASCStoreItems();
                            gotItems = true;
                            Back();
                        }, "ui_button_ok"), null);
                    } else {
                        model.items = CreateItems(items);
                        gotItems = true;
                    }
                });

                // Suspends initialization until the items arrive or the error popup is confirmed.
                while (!gotItems) {
                    yield return null;
                }
            }
        }
        
        if (model.items != null) {
            this._items = new Dictionary<BBStoreItemController.DataModel, BBStoreItemController>(model.items.Count);
            // Items with displayOrder 0 are dropped and the rest are shown in ascending order; for
            // example orders {0, 3, 1} give two views, order 1 then order 3.
            List<BBStoreItemController.DataModel> sortedItems = model.items.Where(item => item.displayOrder != 0).OrderBy(item => item.displayOrder).ToList();
            // Counted by the ready callback; views may finish initializing in any order, so _items
            // is filled in completion order.
            int itemReadyCount = 0;
            Action<BBStoreItemController> itemReadyCallback = (item) => {
                this._items.Add(item.model, item);
                this.AddView(item);
                itemReadyCount++;
            };
            foreach (BBStoreItemController.DataModel item in sortedItems) {
                AddStoreItem(item, itemReadyCallback);
            }

            // Waits until every view has called back, so _items is complete before scrolling is
            // set up.
            while (itemReadyCount < sortedItems.Count) {
                yield return null;
            }

            // With the default of 3, a list of three or fewer items fits on one screen, so the
            // arrows and scrolling are turned off.
            if (sortedItems.Count <= _numItemsPerScreen) {
                _leftArrow.gameObject.SetActive(false);
                _rightArrow.gameObject.SetActive(false);
                _layout.allowSwipeScrolling = false;
                _layout.allowScrollWheel = false;
            } else {
                // Each arrow shows only while there is more to scroll that way: the left one above
                // 0.01 and the right one below 0.99 of the normalized scroll value.
                _layout.OnScroll += (s) => {
                    float val = s.Value;
                    _leftArrow.renderer.enabled = val > 0.01f;
                    _rightArrow.renderer.enabled = val < 0.99f;
                };
            }
        }

        // Starts the list at its left end.
        this._layout.Value = 0.0f;
    }

    /// <summary>
    /// Instantiates one item view, adds it to the scroll layout at a fixed size, and points its
    /// model's purchase and collecting actions at this dialog before initializing it; callback
    /// receives the controller once initialization completes.
    /// </summary>
    void AddStoreItem (BBStoreItemController.DataModel item, Action<BBStoreItemController> callback = null)
    {
        GameObject currentItemView = Instantiate(this._itemPrefab) as GameObject;
        BBStoreItemController controller = currentItemView.GetComponent<BBStoreItemController>();
        this._layout.ContentLayoutContainer.AddLayout(controller.layout, tk2dUILayoutItem.FixedSizeLayoutItem());
        // Resets the view's local z to 0 inside the layout.
        controller.transform.localPosition = controller.transform.localPosition.NewZ(0.0f);

        item.purchaseAction = OnPurchase;
        item.startCollectingAction = OnStartCollecting;
        controller.Initialize(item, () => {
            if (callback != null) {
                callback(controller);
            }
        });
    }

    /// <summary>
    /// Runs a purchase for the item whose button was pressed, with this dialog's buttons and every
    /// other item disabled meanwhile. The type of the item's data picks the route: ItemData goes
    /// through the IAP manager, GameInGameGemStoreModel through a gem purchase confirmation dialog.
    /// Each outcome calls callback and re-enables the controls.
    /// </summary>
    void OnPurchase (BBStoreItemController controller, Action callback)
    {
        DesactivateButtons();
        foreach (BBStoreItemController item in _items.Values) {
            if (item != controller) {
                item.itemEnabled = false;
            }
        }

        if (controller.model.data is ItemData) {
            ItemData storeItem = controller.model.data as ItemData;
            // On success callback runs first, then the collect animation plays, and only after it
            // ends are the items and buttons re-enabled.
            Singleton<IAPManager>.instance.PurchaseASC(storeItem, (success) => {
                if (success) {
                    if (callback != null) {
                        callback();
                    }
                    controller.PlayCollectionAnimation(() => {
                        foreach (BBStoreItemController item in _items.Values) {
                            if (item != controller) {
                                item.itemEnabled = true;
                            }
                        }
                        ActivateButtons();

                        // Hide store dialog after waiting
                        if (model.autohide) {
                            Back(_hideDelay);
                        }
                    });
                } else {
                    // A failed purchase plays no animation and restores the controls at once.
                    if (callback != null) {
                        callback();
                    }
                    foreach (BBStoreItemController item in _items.Values) {
                        if (item != controller) {
                            item.itemEnabled = true;
                        }
                    }
                    ActivateButtons();
                }
            });
        } else if (controller.model.data is GameInGameGemStoreModel) {
            GameInGameGemStoreModel storeItem = controller.model.data as GameInGameGemStoreModel;
            // Opens a confirm dialog priced at GemCost; the first action runs on a confirmed
            // purchase with the JSON reply, the second on cancel.
            HeavySingleton<BBFrontend>.instance.ShowPurchaseConfirmDialog(new BBPurchaseModel(storeItem.GemCost,
                                                                         new Action<JsonData>((json) => {
                if (callback != null) {
                    callback();
                }
                controller.PlayCollectionAnimation(() => {
                    foreach (BBStoreItemController item in _items.Values) {
                        if (item != controller) {
                            item.itemEnabled = true;
                        }
                    }
                    ActivateButtons();

                    // Hide store dialog after waiting
                    if (model.autohide) {
                        Back(_hideDelay);
                    }
                });
                
                // Updates the HUD gem panel with the profile's gem count after the gems are spent.
                HeavySingleton<BBFrontend>.instance.hud.gemsPanel.AnimateValuePanel(model.profile.gems, 0, 500, null);
            }), new Action(() => {
                foreach (BBStoreItemController item in _items.Values) {
                    if (item != controller) {
                        item.itemEnabled = true;
                    }
                }
                ActivateButtons();
                if (callback != null) {
                    callback();
                }
            }), CurrencyType.GEMS, BBPurchaseModel.PurchaseType.STORE, storeItem.intId), Singleton<LocalizationManager>.instance.Get("ui_confirm_gold_purchase"), () => {}, true, "ui_continue", "ui_button_cancel");
        } else {
            // Item data of neither type logs an error and restores the controls without buying
            // anything.
            UnityEngine.Debug.LogError("Unrecongnized model data");
            if (callback != null) {
                callback();
            }
            foreach (BBStoreItemController item in _items.Values) {
                if (item != controller) {
                    item.itemEnabled = true;
                }
            }
            ActivateButtons();
        }
    }

    /// <summary>
    /// Runs when an item's collect animation starts collecting. It passes the matching HUD panel
    /// its current value plus itemQuantity, along with the current value. For example, a shown
    /// value of 100 and a 50-unit pack pass 150 and 100. Other item types do nothing.
    /// </summary>
    void OnStartCollecting (BBStoreItemController storeItem)
    {
        switch (storeItem.model.type) {
            case BBStoreItemController.ItemType.Gems:
                HeavySingleton<BBFrontend>.instance.hud.gemsPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value + storeItem.model.itemQuantity, HeavySingleton<BBFrontend>.instance.hud.gemsPanel.value, 500, null);
                break;
            case BBStoreItemController.ItemType.Gold:
                HeavySingleton<BBFrontend>.instance.hud.goldPanel.AnimateValuePanel(HeavySingleton<BBFrontend>.instance.hud.goldPanel.value + storeItem.model.itemQuantity, HeavySingleton<BBFrontend>.instance.hud.goldPanel.value, 500, null);
                break;
        }
    }

    void Cancel ()
    {
        Back();
    }
    
    void Back ()
    {
        StartCoroutine(BackCoroutine(0.0f));
    }
    
    void Back (float delay)
    {
        StartCoroutine(BackCoroutine(delay));
    }

    /// <summary>
    /// Waits delay seconds when it is positive, then calls PopDialog on the frontend; with 0 the
    /// pop happens as soon as the coroutine starts, with no frame skipped.
    /// </summary>
    IEnumerator BackCoroutine (float delay)
    {
        if (delay > 0.0f) {
            yield return new WaitForSeconds(delay);
        }

        HeavySingleton<BBFrontend>.instance.PopDialog(null);
    }
}
