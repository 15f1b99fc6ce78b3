/*
 * Shows the skill-ready effects for a unit's class. SetData records the class and creates and
 * preloads a main Spine player and a flash Spine player, each only while its field is null. Each
 * time the object is enabled, the main player plays the class's start clip and then the flash
 * player plays "skill_ready".
 */
using UnityEngine;
using LinqTools;
using BridaFen.Animations.Player;
using BridaFen.Animations.Player.Base;

public class SkillViewReadyIconController : MonoBehaviour
{
	[SerializeField]GameObjectInstantiator _effectPrefab;
	[SerializeField]GameObjectInstantiator _flashEffectPrefab;
	GenericSpineAnimationPlayer _player;
	GenericSpineAnimationPlayer _flashEffectPlayer;
	
	UnitConstants.UnitClass _currentClass;

	public void SetData(UnitData data) {
		_currentClass = data.UnitClass;
		// For class None the stored class is still updated, but no players are created.
		if (_currentClass == UnitConstants.UnitClass.None) {
			return;
		}
		
		if (_player == null && _effectPrefab.CanInstantiate()) {
			_effectPrefab.oneInstance = true;
			_player = _effectPrefab.GetInstanceComponent<GenericSpineAnimationPlayer>();
			_player.transform.Zero();
			_player.PreloadSpineData();
		}
		
		if (_flashEffectPlayer == null && _flashEffectPrefab.CanInstantiate()) {
			_flashEffectPrefab.oneInstance = true;
			_flashEffectPlayer = _flashEffectPrefab.GetInstanceComponent<GenericSpineAnimationPlayer>();
			_flashEffectPlayer.transform.Zero();
			_flashEffectPlayer.PreloadSpineData();
		}
	}
	
	void OnEnable() {
		if (_player != null) {
			// The clip name is the class full name plus "_start", so a full name X plays
			// "X_start".
			_player.PlayByName(_currentClass.FullName() + "_start", () => {
				if (_flashEffectPlayer != null) {
					_flashEffectPlayer.PlayByName("skill_ready");
				}
			});
		}
	}
}
