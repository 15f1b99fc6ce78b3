/*
 * Drives five map tutorial steps: welcome, more heroes, challenge your hero, more challenges and
 * go to evolution. Each notification builds a DialogData giving the HUD layout, which dungeon
 * event or HUD button the player must click, and whether the Map layout is restored afterwards. It
 * then hands that data to StartDialog, which applies the layout, wires the chosen button to
 * OnClick, and pushes the dialog once per step. OnClick closes the dialog, unhooks the HUD buttons
 * and marks the step Finished. For the restoring step it also switches back to the Map layout
 * after a delay. _currentData is shared by all these methods and is cleared when a step ends.
 */
using System.Collections;
using System.Collections.Generic;
using BridaFen.Common.Singleton;
using UnityEngine;
using GameDataModel.EnumTypes;

namespace Tutorial
{
    // Map tutorial logic
    public class MapTutorialModule : BaseTutorialModule
    {
        [SerializeField]
        Camera _mapCamera;

        [SerializeField]
        DungeonController _firstDungeon;
        [SerializeField]
        RegionController _regionController;

        /// <summary>
        /// Highlight targets keyed by highlight id, filled once in AfterAwake with the first
        /// dungeon and the HUD gacha and evolution buttons.
        /// </summary>
        private Dictionary<StepDataHighlight, GameObject> _objects;
        TutorialDialogController _dialogController;
        /// <summary>
        /// Taken from the first dungeon only for steps with a positive EventOrder, and dropped in
        /// OnClick.
        /// </summary>
        BBButton _firstDungeonButton;
        /// <summary>
        /// Step in progress, null between steps. A restoring step keeps it until delayRestore has
        /// read its Layout.
        /// </summary>
        DialogData _currentData;

        protected override void AfterAwake()
        {
            this._objects = new Dictionary<StepDataHighlight, GameObject>();
            this._objects.Add(StepDataHighlight.Map_FirstDungeon, this._firstDungeon.gameObject);
            // Requires BBFrontend's HUD and its buttons to exist when this module wakes.
            this._objects.Add(StepDataHighlight.Map_GachaBtn, HeavySingleton<BBFrontend>.instance.hud.gachaButton.gameObject);
            this._objects.Add(StepDataHighlight.Map_EvolveBtn, HeavySingleton<BBFrontend>.instance.hud.evoButton.gameObject);
            // switch to the fake push prep screen to make it appear as push prep instead map at first place
            this._regionController.SwitchToTutorialPushPrepScreen();
        }

        protected override int AreaID
        {
            get { return 1; }
        }

        /// <summary>
        /// Per-step settings read by StartDialog and OnClick.
        /// </summary>
        class DialogData
        {
            public HudController.Layout Layout;
            /// <summary>
            /// A value above zero selects that event on the first dungeon and makes the dungeon the
            /// click target. Zero or below, such as the -1 used by More Heroes and Go To Evolution,
            /// switches to the push prep screen and sets empty touch on the dungeon instead.
            /// </summary>
            public int EventOrder;
            public TutorialStepType Step;
            public bool UseGachaButton;
            public bool UseEvolutionButton;
            // restore back to Map layout when tutorial ends
            public bool Restore;
            /// <summary>
            /// Seconds passed to Invoke before delayRestore runs; Go To Evolution uses 2.
            /// </summary>
            public float DelayRestore;
        }

        protected override void OnTutorialNotification(TutorialStepType type)
        {
            Log.DebugNoTrace(">>>MapTutorialModule.OnTutorialNotification:: TutorialStepType = {0}", type);
            switch (type)
            {
                case TutorialStepType.TST_MAP_Welcome:
                    this.StartWelcome();
                    break;
                case TutorialStepType.TST_MAP_MoreHeroes:
                    this.StartMoreHeroes();
                    break;
                case TutorialStepType.TST_MAP_ChallengeYourHero:
                    this.StartCoroutine(this.StartChallengeYourHero());
                    break;
                case TutorialStepType.TST_MAP_MoreChallenges:
                    this.StartMoreChallenge();
                    break;
                case TutorialStepType.TST_MAP_GoToEvolution:
                    this.StartGoToEvolution();
                    break;
            }
        }

        #region Welcome
        void StartWelcome()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialMapNone;
            data.EventOrder = 1;
            data.Step = TutorialStepType.TST_MAP_Welcome;
            // Set as the region's default layout before StartDialog switches the HUD to it.
            this._regionController.ChangeDefaultLayout(data.Layout);

            this.StartDialog(data);
        }
        #endregion

        #region More Heroes
        void StartMoreHeroes()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialMapGacha;
            data.EventOrder = -1;
            data.Step = TutorialStepType.TST_MAP_MoreHeroes;
            data.UseGachaButton = true;

            this._regionController.ChangeDefaultLayout(data.Layout);
            this.StartDialog(data);
        }
        #endregion

        #region Challenge Hero
        IEnumerator StartChallengeYourHero()
        {
            // Waits until DialogManager reports no open dialogs, yielding waitZero on each pass.
            while (HeavySingleton<DialogManager>.instance.DialogCount > 0)
            {
                yield return CommonWaitForSeconds.waitZero;
            }
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialMapNone;
            data.EventOrder = 2;
            data.Step = TutorialStepType.TST_MAP_ChallengeYourHero;

            this._regionController.ChangeDefaultLayout(data.Layout);
            this.StartDialog(data);
        }
        #endregion

        #region More Free Challenges
        void StartMoreChallenge()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialMapNone;
            data.EventOrder = 3;
            data.Step = TutorialStepType.TST_MAP_MoreChallenges;

            this._regionController.ChangeDefaultLayout(data.Layout);
            this.StartDialog(data);
        }
        #endregion

        #region Evolution
        void StartGoToEvolution()
        {
            DialogData data = new DialogData();
            data.Layout = HudController.Layout.TutorialMapEvo;
            data.EventOrder = -1;
            data.Step = TutorialStepType.TST_MAP_GoToEvolution;
            data.UseEvolutionButton = true;
            data.Restore = true;
            data.DelayRestore = 2f;

            this._regionController.ChangeDefaultLayout(data.Layout);
            this.StartDialog(data);
        }
        #endregion

        void StartDialog(DialogData data)
        {
            this._currentData = data;
            if (HeavySingleton<BBFrontend>.instance.hud.currentLayout != this._currentData.Layout)
            {
                // Issues a replacement from each of Map, TutorialMapGacha and TutorialMapEvo to
                // the target layout, one call for each layout the HUD may be coming from.
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.Map, this._currentData.Layout);
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.TutorialMapGacha, this._currentData.Layout);
                HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(HudController.Layout.TutorialMapEvo, this._currentData.Layout);
            }

            // change the option for the icon/button that player can click
            if (this._currentData.EventOrder > 0)
            {
                // Example: Challenge Your Hero has EventOrder 2, so SelectDungeonEvent(2) is
                // called and the dungeon's BBButton routes clicks to OnClick.
                this._firstDungeon.SelectDungeonEvent(this._currentData.EventOrder);
                this._firstDungeonButton = this._firstDungeon.gameObject.GetComponent<BBButton>();
                this._firstDungeonButton.clickAsyncAction = this.OnClickAsync;
                this._firstDungeonButton.clickAction = this.OnClick;
            }
            else
            {
                this._regionController.SwitchToTutorialPushPrepScreen();
                this._firstDungeon.SwitchToEmptyTouch();                
            }
            // The HUD and dungeon buttons are wired before the Started check, so a repeat
            // notification re-attaches them without pushing a new dialog.
            if (this._currentData.UseGachaButton)
            {
                HeavySingleton<BBFrontend>.instance.hud.gachaButton.clickAsyncAction = this.OnClickAsync;
                HeavySingleton<BBFrontend>.instance.hud.gachaButton.clickAction = this.OnClick;
            }

            if (this._currentData.UseEvolutionButton)
            {
                HeavySingleton<BBFrontend>.instance.hud.evoButton.clickAsyncAction = this.OnClickAsync;
                HeavySingleton<BBFrontend>.instance.hud.evoButton.clickAction = this.OnClick;
            }

            if (TutorialMainController.StepState(this._currentData.Step) >= TutorialStepState.Started)
            {
                return;
            }
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Started);
            //Dialog
            TutorialDialogController.DataModel model = TutorialDialogController.CreateDataModel(this._currentData.Step, this._objects);
            // Steps that point at a HUD button use the frontend camera; dungeon steps use the
            // serialized map camera.
            if (this._currentData.UseEvolutionButton || this._currentData.UseGachaButton)
            {
                model._camera = HeavySingleton<BBFrontend>.instance.camera;
            }
            else
            {
                model._camera = this._mapCamera;
            }
            HeavySingleton<BBFrontend>.instance.PushTutorialDialog(model, c =>
                {
                    this._dialogController = c as TutorialDialogController;
                });
        }

        void OnClickAsync(BBButton button, System.Action asyncAction)
        {
            this.OnClick(button);
            if (asyncAction != null)
            {
                asyncAction();
            }
        }
        /// <summary>
        /// Shared by the dungeon button and the HUD gacha and evolution buttons; which of them is
        /// live depends on the current step's DialogData.
        /// </summary>
        void OnClick(BBButton button)
        {
            if (this._dialogController != null)
            {
                this._dialogController.Close();
                this._dialogController = null;
            }

            this._firstDungeonButton = null;

            // Covers a click after the step has ended and cleared _currentData. The dungeon button
            // keeps these handlers, because nothing here unhooks it.
            if (this._currentData == null)
            {
                return;
            }

            // clear the effect of icon/button options
            if (this._currentData.UseGachaButton)
            {
                HeavySingleton<BBFrontend>.instance.hud.gachaButton.clickAction = null;
                HeavySingleton<BBFrontend>.instance.hud.gachaButton.clickAsyncAction = null;
            }
            if (this._currentData.UseEvolutionButton)
            {
                HeavySingleton<BBFrontend>.instance.hud.evoButton.clickAction = null;
                HeavySingleton<BBFrontend>.instance.hud.evoButton.clickAsyncAction = null;
            }
            TutorialMainController.SetStepState(this._currentData.Step, TutorialStepState.Finished);
            if (this._currentData.Restore)
            {
                // for the last one, need to manually restore back to Map layout and layout change is with delay, 
                // otherwise it will cause corruption between dialog layout changing and layout replacement
                this._firstDungeon.SwitchToNormalTouch();
                this._regionController.SwitchToPushPrepScreen();
                // Invoke finds the method by name, so renaming delayRestore breaks the restore
                // without a compile error. _currentData stays set here because delayRestore reads
                // its Layout.
                Invoke("delayRestore", this._currentData.DelayRestore);
            }
            else
            {
                this._currentData = null;
            }
        }

        void delayRestore()
        {
            // Replaces the step's layout (TutorialMapEvo for Go To Evolution) with Map, passing
            // false as the third argument, then clears the step.
            HeavySingleton<BBFrontend>.instance.hud.ReplaceLayout(this._currentData.Layout, HudController.Layout.Map, false);
            this._currentData = null;
        }
    }
}
