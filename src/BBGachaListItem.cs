/*
 * A single gacha list entry view. One CreateDataModel overload builds a blank model; the other
 * builds it from a gacha offer, with a localized title and description and the base-gacha contents
 * looked up by offer id. On initialization the entry clears its highlight and selection, hides the
 * key badge, and then runs UpdateModelCoroutine, which copies the texts into the meshes,
 * re-enables the select button and shows how many gacha keys the user holds. Clicks go through
 * ClickAsync, which checks a static lock shared by every list item, so a second click during the
 * lock's wait is dropped before the model's clickedAction is called.
 */
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using System;
using System.Collections;
using UnityEngine;

public class BBGachaListItem : AbstractViewController<BBGachaListItem.DataModel>
{
    /// <summary>
    /// クリックロック
    /// </summary>
    private static bool CLICK_LOCKED = false;

    /// <summary>
    /// クリックロック中に最後に確認されたフレーム
    /// </summary>
    private static int CLICK_LOCK_FRAME = 0;

    [SerializeField]
    private tk2dUILayout _layout;
    [SerializeField]
    private tk2dTextMesh _title;
    [SerializeField]
    private tk2dTextMesh _description;
    [SerializeField]
    private BBButton _selectButton;
    [SerializeField]
    private GameObject _highlightedContainer;
    [SerializeField]
    private GameObject _layoutContainer;
    [SerializeField]
    private AlignObjectsComponent _centerObj;
    [SerializeField]
    public RemoteSpriteLoader backgroundRemoteImage;
    [SerializeField]
    public GameObject _gachaKeyBadge;
    private bool _highlighted;
    [SerializeField]
    private GameObject _selectedContainer;
    private bool _selected;

    public static DataModel CreateDataModel(Action<BBGachaListItem, Action> clickedAction = null)
    {
        return new DataModel
        {
            title = string.Empty,
            description = string.Empty,
            imagePath = string.Empty,
            clickedAction = clickedAction,
        };
    }

    /// <summary>
    /// Reads the base-gacha entry by OfferId, so that entry must exist, and casts the offer's
    /// integer Type straight to GachaOfferType.
    /// </summary>
    public static DataModel CreateDataModel(GameGachaOfferModel gachaModel, Action<BBGachaListItem, Action> clickedAction = null)
    {
        var contents = GameDataModelController.BaseGacha[gachaModel.OfferId];

        return new DataModel
        {
            data = gachaModel,
            title = Singleton<LocalizationManager>.instance.Get(gachaModel.KeyTitle),
            description = Singleton<LocalizationManager>.instance.Get(gachaModel.KeyDescription),
            imagePath = gachaModel.BackgroundImg,
            gachaOfferType = (GachaOfferType)gachaModel.Type,
            gachaOfferContents = contents,
            clickedAction = clickedAction,
        };
    }

    /// <summary>
    /// Hides the base property so callers get the typed DataModel without casting.
    /// </summary>
    public new DataModel model
    {
        get { return base.model; }
        set { base.model = value; }
    }

    public tk2dUILayout layout
    {
        get { return _layout; }
    }


    public bool highlighted
    {
        get { return _highlighted; }
        set
        {
            _highlighted = value;

            // The container is optional; without it the flag is still stored, but nothing changes
            // on screen.
            if (_highlightedContainer != null)
            {
                _highlightedContainer.SetActive(_highlighted);
            }
        }
    }

    public enum GachaOfferType
    {
        NONE = 0,
        BASE_GACHA,
        STEP_GACHA,
        ITEM,
        LIMITED_GACHA
    }

    public bool selected
    {
        get { return _selected; }
        set
        {
            _selected = value;

            if (_selectedContainer != null)
            {
                _selectedContainer.SetActive(_selected);
            }
        }

    }


    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        // The base initialization must finish first, because UpdateModelCoroutine reads model.
        yield return StartCoroutine(base.InitializePrimitive());

        highlighted = false;
        selected = false;

        //ガチャキー用の初期化。最初は隠しときます。
        if (_gachaKeyBadge != null)
        {
            _gachaKeyBadge.SetActive(false);
        }

        // The flags and badge are reset before this call, so the badge shows only if the key count
        // read below is positive.
        yield return StartCoroutine(UpdateModelCoroutine());
    }

    
    public void UpdateModel(Action<BBGachaListItem> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    /// <summary>
    /// モデルを更新するコルーチン
    /// </summary>
    /// <param name="callback"></param>
    /// <returns>戻り値</returns>
    public IEnumerator UpdateModelCoroutine(Action<BBGachaListItem> callback = null)
    {
        if (_title != null)
        {
            _title.text = model.title;
        }

        if (_description != null)
        {
            _description.text = model.description;
        }

        if (_centerObj != null)
        {
            _centerObj.Init(null);
        }

        if(_selectButton != null)
        {
            SetButtonEnabled(_selectButton, true);
        }
        
        //ガチャキーの表示
        if (_gachaKeyBadge != null)
        {
            int numKeys = GetUserGachaKeyCount();
            
            //ガチャキーが一つ以上あったら。
            if (numKeys > 0)
            {
                //表示。
                _gachaKeyBadge.SetActive(true);
                // This expects the badge to hold a tk2dTextMesh child, which receives the key
                // count, e.g. "3".
                _gachaKeyBadge.GetComponentInChildren<tk2dTextMesh>().text = numKeys.ToString();
            }
            else
            {
                //持ってなかったら非表示。
                _gachaKeyBadge.SetActive(false);
            }
        }

        if (backgroundRemoteImage != null)
        {
            // The callback runs synchronously whether or not a background loader is assigned; the
            // trailing yield only delays the coroutine's end by one frame.
            if (callback != null)
            {
                callback(this);
            }
        }
        else if (callback != null)
        {
            callback(this);
        }

        yield return null;
    }

    /// <summary>
    /// クリックロックを制御するコルーチン
    /// </summary>
    private System.Collections.IEnumerator clickLocker()
    {
        //ガチャリストアイテムのクリックロックオン処理。
        CLICK_LOCKED = true;
        // The lock lasts only as long as this wait. If the item is destroyed or disabled first,
        // its coroutines stop and CLICK_LOCKED stays true, which the frame check in ClickAsync
        // allows for.
        yield return CommonWaitForSeconds.waitPointTwo;
        //ガチャリストアイテムのクリックロックオフ処理。
        CLICK_LOCKED = false;
    }

    /// <summary>
    /// クリックロック中であることを毎フレーム記録するコルーチン
    /// </summary>
    private System.Collections.IEnumerator clickLockHeartbeat()
    {
        while (CLICK_LOCKED)
        {
            CLICK_LOCK_FRAME = Time.frameCount;
            yield return null;
        }
    }

    /// <summary>
    /// クリックが動いたかの戻り値が無い用
    /// </summary>
    public void Click()
    {
        ClickAsync(null);
    }

    /// <summary>
    /// クリック実行して呼出し先に返却。
    /// </summary>
    /// <param name="callback">戻り先アクション</param>
    public void ClickAsync(Action callback)
    {
        //クリックロック判定
        if (model.clickedAction != null && (CLICK_LOCKED == false || Time.frameCount - CLICK_LOCK_FRAME > 1))
        {
            //このアイテムでのクリックロックを開始
            StartCoroutine(clickLocker());
            StartCoroutine(clickLockHeartbeat());
            //呼出し先に返却。
            model.clickedAction(this, callback);
        }
        else if (callback != null)
        {
            // A rejected click still calls back, so a caller waiting on it is not left hanging.
            callback();
        }
    }

    /// <summary>ユーザが持つガチャキーの数を取得する</summary>
    private int GetUserGachaKeyCount()
    {
        // ガチャキーアイテムのモデルを取得
        GameItemModel itemModel = GameDataModelController.Item.GetModel(GameDataModelController.Constant.GachaKey);

        // ガチャキーの所持数を取得する
        return (itemModel != null) ? Singleton<UserProfileManager>.instance.UserProfile.GetItemQuantity(itemModel.Id) : 0;
    }

    public class DataModel : ViewModel
    {
        //ガチャ情報
        public GameGachaOfferModel data;
        public string title;
        public string description;
        public string imagePath;
        public GachaOfferType gachaOfferType;
        public GameBaseModel gachaOfferContents;
        public Action<BBGachaListItem, Action> clickedAction;
    }
}
