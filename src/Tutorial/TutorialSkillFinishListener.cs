/*
 * Reports to the tutorial whenever a player skill resolves in battle. On wake it removes itself
 * once the tutorial is completed. Otherwise it collects the BattleResolvingFlowState components
 * found from its GameObject. While enabled, it listens to their onCommandDone events and raises
 * UAET_PlayerCharacterSkillTriggered for each SkillBattleCommand.
 */
using UnityEngine;

namespace Tutorial
{
    public class TutorialSkillFinishListener : MonoBehaviour
    {
        BattleResolvingFlowState[] _states;
        /// <summary>
        /// Keeps OnEnable and OnDisable from adding or removing the handler twice.
        /// </summary>
        private bool _isRegistered;

        void Awake()
        {
            if (TutorialMainController.IsTutorialCompleted)
            {
                Destroy(this);
                return;
            }

            // When this stays null, as it also does after the Destroy above, OnEnable and
            // OnDisable return early and nothing is subscribed.
            this._states = GameObjectExtensions.FindComponents<BattleResolvingFlowState>(this.gameObject);
            if (this._states == null)
            {
                Log.WarningNoTrace(">>>TutorialSkillFinishListener.Awake:: States Null");
                return;
            }
        }

        void OnEnable()
        {
            if (!this._isRegistered)
            {
                if (this._states == null)
                {
                    return;
                }
                int statesLength = this._states.Length;
                for (int i = 0; i < statesLength; i++)
                {
                    this._states[i].onCommandDone += onCommandResolved;
                }
                this._isRegistered = true;
            }
        }

        void OnDisable()
        {
            if (this._isRegistered)
            {
                if (this._states == null)
                {
                    return;
                }
                int statesLength = this._states.Length;
                for (int i = 0; i < statesLength; i++)
                {
                    this._states[i].onCommandDone -= onCommandResolved;
                }
                this._isRegistered = false;
            }
        }

        void onCommandResolved(BattleCommand command)
        {
            // Only skill commands count; any other resolved command is ignored.
            if (command is SkillBattleCommand)
            {
                TutorialMainController.RaiseUserAction(UserActionEventType.UAET_PlayerCharacterSkillTriggered);
            }
        }
    }
}
