/*
 * Wraps a JSON record as a hint model, adding only a version number (0 when the key is missing) to
 * what GameBaseModel reads.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameHintModel : GameBaseModel
    {
        #region private variables
        
        private int _version;

        #endregion private variables

        #region constructor

        public GameHintModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            // The Contains check keeps a record without a version key from reaching GetObject;
            // such records report version 0.
            _version = data.Contains(GameDataModel.Metas.MetaHintModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaHintModel.meta_version).GetInt
                : 0;
        }
        #endregion constructor

        #region public properties

        public int Version { get { return _version; } }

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
