/*
 * Fires the notifier's parameterless callback each time this object is enabled, if a notifier is
 * set.
 */
using UnityEngine;

public class BBPuzzleTutorialUseSkill : MonoBehaviour {
    [SerializeField]
    private SendMessageCBC notifier;

    private void OnEnable() {
        if (notifier != null) {
            notifier.ExecuteCallback();
        }
    }
}
