/*
 * Fills three character panels, and the combo panel under each, from a player's first three units.
 * It then reports back once all panels are ready, and again once the combo animations finish.
 * UpdateModel starts all three pairs together and polls their flags each frame. Every combo panel
 * is handed OnAnimationComplete, which bumps a shared counter and fires the model's
 * onAnimationsCompleted when the count reaches the unit total.
 */
using System.Collections;
using UnityEngine;

public class BBPuzzleCharacterTeamController : AbstractViewController<BBPuzzleCharacterTeamController.DataModel>
{
    [SerializeField]
    private TweenParamsContainer _param;

    [SerializeField]
    private BBCharacterInfoController _character1;

    [SerializeField]
    private BBPuzzleCharacterInfoCombos _combosCharacter1;

    [SerializeField]
    private BBCharacterInfoController _character2;

    [SerializeField]
    private BBPuzzleCharacterInfoCombos _combosCharacter2;

    [SerializeField]
    private BBCharacterInfoController _character3;

    [SerializeField]
    private BBPuzzleCharacterInfoCombos _combosCharacter3;

    /// <summary>
    /// Counts animation completions across all three combo panels; it is never reset, so it keeps
    /// growing across UpdateModel calls.
    /// </summary>
    private int completedAnimations;

    /// <summary>
    /// onAnimationsCompleted may be null, since OnAnimationComplete checks it before calling.
    /// </summary>
    public static BBPuzzleCharacterTeamController.DataModel CreateDataModel(UserProfile profile, BasePlayerController player, int comboCount, System.Action onAnimationsCompleted)
    {
        return new BBPuzzleCharacterTeamController.DataModel
        {
            profile = profile,
            player = player,
            comboCount = comboCount,
            onAnimationsCompleted = onAnimationsCompleted,
        };
    }

    public DataModel model
    {
        get { return base.model; }
    }

    protected override IEnumerator InitializePrimitive()
    {
        yield return StartCoroutine(base.InitializePrimitive());
        // Holds initialization open until UpdateModel's callback runs, so the view counts as
        // initialized only once every panel is ready.
        var done = false;
        UpdateModel(_ => { done = true; });
        while (!done)
            yield return null;
    }

    public void UpdateModel(System.Action<BBPuzzleCharacterTeamController> callback = null)
    {
        StartCoroutine(UpdateModelCoroutine(callback));
    }

    private IEnumerator UpdateModelCoroutine(System.Action<BBPuzzleCharacterTeamController> callback = null)
    {
        // Each pair initializes in two steps: the character panel first, then, from its completion
        // callback, the combo panel built from the same unit. Only after both steps does the pair
        // register its views and set its flag. The pairs may finish in any order, and indexes 0 to
        // 2 require at least three units.
        var character1Done = false;
        _character1.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, model.player.units[0].model.model, null, null, null), () =>
        {
            _combosCharacter1.Initialize(
                    BBPuzzleCharacterInfoCombos.CreateDataModel(model.player.units[0], model.comboCount, OnAnimationComplete),
                    () =>
                    {
                        AddView(_combosCharacter1);
                        AddView(_character1);
                        character1Done = true;
                    });
        });

        var character2Done = false;
        _character2.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, model.player.units[1].model.model, null, null, null), () =>
        {
            _combosCharacter2.Initialize(
                    BBPuzzleCharacterInfoCombos.CreateDataModel(model.player.units[1], model.comboCount, OnAnimationComplete),
                    () =>
                    {
                        AddView(_combosCharacter2);
                        AddView(_character2);
                        character2Done = true;
                    });
        });

        var character3Done = false;
        _character3.Initialize(BBCharacterInfoController.CreateDataModel(model.profile, model.player.units[2].model.model, null, null, null), () =>
        {
            _combosCharacter3.Initialize(
                    BBPuzzleCharacterInfoCombos.CreateDataModel(model.player.units[2], model.comboCount, OnAnimationComplete),
                    () =>
                    {
                        AddView(_combosCharacter3);
                        AddView(_character3);
                        character3Done = true;
                    });
        });

        // Polls once per frame; if any pair never completes, the callback below never runs.
        while (!character1Done || !character2Done || !character3Done)
            yield return null;

        if (callback != null)
            callback(this);
    }

    private void OnAnimationComplete()
    {
        ++this.completedAnimations;
        // With three units, the third completion fires onAnimationsCompleted; because the test is
        // >= and the counter is not reset, each later completion fires it again.
        if (this.completedAnimations >= this.model.player.units.Count
            && this.model.onAnimationsCompleted != null)
        {
            this.model.onAnimationsCompleted();
        }
    }

    #region Model

    public class DataModel : ViewModel
    {
        public UserProfile profile;
        public BasePlayerController player;
        public int comboCount;
        public System.Action onAnimationsCompleted;
    }

    #endregion
}
