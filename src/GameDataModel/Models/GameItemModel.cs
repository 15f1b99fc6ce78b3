/*
 * Holds one item definition read from a JSON record, building on GameBaseLocalizationModel rather
 * than GameBaseModel. The constructor lets the base read its part of the record, then reads an
 * enabled flag, version, type and subtype, defaulting to false or 0. ItemCategory and
 * ItemSubCategory expose type and subtype as enums by direct casts.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameItemModel : GameBaseLocalizationModel
    {
        #region private variables
        
        private bool _isEnabled;
        private int _version;
        private int _type;
        private int _subType;

        #endregion private variables

        #region constructor

        public GameItemModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // A record without this key yields false, so an item reports as enabled only when its
            // record carries the flag as true.
            _isEnabled = data.Contains(GameDataModel.Metas.MetaItemModel.meta_is_enabled)
                ? data.GetObject(GameDataModel.Metas.MetaItemModel.meta_is_enabled).GetBoolean
                : false;
            _version = data.Contains(GameDataModel.Metas.MetaItemModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaItemModel.meta_version).GetInt
                : 0;
            _type = data.Contains(GameDataModel.Metas.MetaItemModel.meta_type)
                ? data.GetObject(GameDataModel.Metas.MetaItemModel.meta_type).GetInt
                : 0;
            _subType = data.Contains(GameDataModel.Metas.MetaItemModel.meta_sub_type)
                ? data.GetObject(GameDataModel.Metas.MetaItemModel.meta_sub_type).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public bool IsEnabled { get { return _isEnabled; } }
        public int Version { get { return _version; } }
        public int Type { get { return _type; } }
        public int SubType { get { return _subType; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public GameDataModel.EnumTypes.ItemType ItemCategory
        {
            get
            {
                // This cast is unchecked; a missing type key gives the enum value 0.
                return (GameDataModel.EnumTypes.ItemType)_type;
            }
        }

        public GameDataModel.EnumTypes.ItemSubType ItemSubCategory
        {
            get
            {
                // This cast is independent of ItemCategory, and nothing here checks that the
                // subtype fits the type.
                return (GameDataModel.EnumTypes.ItemSubType)_subType;
            }
        }

        #endregion logic properties
    }
}
