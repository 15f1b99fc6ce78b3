/*
 * Ready state of the skill icon. After its enter transition it listens to the model and returns to
 * the skill counter state when the min level is reached. Exit unsubscribes before the exit
 * transition plays.
 */
using System;
using BridaFen.Animations.Player.Base;

public class SkillViewSkillReadyState : SkillViewState
{
	public override SkillViewStateType type {
		get { return SkillViewStateType.SkillReady; }
	}

	protected override void EnterPrimitive (SkillViewState from, Action<Exception> callback)
	{
		this.PlayEnterTransition(from, () => {
			this.controller.model.Subscribe(OnNotification);
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	protected override void ExitPrimitive (SkillViewState to, Action<Exception> callback)
	{
		this.controller.model.Unsubscribe(OnNotification);
		this.PlayExitTransition(to, () => {
			if (callback != null) {
				callback(null);
			}
		});
	}
	
	void OnNotification(DataModelNotificationType type) {
		// Together with the counter state's max-level switch, this makes the icon alternate
		// between counter and ready as the skill fills and empties.
		switch(type) {
		case DataModelNotificationType.SkillMinLevelReached:
			this.controller.GoToSkillCounter();
			break;
		}
	}
}
