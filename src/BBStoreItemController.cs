/*
 * Drives one store entry view: title, remote image, deal and badge tags, quantity, cost and a
 * purchase button, plus a collect animation played after a purchase. The CreateDataModel overloads
 * map an IAP record (a real-money gem pack) or an in-game store record (a gem-priced gold pack) to
 * one DataModel whose data field keeps the source record. InitializePrimitive sets up the collect
 * animation and fills the view through UpdateModel, and finishes only when both report done.
 * UpdateModel applies the style's colors and visibility flags and loads the image, and it waits
 * for the image when _waitOnImage is set. Purchase hands the item to the owner's purchaseAction,
 * and the collect animation's collecting step calls back through startCollectingAction.
 */
using System.Collections;
using System;
using GameDataModel;
using GameDataModel.Models;
using GameDataModel.EnumTypes;
using UnityEngine;

public class BBStoreItemController : AbstractViewController<BBStoreItemController.DataModel>
{
    /// <summary>
    /// Which currency the item grants; picks the quantity icon here and the HUD panel the dialog
    /// animates.
    /// </summary>
    public enum ItemType {
        Gold=1,
        Gems=2
    }

    /// <summary>
    /// data holds the source record, whose type the dialog tests to choose a purchase route;
    /// purchaseAction and startCollectingAction are set by the owning dialog.
    /// </summary>
    public class DataModel : ViewModel
    {
        public object data;
        public string name;
        public CurrencyType currency;
        public float cost;
        public string localizedCost;
        public string imageUrl;
        public string deal;
        public string badge;
        public int displayOrder;
        public int itemQuantity;
        public ItemType type;
        public GameStoreItemStyleModel style;

        public Action<BBStoreItemController, Action> purchaseAction;
        public Action<BBStoreItemController> startCollectingAction;
    }

    [SerializeField] tk2dUILayout _layout;
    [SerializeField] tk2dTextMesh _titleLabel;
    [SerializeField] tk2dBaseSprite _titleBackground;

    [SerializeField] TK2DRemoteTexture _image;
    /// <summary>
    /// When set, UpdateModel doesn't report done until the image has loaded, and UpdateImage skips
    /// the spinner while the item is initializing.
    /// </summary>
    [SerializeField] bool _waitOnImage;
    [SerializeField] BBSpinner _spinner;

    [SerializeField] GameObject _badgeContainer;
    [SerializeField] tk2dSprite _badgeIcon;
    [SerializeField] tk2dTextMesh _badgeLabel;
    
    [SerializeField] GameObject _dealContainer;
    [SerializeField] tk2dSprite _dealBackground;
    [SerializeField] tk2dTextMesh _dealLabel;

    [SerializeField] GameObject _quantityContainer;
    [SerializeField] tk2dSprite _quantityIcon;
    [SerializeField] tk2dTextMesh _quantityLabel;

    [SerializeField] string _goldIconSprite;
    [SerializeField] string _gemIconSprite;

    [SerializeField] GameObject _costContainer;
    [SerializeField] tk2dTextMesh _costLabel;

    [SerializeField] BBCostButton _purchaseButton;

    [SerializeField] BBRewardCollectAnimation _collectAnimation;

    /// <summary>
    /// General factory; displayPrice becomes localizedCost, which is shown only for MONEY items.
    /// The defaults give a Gold item with displayOrder 0, which the dialog leaves out.
    /// </summary>
    public static DataModel CreateDataModel (string name,
                                             CurrencyType currency,
                                             float cost,
                                             string imageUrl,
                                             string badge,
                                             string deal = null,
                                             int displayOrder = 0,
                                             int itemQuantity = 0,
                                             ItemType type = ItemType.Gold,
                                             GameStoreItemStyleModel style = null,
                                             object data = null,
                                             string displayPrice = null)
    {
        DataModel model = new DataModel {
            name = name,
            currency = currency,
            cost = cost,
            localizedCost = displayPrice,

            imageUrl = imageUrl,
            badge = badge,
            deal = deal,
            displayOrder = displayOrder,
            itemQuantity = itemQuantity,
            type = type,
            style = style,

            data = data
        };

        return model;
    }

    /// <summary>
    /// Name, image, badge, deal, display order and style come from MobageGemStore data looked up by
    /// sku; price, amount and display price come from the IAP record.
    /// </summary>
    public static DataModel CreateDataModel (ItemData storeItem)
    {
        GameMobageGemStoreModel style = GameDataModelController.MobageGemStore.GetModel(storeItem.sku);
        return CreateDataModel(style.Name, CurrencyType.MONEY, (float)storeItem.price, style.Img, style.Badge, style.Deal, style.DisplayOrder, storeItem.value, ItemType.Gems, style.Style, storeItem, storeItem.displayPrice);
    }
    
    public static DataModel CreateDataModel (GameInGameGemStoreModel storeItem)
    {
        // Gem-priced entry: cost is GemCost and quantity is ObjectAmount, and no display price is
        // passed, so localizedCost stays null.
        return CreateDataModel(storeItem.Name, CurrencyType.GEMS, (float)storeItem.GemCost, storeItem.Img, storeItem.Badge, storeItem.Deal, storeItem.DisplayOrder, storeItem.ObjectAmount, ItemType.Gold, storeItem.Style, storeItem);
    }

    public new DataModel model { get { return base.model; } }

    public tk2dUILayout layout { get { return this._layout; } }

    /// <summary>
    /// Sprite produced by the remote texture loader; null until an image has loaded, and reset to
    /// null when there is no imageUrl.
    /// </summary>
    public tk2dSprite imageSprite { get; private set; }

    bool _itemEnabled = true;
    /// <summary>
    /// Setting it enables or disables the purchase button; the dialog clears it on all other items
    /// during a purchase.
    /// </summary>
    public bool itemEnabled {
        get { return _itemEnabled; }
        set {
            _itemEnabled = value;
            SetButtonEnabled(_purchaseButton, _itemEnabled);
        }
    }

    protected override IEnumerator InitializePrimitive ()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        bool animationDone = false;
        BBRewardCollectAnimation.DataModel animationModel = BBRewardCollectAnimation.CreateDataModel(model);
        // Forwards the animation's collecting step to the dialog's handler, so the HUD counter
        // animates at that moment.
        animationModel.startCollectingAction = (a) => {
            if (model.startCollectingAction != null) {
                model.startCollectingAction(this);
            }
        };
        _collectAnimation.Initialize(animationModel, (c) => {
            animationDone = true;
        });

        bool done = false;
        // Once the content is filled, the loaded image's renderer is hidden.
        UpdateModel((c) => {
            if (imageSprite != null && imageSprite.renderer != null) {
                imageSprite.renderer.enabled = false;
            }
            done = true;
        });
        // Initialization ends only when both the animation setup and the content update have
        // called back, in either order.
        while (!animationDone || !done) {
            yield return null;
        }
    }

    public void UpdateModel (Action<BBStoreItemController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    /// <summary>
    /// Applies the model to each assigned widget and skips any null one. The image load starts
    /// first and runs alongside the text and color updates.
    /// </summary>
    IEnumerator UpdateModelCoroutine (Action<BBStoreItemController> callback = null)
    {
        bool imageDone = false;
        if (this._image != null) {
            UpdateImage((c) => {
                imageDone = true;
            });
        } else {
            imageDone = true;
        }

        if (this._titleBackground != null) {
            Color color;
            // A missing style or an unparsable hex string falls back to white.
            if (this.model.style == null || !HexColorConverter.TryParseColor(this.model.style.TitleBackgroundColor, out color)) {
                color = Color.white;
            }
            this._titleBackground.color = color;
        }
        
        if (this._titleLabel != null) {
            this._titleLabel.text = this.model.name != null ? this.model.name : string.Empty;
            Color color;
            if (this.model.style == null || !HexColorConverter.TryParseColor(this.model.style.TitleTextColor, out color)) {
                color = Color.white;
            }
            this._titleLabel.color = color;
        }

        if (this._dealContainer != null) {
            this._dealContainer.SetActive(this.model.style != null && this.model.style.DealVisible);
        }

        if (this._dealBackground != null) {
            this._dealBackground.gameObject.SetActive(this.model.style != null && this.model.style.DealVisible);
            // Being active here implies that style is non-null, since the object is activated only
            // when style exists and DealVisible is set.
            if (this._dealBackground.gameObject.activeSelf) {
                Color color;
                if (!HexColorConverter.TryParseColor(this.model.style.DealBackgroundColor, out color)) {
                    color = Color.white;
                }
                this._dealBackground.color = color;
            }
        }

        if (this._dealLabel != null) {
            this._dealLabel.gameObject.SetActive(this.model.style != null && this.model.style.DealVisible);
            if (_dealLabel.gameObject.activeSelf) {
                this._dealLabel.text = this.model.deal != null ? this.model.deal : string.Empty;
                Color color;
                if (!HexColorConverter.TryParseColor(this.model.style.DealTextColor, out color)) {
                    color = Color.white;
                }
                this._dealLabel.color = color;
            }
        }

        if (this._badgeContainer != null) {
            this._badgeContainer.SetActive(this.model.style != null && this.model.style.BadgeVisible);
        }

        if (this._badgeIcon != null) {
            this._badgeIcon.gameObject.SetActive(this.model.style != null && this.model.style.BadgeVisible);
            if (this._badgeIcon.gameObject.activeSelf) {
                Color color;
                if (!HexColorConverter.TryParseColor(this.model.style.BadgeBackgroundColor, out color)) {
                    color = Color.white;
                }
                this._badgeIcon.color = color;
            }
        }
        
        if (this._badgeLabel != null) {
            this._badgeLabel.gameObject.SetActive(this.model.style != null && this.model.style.BadgeVisible);
            if (this._badgeLabel.gameObject.activeSelf) {
                this._badgeLabel.text = this.model.badge != null ? this.model.badge : string.Empty;
                Color color;
                if (!HexColorConverter.TryParseColor(this.model.style.BadgeTextColor, out color)) {
                    color = Color.white;
                }
                this._badgeLabel.color = color;
            }
        }
        
        if (this._quantityContainer != null) {
            this._quantityContainer.SetActive(this.model.style != null && this.model.style.QuantityVisible);
        }
        
        if (this._quantityIcon != null) {
            string sprite = null;
            // The icon shows only for a positive quantity; for a type other than Gems or Gold,
            // sprite stays null and the icon is hidden.
            if (this.model.style != null && this.model.style.QuantityVisible && this.model.itemQuantity > 0) {
                switch (this.model.type) {
                    case ItemType.Gems:
                        sprite = _gemIconSprite;
                        break;
                    case ItemType.Gold:
                        sprite = _goldIconSprite;
                        break;
                }
            }

            this._quantityIcon.gameObject.SetActive(this.model.style != null && this.model.style.QuantityVisible && sprite != null);
            if (this._quantityIcon.gameObject.activeSelf) {
                this._quantityIcon.SetSprite(sprite);
            }
        }
        if (this._quantityLabel != null) {
            this._quantityLabel.gameObject.SetActive(this.model.style != null && this.model.style.QuantityVisible && this.model.itemQuantity > 0);
            if (this._quantityLabel.gameObject.activeSelf) {
                this._quantityLabel.text = this.model.itemQuantity.ToString();
            }
        }
        
        if (this._costContainer != null) {
            // Price text appears only for real-money items, but the purchase button below receives
            // cost, currency and localizedCost for every item.
            this._costContainer.SetActive(this.model.currency == CurrencyType.MONEY);
        }
        
        if (this._costLabel != null) {
            this._costLabel.gameObject.SetActive(this.model.currency == CurrencyType.MONEY);
            if (this._costLabel.gameObject.activeSelf) {
                this._costLabel.text = this.model.localizedCost;
            }
        }
        
        if (this._purchaseButton != null) {
            this._purchaseButton.cost = this.model.cost;
            this._purchaseButton.currency = this.model.currency;
            this._purchaseButton.localizedCost = this.model.localizedCost;
        }

        // Without _waitOnImage the callback fires even if the image is still loading.
        while (_waitOnImage && !imageDone) {
            yield return null;
        }

        if (callback != null) {
            callback(this);
        }
    }

    /// <summary>
    /// Uses the spinner unless the item is initializing with _waitOnImage set. For example, a
    /// reload after initialization spins, while a first load with waiting runs as a plain
    /// coroutine.
    /// </summary>
    void UpdateImage (Action<BBStoreItemController> callback = null)
    {
        if (this._spinner != null && (!_waitOnImage || state != ViewState.Initializing)) {
            this._spinner.StartSpinning(UpdateImageCoroutine(callback));
        } else {
            StartCoroutine(UpdateImageCoroutine(callback));
        }
    }

    /// <summary>
    /// Unregisters and hides the previous sprite's renderer and destroys the old texture before
    /// loading the new one.
    /// </summary>
    IEnumerator UpdateImageCoroutine (Action<BBStoreItemController> callback = null)
    {
        bool imageDone = false;

        if (imageSprite != null && imageSprite.renderer != null) {
            imageSprite.renderer.enabled = false;
            RemoveRenderer(imageSprite.renderer);
        }
        this._image.DestroyTexture();
        if (model.imageUrl != null) {
            // When LoadImage reports no reload, the existing sprite is re-registered and imageDone
            // is set here instead of waiting for the load callback.
            bool reloading = this._image.LoadImage(RemoteSpriteLoader.GetSpriteURL(model.imageUrl), (s) => {
                imageSprite = null;
                imageSprite = s;
                if (imageSprite.renderer != null) {
                    AddRenderer(s.renderer);
                    SetRendererEnabled(imageSprite.renderer, true);
                    // The renderer is enabled only when state holds no bits besides Showing and
                    // Shown.
                    imageSprite.renderer.enabled = (state & (ViewState.Showing | ViewState.Shown)) == state;
                }
                imageDone = true;
            });
            if (!reloading) {
                if (imageSprite != null && imageSprite.renderer != null) {
                    AddRenderer(imageSprite.renderer);
                    SetRendererEnabled(imageSprite.renderer, true);
                    imageSprite.renderer.enabled = (state & (ViewState.Showing | ViewState.Shown)) == state;
                }
                imageDone = true;
            }
        } else {
            imageSprite = null;
            imageDone = true;
        }

        while (!imageDone) {
            yield return null;
        }

        if (callback != null) {
            callback(this);
        }
    }

    /// <summary>
    /// Starts a purchase without a completion callback.
    /// </summary>
    public void Purchase ()
    {
        PurchaseAsync();
    }

    /// <summary>
    /// Delegates to the dialog's purchaseAction; with no model or action set it calls callback at
    /// once, so a caller isn't left waiting.
    /// </summary>
    public void PurchaseAsync (Action callback = null)
    {
        if (model != null && model.purchaseAction != null) {
            model.purchaseAction(this, () => {
                if (callback != null) {
                    callback();
                }
            });
        } else if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Shows the collect animation, and when Show calls back, hides it and hands callback to Hide.
    /// </summary>
    public void PlayCollectionAnimation (Action callback = null)
    {
        this._collectAnimation.Show((c) => {
            c.Hide(callback, true);
        }, true);
    }
}
