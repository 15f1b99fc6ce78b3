/*
 * Makes a unit selectable as a target. ShowRPS records how an attacker's class matches this unit's
 * class. Show enables the collider and input handler and starts the animation for that matchup.
 * Hide ends that animation, and Selected plays the selection version. onTargetClicked plays a
 * sound and calls Target on the parent UnitController.
 */
using UnityEngine;

using GameDataModel.EnumTypes;

public class UnitTargetController : MonoBehaviour {
	[SerializeField]
	private GameObjectInstantiator targetAnimationGameObject;
	
	private InputHandlerComponent _inputHandler;
	private UnitController _unitController;
	
	private UnitTargetAnimationController _targetAnimationController;
	private BoxCollider myCollider;
	/// <summary>
	/// Keeps its default value until ShowRPS sets it, so Show reads that default if ShowRPS has not
	/// run.
	/// </summary>
	private RPSType rpsType;
	
	/// <summary>
	/// Guards Hide so that ending the animation and disabling input happen only after a Show.
	/// </summary>
	private bool showing = false;
	
	private void Start(){
		_targetAnimationController = targetAnimationGameObject.GetInstanceComponent<UnitTargetAnimationController>();
	}
	
	
	/// <summary>
	/// The collider and input start disabled so the unit cannot be clicked before Show; Awake runs
	/// before Start, which looks up the animation controller.
	/// </summary>
	private void Awake () {
		_inputHandler = GetComponent<InputHandlerComponent>();
		myCollider = GetComponent<BoxCollider>();
		
		myCollider.enabled = false;
		_inputHandler.enabled = false;
		
		_unitController = GetComponentInParent<UnitController>();
	}
	
	private UnitTargetAnimationController targetAnimationController {
		get {
			return _targetAnimationController;
		}
	}

	public void Show (bool isSkill){
		if (myCollider != null) myCollider.enabled = true;
		if (targetAnimationGameObject.CanInstantiate()){
			targetAnimationGameObject.GetInstance().SetActive(true);
		}
		// For example, a Stronger result from ShowRPS starts the crit animation; any value outside
		// the three named cases falls back to neutral.
		switch (rpsType){
		case RPSType.None:
			targetAnimationController.StartNeutral(isSkill, null);
			break;
		case RPSType.Stronger:
			targetAnimationController.StartCrit(isSkill, null);
			break;
		case RPSType.Weaker:
			targetAnimationController.StartResist(isSkill, null);
			break;
		default:
			targetAnimationController.StartNeutral(isSkill, null);
			break;
		}
		showing = true;
		
		_inputHandler.enabled = true;
		
	}
	
	public void Hide(){
		if (showing) {
			showing = false;
			if (myCollider != null) myCollider.enabled = false;
			// Unlike Show there is no default branch, so a value outside the three cases ends no
			// animation, though the collider and input are still disabled.
			switch (rpsType){
			case RPSType.None:
				targetAnimationController.EndNeutral();
				break;
			case RPSType.Stronger:
				targetAnimationController.EndCrit();
				break;
			case RPSType.Weaker:
				targetAnimationController.EndResist();
				break;
			}

			_inputHandler.enabled = false;
		}
	}
	public void Selected(System.Action callback){
		// This does not check showing; if no animation controller was found in Start, nothing
		// plays and the callback is not passed on.
		if (targetAnimationController != null) {
			switch (rpsType){
			case RPSType.None:
				targetAnimationController.SelectedNeutral(callback);
				break;
			case RPSType.Stronger:
				targetAnimationController.SelectedCrit(callback);
				break;
			case RPSType.Weaker:
				targetAnimationController.SelectedResist(callback);
				break;
			}
		}		
	}
	
	private void onTargetClicked() {
		AudioController.PlaySFX(SFXClipType.TargetSelect);
		_unitController.Target();
	}
	
	/// <summary>
	/// Call this before Show, because Show picks its animation from rpsType.
	/// </summary>
	public void ShowRPS(UnitController attacker){
		rpsType = GameDataModel.GameDataModelController.ClassAdvantage.GetRPSType(attacker.model.UnitClass, _unitController.model.UnitClass);
	}
}
