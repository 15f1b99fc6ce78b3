/*
 * Represents one weighted character entry in a gacha pool, read from a JSON record. After
 * GameBaseModel takes the record, the constructor reads the character id, integer weight, float
 * probability, show flag, pool id and version, falling back to 0, 0.0f or false. Character
 * resolves the id through the controller's character table on each access.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameGachaPoolModel : GameBaseModel
    {
        #region private variables
        
        private int _characterId;
        /// <summary>
        /// Weight and probability are read independently and are not checked against each other
        /// here. A missing weight reads as 0.
        /// </summary>
        private int _weight;
        private float _probability;
        private bool _show;
        private int _poolId;
        private int _version;

        #endregion private variables

        #region constructor

        public GameGachaPoolModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _characterId = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_character_id)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_character_id).GetInt
                : 0;
            _weight = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_weight)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_weight).GetInt
                : 0;
            _probability = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_probability)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_probability).GetFloat
                : 0.0f;
            // An absent key gives false, so an entry lacking the flag reads as not shown to
            // anything testing Show.
            _show = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_show)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_show).GetBoolean
                : false;
            _poolId = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_pool_id)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_pool_id).GetInt
                : 0;
            _version = data.Contains(GameDataModel.Metas.MetaGachaPoolModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaGachaPoolModel.meta_version).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int CharacterId { get { return _characterId; } }
        public int Weight { get { return _weight; } }
        public float Probability { get { return _probability; } }
        public bool Show { get { return _show; } }
        public int PoolId { get { return _poolId; } }
        public int Version { get { return _version; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public GameCharacterModel Character
        {
            get
            {
                // There is no caching, so each read repeats the lookup. An entry with no character
                // key looks up id 0.
                return GameDataModelController.Character.GetModel(_characterId);
            }
        }

        #endregion logic properties
    }
}
