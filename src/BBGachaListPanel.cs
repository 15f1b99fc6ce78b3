/*
 * A scrolling panel that builds one BBGachaListItem per entry of model.gachaModels and tracks
 * which one is selected and which is highlighted. UpdateModelCoroutine first destroys the existing
 * items. It then instantiates a premium or regular prefab for each model, inserts its layout at
 * its position and rewires the model's clickedAction to SetSelectedGacha. It waits until every
 * item reports ready before resetting the scroll and calling back. The _items map links each data
 * model to its view, and both selectedListItem and highlightedItem resolve through it. Selection
 * changes are passed to selectedGachaChangeAction, and each SetSelectedGacha call then makes the
 * highlight follow the selection.
 */
using BridaFen.Common.Singleton;
using GameDataModel;
using GameDataModel.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BBGachaListPanel : AbstractViewController<BBGachaListPanel.DataModel>
{
    [SerializeField]
    private tk2dUIScrollableArea _scrollableArea;
    [SerializeField]
    private GameObject _premiumGachaPrefab;
    [SerializeField]
    private GameObject _regularGachaPrefab;

    /// <summary>
    /// Keyed by the item data model objects themselves, filled only as each item finishes
    /// initializing, and emptied by ClearGachasCoroutine.
    /// </summary>
    private IDictionary<BBGachaListItem.DataModel, BBGachaListItem> _items;
    private BBGachaListItem.DataModel _selectedGacha;
    /// <summary>
    /// The model at index 0 of the last build, or null when the list was empty or null.
    /// </summary>
    private BBGachaListItem.DataModel _firstGacha;
    private BBGachaListItem.DataModel _highlightedGacha;

    public static DataModel CreateDataModel(IList<BBGachaListItem.DataModel> gachaModels = null, Action<BBGachaListItem.DataModel, Action> selectedGachaChangeAction = null, Action<float> scrollChangeAction = null)
    {
        return new DataModel
        {
            gachaModels = gachaModels,
            scrollChangeAction = scrollChangeAction,
            selectedGachaChangeAction = selectedGachaChangeAction
        };
    }

    public new DataModel model
    {
        get { return base.model; }
    }

    public BBGachaListItem.DataModel selectedGacha
    {
        get
        {
            return _selectedGacha;
        }
        set
        {
            SetSelectedGacha(value);
        }
    }

    /// <summary>_selectedGachaに値を入れつつ、視覚的な整合性を取る関数</summary>
    /// <param name="gacha">入れる値(BBGachaListItem.DataModel)</param>
    /// <param name="callback">選択変更の処理が終わった時に呼ばれるアクション(Action)</param>
    public void SetSelectedGacha(BBGachaListItem.DataModel gacha, Action callback = null)
    {
        // Re-selecting the current gacha skips the visual toggling but still runs the change
        // action and callback below.
        if (_selectedGacha != gacha)
        {
            // まず現在のガチャを非選択にして
            if (selectedListItem != null)
                selectedListItem.selected = false;

            _selectedGacha = gacha;

            // 新しいガチャを選択する
            if (_selectedGacha != null)
                selectedListItem.selected = true;
        }

        // callback()と、
        if (model.selectedGachaChangeAction != null)
        {
            // The change action receives the callback and decides when it runs; without a change
            // action the callback runs at once.
            model.selectedGachaChangeAction(_selectedGacha, callback);
        }
        else if (callback != null)
        {
            callback();
        }

        // ハイライトを無くす
        highlightedGacha = _selectedGacha;
    }

    public BBGachaListItem selectedListItem
    {
        get
        {
            BBGachaListItem controller;
            return (_selectedGacha != null && _items.TryGetValue(_selectedGacha, out controller)) ? controller : null;
        }
    }

    public BBGachaListItem.DataModel highlightedGacha
    {
        get
        {
            return _highlightedGacha;
        }
        set
        {
            // The old view is unhighlighted before the field changes, because highlightedItem
            // resolves from the current field.
            if (_highlightedGacha != value)
            {
                if (highlightedItem != null)
                    highlightedItem.highlighted = false;

                _highlightedGacha = value;

                if (_highlightedGacha != null)
                    highlightedItem.highlighted = true;
            }
        }
    }

    public BBGachaListItem highlightedItem
    {
        get
        {
            BBGachaListItem controller;
            return (_highlightedGacha != null && _items.TryGetValue(_highlightedGacha, out controller)) ? controller : null;
        }
    }

    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());
        // Created before the first UpdateModel, because ClearGachasCoroutine iterates it.
        _items = new Dictionary<BBGachaListItem.DataModel, BBGachaListItem>();

        bool done = false;
        UpdateModel((BBGachaListPanel c) =>
        {
            done = true;
        });

        // Polls a local flag each frame because UpdateModel runs its own coroutine and returns at
        // once.
        while (!done)
        {
            yield return null;
        }

        if (model.scrollChangeAction != null)
        {
            // Subscribed only after the first build, and reports the scroll area's current Value
            // on each scroll.
            _scrollableArea.OnScroll += (tk2dUIScrollableArea s) =>
            {
                model.scrollChangeAction(_scrollableArea.Value);
            };
        }
    }

    public void SelectFirstGacha()
    {
        SetSelectedGacha(_firstGacha);
    }

    /// <summary>
    /// モデルを更新する
    /// </summary>
    /// <param name="callback">更新が完了した時に呼ばれるアクション</param>
    public virtual void UpdateModel(Action<BBGachaListPanel> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    /// <summary>
    /// モデルを更新するコルーチン
    /// </summary>
    /// <param name="callback"></param>
    /// <returns>値</returns>
    private IEnumerator UpdateModelCoroutine(Action<BBGachaListPanel> callback = null)
    {
        // Old items must be gone before new ones are added at the same layout indices.
        yield return StartCoroutine(ClearGachasCoroutine());
        int showableGachasCount = 0;
        int gachaReadyCount = 0;
        _firstGacha = null;

        int gachaCount = model.gachaModels != null ? model.gachaModels.Count : 0;
        float size = 0;

        if (model.gachaModels != null)
        {
            // Runs once per item after it initializes; _items and the ready count grow only here.
            System.Action<BBGachaListItem> gachaReadyCallback = delegate (BBGachaListItem gacha)
            {
                _items.Add(gacha.model, gacha);
                AddView(gacha);
                gachaReadyCount++;
            };
            
            int currentGachaIndex = 0;

            while (currentGachaIndex < gachaCount)
            {
                var dataModel = model.gachaModels[currentGachaIndex];

                // Every model is added, so this count equals the loop index, and _firstGacha is
                // always the model at index 0.
                if (showableGachasCount == 0)
                {
                    // Records the first listed model so SelectFirstGacha can pick it; with an
                    // empty list it stays null.
                    _firstGacha = model.gachaModels[currentGachaIndex];
                }

                // Heights add up to the scroll content length. For example, items of height 120
                // and 80 give a size of 200.
                size += AddGacha(dataModel, showableGachasCount, gachaReadyCallback);
                showableGachasCount++;

                // Instantiates one item per frame.
                yield return null;
                currentGachaIndex++;
            }

            // Item initialization finishes asynchronously, so this waits until each created item
            // has reported ready.
            while (gachaReadyCount < showableGachasCount)
            {
                yield return null;
            }
        }

        // Scrolls back to the start and tells the listener the position is 0.
        _scrollableArea.Value = 0;
        if (model.scrollChangeAction != null) model.scrollChangeAction(0);

        if (callback != null)
        {
            callback(this);
        }

        // Applied after the callback, using the summed heights.
        _scrollableArea.ContentLength = size;
    }

    /// <summary>
    /// ガチャリストを綺麗にする
    /// (アニメーションしながら)
    /// </summary>
    /// <param name="callback"></param>
    private void ClearGachas(Action<BBGachaListPanel> callback = null)
    {
        StartCoroutine(ClearGachasCoroutine(callback));
    }

    /// <summary>
    /// ガチャリストを綺麗にしていくコルーチン
    /// (アニメーションしながら)
    /// </summary>
    private IEnumerator ClearGachasCoroutine(Action<BBGachaListPanel> callback = null)
    {
        int itemRemovedCount = 0;
        // Detaches the item from both the view hierarchy and the scroll layout before destroying
        // it, and counts it.
        Action<BBGachaListItem> removeAction = delegate (BBGachaListItem c)
        {
            RemoveView(c);
            _scrollableArea.ContentLayoutContainer.RemoveLayout(c.layout);
            GameObject.Destroy(c.gameObject);
            itemRemovedCount++;
        };

        foreach (BBGachaListItem controller in _items.Values)
        {
            // Items that are only initialized or already hidden are removed at once; others are
            // hidden without animation and removed in the Hide callback.
            if ((controller.state & (ViewState.Initialized | ViewState.Hidden)) != 0)
            {
                removeAction(controller);
            }
            else
            {
                controller.Hide(animate: false, callback: (AbstractViewController<BBGachaListItem.DataModel> c) =>
                {
                    removeAction(c as BBGachaListItem);
                });
            }
        }

        // _items is not changed until Clear below, so its Count stays the number of items to wait
        // for.
        while(itemRemovedCount < _items.Count)
        {
            yield return null;
        }
        
        _items.Clear();

        if (callback != null)
        {
            callback(this);
        }
    }
    
    /// <summary>
    /// ガチャリストにガチャを追加する
    /// </summary>
    /// <param name="gachaModel"></param>
    /// <param name="index">ガチャリストの配置する場所(どの位置に追加するか)</param>
    /// <param name="callback">成功した時に呼ばれるアクション</param>
    /// <returns>追加するアイテムの縦の幅</returns>
    private float AddGacha(BBGachaListItem.DataModel gachaModel, int index, Action<BBGachaListItem> callback = null)
    {
        //プレミアムガチャはでかいので。
        GameObject go;
        float height = 0;
        // Gem currency selects the larger premium prefab; any other currency selects the regular
        // one.
        if ((gachaModel.gachaOfferContents as GameBaseGachaModel).CurrencyType == GameGachaCurrencyType.Gem)
        {
            go = UnityEngine.Object.Instantiate(_premiumGachaPrefab) as GameObject;
        }
        else
        {
            go = UnityEngine.Object.Instantiate(_regularGachaPrefab) as GameObject;
        }

        BBGachaListItem gachaListItem = go.GetComponent<BBGachaListItem>();
        // The height comes from the item layout's bounds before the layout is placed in the
        // container.
        height = gachaListItem.layout.bMax.y - gachaListItem.layout.bMin.y;
        _scrollableArea.ContentLayoutContainer.AddLayoutAtIndex(gachaListItem.layout, tk2dUILayoutItem.FixedSizeLayoutItem(), index);
        gachaListItem.transform.localPosition = gachaListItem.transform.localPosition.NewZ(0);
        // Replaces any clickedAction the caller set, so clicks always route to this panel's
        // selection.
        gachaModel.clickedAction = delegate (BBGachaListItem c, Action cb)
        {
            SetSelectedGacha(c.model, cb);
        };
        
        gachaListItem.Initialize(gachaModel, delegate ()
        {
            if (callback != null)
            {
                // AddGacha is always given gachaReadyCallback here, so each item is shown without
                // animation before it is registered.
                gachaListItem.Show(animate: false);
                callback(gachaListItem);
            }
        });
        return height;
    }

    public class DataModel : ViewModel
    {
        public IList<BBGachaListItem.DataModel> gachaModels;
        /// <summary>
        /// Receives the new selection, which may be null, plus a completion callback.
        /// </summary>
        public Action<BBGachaListItem.DataModel, Action> selectedGachaChangeAction;
        public Action<float> scrollChangeAction;
    }
}
