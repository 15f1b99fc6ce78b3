/*
 * Describes one prefab read from a JSON record: a name, a type, the id of the asset bundle that
 * holds it and the prefab's name inside that bundle. The constructor hands the record to
 * GameBaseModel and reads the fields, defaulting to string.Empty or 0. AssetBundle resolves the
 * string bundle id through the controller's asset-bundle table on each read. Prefab casts the type
 * number to PrefabType.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GamePrefabModel : GameBaseModel
    {
        #region private variables
        
        private string _assetBundleId;
        private string _name;
        private int _version;
        /// <summary>
        /// This is kept separate from _name, and this class does not check that the two agree or
        /// that the bundle contains this name.
        /// </summary>
        private string _assetBundlePrefabName;
        private int _type;

        #endregion private variables

        #region constructor

        public GamePrefabModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _assetBundleId = data.Contains(GameDataModel.Metas.MetaPrefabModel.meta_asset_bundle_id)
                ? data.GetObject(GameDataModel.Metas.MetaPrefabModel.meta_asset_bundle_id).GetString
                : string.Empty;
            _name = data.Contains(GameDataModel.Metas.MetaPrefabModel.meta_name)
                ? data.GetObject(GameDataModel.Metas.MetaPrefabModel.meta_name).GetString
                : string.Empty;
            _version = data.Contains(GameDataModel.Metas.MetaPrefabModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaPrefabModel.meta_version).GetInt
                : 0;
            _assetBundlePrefabName = data.Contains(GameDataModel.Metas.MetaPrefabModel.meta_asset_bundle_prefab_name)
                ? data.GetObject(GameDataModel.Metas.MetaPrefabModel.meta_asset_bundle_prefab_name).GetString
                : string.Empty;
            _type = data.Contains(GameDataModel.Metas.MetaPrefabModel.meta_type)
                ? data.GetObject(GameDataModel.Metas.MetaPrefabModel.meta_type).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public string AssetBundleId { get { return _assetBundleId; } }
        public string Name { get { return _name; } }
        public int Version { get { return _version; } }
        public string AssetBundlePrefabName { get { return _assetBundlePrefabName; } }
        public int Type { get { return _type; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public GameAssetBundleModel AssetBundle
        {
            get
            {
                // There is no caching here, unlike Style in the store models. With a missing key,
                // the lookup receives string.Empty.
                return GameDataModelController.AssetBundle.GetModel(_assetBundleId);
            }
        }

        public GameDataModel.EnumTypes.PrefabType Prefab
        {
            get
            {
                // This cast is unchecked, so undefined type numbers pass through as unnamed enum
                // values and a missing key gives 0.
                return (GameDataModel.EnumTypes.PrefabType)_type;
            }
        }

        #endregion logic properties
    }
}
