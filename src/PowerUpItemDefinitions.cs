/*
 * Maps each piece type to the icon clip name that PowerUpItemController plays, using a serialized
 * list of pairs that the overrides expose by index and count.
 */
using System.Collections.Generic;

using UnityEngine;

public class PowerUpItemDefinitions : EditorFriendlyDictionary<BBPieceType, string> {
    [SerializeField]
    protected List<PiecePair> definitions;

    [System.Serializable]
    protected class PiecePair : MyPair<BBPieceType, string> {}

    protected override MyPair<BBPieceType, string> getValueAt(int index) {
        return definitions[index];
    }

    protected override int getCount() {
        return definitions.Count;
    }

    protected override string getDefaultValue() {
        return null;
    }

    /// <summary>
    /// Clears and drops the list, so the index and count overrides can't be used after this runs.
    /// </summary>
    protected override void onFinish() {
        definitions.Clear();
        definitions = null;
    }
};
