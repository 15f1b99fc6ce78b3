/// <summary>
/// Names the Idle flow state; it adds no tick work beyond the base state's death checks.
/// </summary>
public class BattleResolvingFlowIdleState : BattleResolvingFlowState {
    // MARK: - Public variables

    public override BattleResolvingFlowStateType type {
        get {
            return BattleResolvingFlowStateType.Idle;
        }
    }
}
