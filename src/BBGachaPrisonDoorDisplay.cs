/*
 * Sets the tk2dSprite on the same object to the door graphic for the rarity chosen in the
 * inspector when the object awakes; SetSprite can switch it later.
 */
using GameDataModel.Models;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class BBGachaPrisonDoorDisplay : MonoBehaviour
{
    [SerializeField]
    private DoorType type;

    public enum DoorType
    {
        COMMON,
        UNCOMMON,
        RARE,
    }

    public static Dictionary<DoorType, string> doorAssets = new Dictionary<DoorType, string>
    {
        { DoorType.COMMON, "BB_Puzzle_Gacha_Door_Common" },
        { DoorType.UNCOMMON, "BB_Puzzle_Gacha_Door_Uncommon" },
        { DoorType.RARE, "BB_Puzzle_Gacha_Door_Rare" },
    };

    void Awake()
    {
        SetSprite(type);
    }

    public void SetSprite(DoorType type)
    {
        // Looks up the sprite name by door type from the shared doorAssets table.
        GetComponent<tk2dSprite>().SetSprite(doorAssets[type]);
    }
}
