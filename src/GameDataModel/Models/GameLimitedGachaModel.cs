/*
 * Pairs a base gacha id with a maximum amount and a version, read from a JSON record after
 * GameBaseModel processes it, with 0 for any missing key. The values are stored once and exposed
 * read-only, and the base gacha id is not resolved to a model here.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameLimitedGachaModel : GameBaseModel
    {
        #region private variables
        
        private int _baseGachaId;
        private int _version;
        private int _maxAmount;

        #endregion private variables

        #region constructor

        public GameLimitedGachaModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // This is kept as a plain id. A record lacking it gives 0, and nothing here checks
            // that a gacha with that id exists.
            _baseGachaId = data.Contains(GameDataModel.Metas.MetaLimitedGachaModel.meta_base_gacha_id)
                ? data.GetObject(GameDataModel.Metas.MetaLimitedGachaModel.meta_base_gacha_id).GetInt
                : 0;
            _version = data.Contains(GameDataModel.Metas.MetaLimitedGachaModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaLimitedGachaModel.meta_version).GetInt
                : 0;
            // A missing key gives 0, which this class does not distinguish from an explicit limit
            // of 0.
            _maxAmount = data.Contains(GameDataModel.Metas.MetaLimitedGachaModel.meta_max_amount)
                ? data.GetObject(GameDataModel.Metas.MetaLimitedGachaModel.meta_max_amount).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int BaseGachaId { get { return _baseGachaId; } }
        public int Version { get { return _version; } }
        public int MaxAmount { get { return _maxAmount; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties
        #endregion logic properties
    }
}
