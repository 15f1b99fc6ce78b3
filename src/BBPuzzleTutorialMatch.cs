/*
 * On each enable, passes every configured piece pair to the notifier's callback in array order.
 * Does nothing when no notifier is set.
 */
using UnityEngine;

public class BBPuzzleTutorialMatch : MonoBehaviour {
    [SerializeField]
    private SendMessageCBC notifier;
    [SerializeField]
    private IntIntPair[] piecesToEnable;

    private void OnEnable() {
        if (notifier != null) {
            for(int i = 0; i < piecesToEnable.Length; i++) {
                notifier.ExecuteCallbackWithParam(piecesToEnable[i]);
            }
        }
    }
}
