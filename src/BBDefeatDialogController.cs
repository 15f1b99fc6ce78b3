/*
 * Runs a defeat dialog that, when shown, moves a state machine into a shield state built from the
 * model's wave numbers and discarded rewards; GoToDefeat moves it into a defeat state with
 * caller-supplied data. Initialization and showing each wait frame by frame until the state
 * machine reports completion. GiveUp and Revive forward to actions supplied in the model. Each
 * starts the button-group handler first and stops it when the action calls back, or at once when
 * there is no action.
 */
using UnityEngine;

public class BBDefeatDialogController : DialogController
{
    /// <summary>
    /// Holds the wave position and discarded rewards for the shield state, plus the give-up and
    /// revive actions. Each action receives a completion delegate, and the button handler is
    /// stopped only when the action invokes it.
    /// </summary>
    public new class DataModel : DialogController.DataModel
    {
        public int currentWave;
        public int waveCount;
        public System.Collections.Generic.IList<BaseReward> discardedRewards;
        public System.Action<System.Action<ServerUtilities.PuzzleEndResponse>> giveUpAction;
        public System.Action<System.Action> reviveAction;

        public override DialogType type { get { return DialogType.BBDefeatDialog; } }
        public override DialogSplitterType splitter { get { return DialogSplitterType.SemiTransparent; } }
    }

    /// <summary>
    /// Every argument is optional. With null actions, GiveUp and Revive finish immediately, and
    /// GiveUp passes a null response to its callback.
    /// </summary>
    public static DataModel CreateDataModel(int currentWave = 0, int waveCount = 0, System.Collections.Generic.IList<BaseReward> discardedRewards = null,
        System.Action<System.Action<ServerUtilities.PuzzleEndResponse>> giveUpAction = null, System.Action<System.Action> reviveAction = null)
    {
        return new DataModel
        {
            discardedRewards = discardedRewards,
            currentWave = currentWave,
            waveCount = waveCount,
            giveUpAction = giveUpAction,
            reviveAction = reviveAction
        };
    }

    /// <summary>
    /// The as-cast yields null when the base model is a different DataModel type. GoToShield then
    /// falls back to zero waves and no rewards.
    /// </summary>
    public new DataModel model { get { return base.model as DataModel; } }

    [SerializeField]
    private DefeatDialogStateMachine _stateMachine;

    [SerializeField]
    private DefeatDialogShieldController _shield;

    [SerializeField]
    private DefeatDialogDefeatController _defeat;

    private BBButtonGroupHandler _buttonGroup;

    protected override System.Collections.IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());

        // The handler is created here, so GiveUp and Revive must not be called before
        // initialization has run.
        _buttonGroup = gameObject.AddComponent("BBButtonGroupHandler") as BBButtonGroupHandler;

        // The exception argument is ignored, so any completion, failed or not, ends the wait
        // below.
        bool done = false;
        _stateMachine.Initialize(delegate (System.Exception e)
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
        yield return StartCoroutine(base.ShowPrimitive(animate));

        bool done = false;
        // Entering the shield state is part of showing, so the show does not finish until that
        // transition reports back.
        GoToShield(delegate (System.Exception e)
        {
            done = true;
        });

        while (!done)
        {
            yield return null;
        }
    }

    protected override System.Collections.IEnumerator HidePrimitive(bool animate)
    {
        bool shieldDone = false;
        // Both child hides are started before the wait loop so they can animate together. The base
        // hide runs only after the loop ends.
        _shield.Hide(delegate
        {
            shieldDone = true;
        },
        animate);

        bool defeatDone = false;
        _defeat.Hide(delegate
        {
            defeatDone = true;
        },
        animate);

        defeatDone = true;

        while (!shieldDone || !defeatDone)
        {
            yield return null;
        }

        yield return StartCoroutine(base.HidePrimitive(animate));
    }

    public void GoToShield(System.Action<System.Exception> callback = null)
    {
        // Each value falls back to 0 or null when there is no model, so the shield state can be
        // entered before a model is set.
        _stateMachine.GoTo(DefeatDialogStateType.Shield,
            new DefeatDialogStateData((model != null) ? model.currentWave : 0, (model != null) ? model.waveCount : 0, (model != null) ? model.discardedRewards : null),
            callback);
    }

    public void GoToDefeat(DefeatDialogStateData data, System.Action<System.Exception> callback = null)
    {
        _stateMachine.GoTo(DefeatDialogStateType.Defeat, data, callback);
    }

    /// <summary>
    /// Starts the button handler, then forwards to giveUpAction, and stops the handler and relays
    /// the response when the action calls back. Without an action it stops the handler at once and
    /// passes null. If the action never calls back, the handler stays started.
    /// </summary>
    public void GiveUp(System.Action<ServerUtilities.PuzzleEndResponse> callback = null)
    {
        _buttonGroup.StartHandler();

        if (model.giveUpAction != null)
        {
            model.giveUpAction(delegate (ServerUtilities.PuzzleEndResponse c)
            {
                _buttonGroup.StopHandler();

                if (callback != null)
                {
                    callback(c);
                }
            });
        }
        else if (callback != null)
        {
            _buttonGroup.StopHandler();

            callback(null);
        }
        else
        {
            _buttonGroup.StopHandler();
        }
    }

    /// <summary>
    /// Follows the same pattern as GiveUp but has no result value. The handler stays started until
    /// reviveAction invokes its completion delegate.
    /// </summary>
    public void Revive(System.Action callback = null)
    {
        _buttonGroup.StartHandler();

        if (model.reviveAction != null)
        {
            model.reviveAction(delegate ()
            {
                _buttonGroup.StopHandler();

                if (callback != null)
                {
                    callback();
                }
            });
        }
        else if (callback != null)
        {
            _buttonGroup.StopHandler();

            callback();
        }
        else
        {
            _buttonGroup.StopHandler();
        }
    }
}
