/*
 * Shows one power-up entry: its name, an icon animation chosen by piece type, and two counts. One
 * is the stock left after the chosen amount; the other is the chosen amount itself.
 */
using UnityEngine;

public class PowerUpItemController : MonoBehaviour {
    [SerializeField]
    private tk2dTextMesh powerUpNameText;

    [SerializeField]
    private tk2dTextMesh inventoryQuantityText;
    [SerializeField]
    private tk2dTextMesh selectedText;

    [SerializeField]
    private tk2dSpriteAnimator iconAnimation;

    [SerializeField]
    private PowerUpItemDefinitions defs;

    private int inventoryQuantity;

    private int _toUseQuantity;
    /// <summary>
    /// Clamps to 0..inventoryQuantity, so with 3 in stock a value of 5 is stored as 3 and -1 as 0.
    /// </summary>
    public int QuantityToUse {
        get { return _toUseQuantity; }
        private set {
            if (value < 0) {
                _toUseQuantity = 0;
            } else if (value > inventoryQuantity) {
                _toUseQuantity = inventoryQuantity;
            } else {
                _toUseQuantity = value;
            }
        }
    }

    void Start() {
        updateQuantities();
    }

    /// <summary>
    /// Only stores the count. The labels are written by updateQuantities, which Start calls once,
    /// so set this before Start for it to show.
    /// </summary>
    public void SetInventoryQuantity(int quantity) {
        inventoryQuantity = quantity;
    }

    public void SetDisplayName(string text) {
        powerUpNameText.text = text;
        powerUpNameText.Commit();
    }

    public void SetPieceType(BBPieceType pieceType) {
        // Piece types missing from defs hide the icon and log a warning instead of playing a clip.
        if(defs.ContainsKey(pieceType)) {
            iconAnimation.gameObject.SetActive(true);
            iconAnimation.Play(defs[pieceType]);
        } else {
            Log.Warning(">>>PowerUpItemController.SetPieceType:: No Type Allowed Type=" + pieceType);
            iconAnimation.gameObject.SetActive(false);
        }
    }

    void updateQuantities() {
        // Shows stock minus the chosen amount, e.g. 5 in stock with 2 chosen shows 3.
        inventoryQuantityText.text = "" + (inventoryQuantity - _toUseQuantity);
        inventoryQuantityText.Commit();

        selectedText.text = "" + _toUseQuantity;
        selectedText.Commit();
    }
};
