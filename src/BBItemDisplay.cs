/*
 * Maps an item subtype to a sprite name and sets it on this object's tk2dSprite, which Awake
 * caches before either SetIcon overload uses it.
 */
using System.Collections.Generic;
using UnityEngine;
using GameDataModel.EnumTypes;
using GameDataModel.Models;

[RequireComponent(typeof(tk2dSprite))]
public class BBItemDisplay : MonoBehaviour
{

    private tk2dSprite sprite;

    /// <summary>
    /// Only two subtypes are mapped; any other subtype makes the lookup throw KeyNotFoundException.
    /// </summary>
    static Dictionary<ItemSubType, string> itemIcons = new Dictionary<ItemSubType, string>()
    {
        {ItemSubType.STAMINA_REFILL, "Asset_Item_Stamina_257"},
        {ItemSubType.CONTINUE, "Asset_Item_Panacea_257"},
    };

    void Awake()
    {
        sprite = GetComponent<tk2dSprite>();
    }

    public void SetIcon(GameItemModel item) {
        sprite.SetSprite(itemIcons[item.ItemSubCategory]);
    }

    public void SetIcon(ItemSubType subType) {
        sprite.SetSprite(itemIcons[subType]);
    }

}
