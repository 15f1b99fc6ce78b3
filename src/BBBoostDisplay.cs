/*
 * Shows the icon for a boost item on the attached tk2dSprite. It looks up the item's string id in
 * a fixed table of sprite names. The icon is set only when the game data store also knows the id.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class BBBoostDisplay : MonoBehaviour
{
    [SerializeField] tk2dSprite sprite;

    public tk2dSprite boostSprite
    {
        get { return sprite; }
    }

    /// <summary>
    /// Keys are item ids kept as strings and matched exactly against GameItemModel.Id; values are
    /// tk2d sprite names passed to SetSprite.
    /// </summary>
    static Dictionary<string, string> boostIcons = new Dictionary<string, string>(){
        {"1011","Asset_Icon_Boost_Attack_Bronze"},
        {"1012","Asset_Icon_Boost_Attack_Silver"},
        {"1013","Asset_Icon_Boost_Attack_Gold"},
        {"1021","Asset_Icon_Boost_HP_Bronze"},
        {"1022","Asset_Icon_Boost_HP_Silver"},
        {"1023","Asset_Icon_Boost_HP_Gold"},
        {"1031","Asset_Icon_Boost_Charge_Bronze"},
        {"1032","Asset_Icon_Boost_Charge_Silver"},
        {"1033","Asset_Icon_Boost_Charge_Gold"},
        {"1040","Asset_Icon_Boost_Dragon"},
        {"1050","Asset_Icon_Boost_MaxStats"},
        {"1060","Asset_Icon_Boost_RemoveColour"},
        {"1070","Asset_Icon_Boost_MinusOneMatch"},
        {"1080","Asset_Icon_Boost_MinusOneMatch"},
        {"1090","Asset_Icon_Boost_Hint"}
    };

    void Awake()
    {
    }

    public void SetIcon(GameDataModel.Models.GameItemModel boost) 
    {
        // int.Parse throws a FormatException if the id is not numeric, so every boost id must be
        // an integer string.
        GameDataModel.Models.GameStoreModel boostModel = 
            GameDataModel.GameDataModelController.Store.GetModelByObjectId(int.Parse(boost.Id));
        
        if (boostModel != null)
        {
            // The dictionary indexer throws KeyNotFoundException for an id the store knows but the
            // table lacks; if the store returns null, the sprite keeps its previous icon.
            sprite.SetSprite(boostIcons[boost.Id]);
        }
    }
}
