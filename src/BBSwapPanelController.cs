/*
 * Shows a deck character and a reserve character in two info panels and enables the confirm button
 * only when both characters are set. Initialization sets up both panels, then calls UpdateModel
 * and waits for it. UpdateModel rewrites each panel's character, sets the deck character as the
 * reserve panel's comparison, and reports once both panels are done. Show and hide start both
 * panels, run the base transition, then wait for the panels. Confirm and cancel delegate to
 * actions from the model, passing this panel and an optional completion callback.
 */
using UnityEngine;

public class BBSwapPanelController : AbstractViewController<BBSwapPanelController.DataModel>
{
    public class DataModel : ViewModel
    {
        public UserProfile profile;
        public UserCharacter deckCharacter;
        public UserCharacter reserveCharacter;
        /// <summary>
        /// Each action receives this panel and the caller's optional callback; calling that
        /// callback is left to the action.
        /// </summary>
        public System.Action<BBSwapPanelController, System.Action> confirmAction;
        public System.Action<BBSwapPanelController, System.Action> cancelAction;
    }

    public static DataModel CreateDataModel(UserProfile profile,
        UserCharacter deckCharacter = null, UserCharacter reserveCharacter = null,
        System.Action<BBSwapPanelController, System.Action> confirmAction = null,
        System.Action<BBSwapPanelController, System.Action> cancelAction = null)
    {
        return new DataModel
            {
                profile = profile,
                deckCharacter = deckCharacter,
                reserveCharacter = reserveCharacter,
                confirmAction = confirmAction,
                cancelAction = cancelAction
            };
    }

    public new DataModel model { get { return base.model; } }

    [SerializeField] private BBSwapCharacterInfoPanelController _deckInfo;
    [SerializeField] private BBSwapCharacterInfoPanelController _reserveInfo;
    [SerializeField] private ViewController _confirmButtonContext;
    [SerializeField] private BBButton _confirmButton;

    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        bool deckInfoDone = false;
        _deckInfo.Initialize
            (
                BBSwapCharacterInfoPanelController.CreateDataModel(model.profile, model.deckCharacter),
                delegate
                {
                    deckInfoDone = true;
                }
            );

        bool reserveInfoDone = false;
        _reserveInfo.Initialize
            (
                BBSwapCharacterInfoPanelController.CreateDataModel(model.profile, model.reserveCharacter, model.reserveCharacter),
                delegate
                {
                    reserveInfoDone = true;
                }
            );

        // Both child initializations run at the same time. UpdateModel runs only after both
        // finish, because it checks each child's model to decide whether to update it.
        while (!deckInfoDone || !reserveInfoDone)
        {
            yield return null;
        }

        bool done = false;
        UpdateModel(delegate(BBSwapPanelController c)
        {
            done = true;
        });

        while (!done)
        {
            yield return null;
        }
    }

    protected override System.Collections.IEnumerator ShowPrimitive(bool animate)
    {
        bool deckInfoDone = false;
        _deckInfo.Show
            (
                delegate
                {
                    deckInfoDone = true;
                },
                animate
            );

        bool reserveInfoDone = false;
        _reserveInfo.Show
            (
                delegate
                {
                    reserveInfoDone = true;
                },
                animate
            );

        // The base show runs while the children animate, and the method ends only once the
        // children have also finished.
        yield return StartCoroutine(base.ShowPrimitive(animate));

        while (!deckInfoDone || !reserveInfoDone)
        {
            yield return null;
        }
    }

    protected override System.Collections.IEnumerator HidePrimitive(bool animate)
    {
        bool deckInfoDone = false;
        _deckInfo.Hide
            (
                delegate
                {
                    deckInfoDone = true;
                },
                animate
            );

        bool reserveInfoDone = false;
        _reserveInfo.Hide
            (
                delegate
                {
                    reserveInfoDone = true;
                },
                animate
            );

        yield return StartCoroutine(base.HidePrimitive(animate));

        while (!deckInfoDone || !reserveInfoDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Calls back once both info panels are accounted for, either through their UpdateModel
    /// completion or immediately when a panel has no model. Example: if the deck panel has no
    /// model, its flag is set at once and the callback fires when the reserve panel finishes.
    /// </summary>
    public void UpdateModel(System.Action<BBSwapPanelController> callback = null)
    {
        bool deckInfoDone = false;
        bool reserInfoDone = false;

        System.Action<BBSwapCharacterInfoPanelController> infoCompletionCallback = delegate(BBSwapCharacterInfoPanelController c)
        {
            // The shared callback tells the panels apart by reference; a controller that is
            // neither panel sets no flag.
            if (c == _deckInfo)
            {
                deckInfoDone = true;
            }
            else if (c == _reserveInfo)
            {
                reserInfoDone = true;
            }

            if (deckInfoDone && reserInfoDone && (callback != null))
            {
                callback(this);
            }
        };

        if (_deckInfo.model != null)
        {
            _deckInfo.model.character = model.deckCharacter;
            _deckInfo.UpdateModel(infoCompletionCallback);
        }
        else
        {
            infoCompletionCallback(_deckInfo);
        }

        if (_reserveInfo.model != null)
        {
            _reserveInfo.model.character = model.reserveCharacter;
            // The reserve panel compares against the current deck character, so changing
            // deckCharacter needs a call to UpdateModel to refresh both panels.
            _reserveInfo.model.versusCharacter = model.deckCharacter;
            _reserveInfo.UpdateModel(infoCompletionCallback);
        }
        else
        {
            infoCompletionCallback(_reserveInfo);
        }

        // The button state is set synchronously, so it can change before the panels have finished
        // updating.
        _confirmButtonContext.SetButtonEnabled(_confirmButton, (model.deckCharacter != null) && (model.reserveCharacter != null));
    }

    public void Confirm()
    {
        ConfirmAsync();
    }

    /// <summary>
    /// When there is no model or no confirmAction, nothing happens and the callback is never
    /// invoked.
    /// </summary>
    public void ConfirmAsync(System.Action callback = null)
    {
        if ((model != null) && (model.confirmAction != null))
        {
            model.confirmAction(this, callback);
        }
    }

    public void Cancel()
    {
        CancelAsync();
    }
    /// <summary>
    /// When there is no model or no cancelAction, nothing happens and the callback is never
    /// invoked.
    /// </summary>
    public void CancelAsync(System.Action callback = null)
    {
        if ((model != null) && (model.cancelAction != null))
        {
            model.cancelAction(this, callback);
        }
    }
}
