/*
 * Holds one friends-dungeon battle entry read from a JSON record. The constructor hands the record
 * to GameBaseModel, then copies five integer fields, each defaulting to 0 when its key is absent,
 * and they are read-only afterwards. EnemyParty turns the stored party id into a model through the
 * controller's enemy-party table on every access. TierType reinterprets the raw tier number as an
 * enum.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameFriendsDungeonBattleModel : GameBaseModel
    {
        #region private variables
        
        private int _dungeonId;
        private int _sequence;
        private int _version;
        private int _enemyPartyId;
        private int _tier;

        #endregion private variables

        #region constructor

        public GameFriendsDungeonBattleModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // Every field follows the same pattern: Contains is checked before GetObject, so a
            // missing key yields 0 instead of a read of an absent entry. A record with no battle
            // keys gives a model whose ids are all 0.
            _dungeonId = data.Contains(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_dungeon_id)
                ? data.GetObject(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_dungeon_id).GetInt
                : 0;
            _sequence = data.Contains(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_sequence)
                ? data.GetObject(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_sequence).GetInt
                : 0;
            _version = data.Contains(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_version).GetInt
                : 0;
            _enemyPartyId = data.Contains(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_enemy_party_id)
                ? data.GetObject(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_enemy_party_id).GetInt
                : 0;
            _tier = data.Contains(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_tier)
                ? data.GetObject(GameDataModel.Metas.MetaFriendsDungeonBattleModel.meta_tier).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int DungeonId { get { return _dungeonId; } }
        public int Sequence { get { return _sequence; } }
        public int Version { get { return _version; } }
        public int EnemyPartyId { get { return _enemyPartyId; } }
        public int Tier { get { return _tier; } }

        #endregion public properties

        #region methods to override in subclass

        #endregion methods to override in subclass

        #region public methods

        #endregion public methods

        #region private methods

        #endregion private methods

        #region logic properties

        public GameEnemyPartyModel EnemyParty
        {
            get
            {
                // The lookup runs afresh on each read with no cache, so the result reflects the
                // controller's table at call time. When the key was absent, the lookup is made for
                // id 0.
                return GameDataModelController.EnemyParty.GetModel(_enemyPartyId);
            }
        }

        public GameDataModel.EnumTypes.FriendsDungeonType TierType
        {
            get
            {
                // This is a plain cast, and C# accepts any int here, so a tier number with no
                // matching enum member passes through as an unnamed value. The default 0 maps to
                // whichever member has value 0, if any.
                return (GameDataModel.EnumTypes.FriendsDungeonType)_tier;
            }
        }

        #endregion logic properties
    }
}
