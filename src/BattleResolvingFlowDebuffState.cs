/// <summary>
/// Runs one Debuff-phase command from the data per tick, with the command's source as the acting
/// unit, and advances to the battle step once the data returns no command.
/// </summary>
public class BattleResolvingFlowDebuffState : BattleResolvingFlowState {
    // MARK: - Public variables

    public override BattleResolvingFlowStateType type {
        get {
            return BattleResolvingFlowStateType.Debuff;
        }
    }

    protected override void TickPrimitive() {
        BattleCommand command = data.GetNextCommand(BattleCommandPhaseType.Debuff, null);
        if (command != null) {
            PerformAction(command, (e) => {
                if (e != null) {
                    Log.Error("DebuffPhase error: {0}", e);
                }
            });
        } else {
            if (verbose) {
                Log.Info("Debuff phase completed!");
            }
            controller.AdvanceToBattle();
        }
    }
}
