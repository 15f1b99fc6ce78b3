/*
 * Holds one localization row read from a JSON record: a version plus one string for each of the
 * en, jp and es columns. After GameBaseModel reads its part, each column is copied as a string,
 * defaulting to string.Empty when its key is absent. No selection logic lives here, so picking a
 * column is left to code that uses these properties.
 */
namespace GameDataModel.Models
{
    #region User Include(1 of 2)-Begin

    #endregion User Include(1 of 2)-End
    public class GameLocalizationModel : GameBaseModel
    {
        #region private variables
        
        private int _version;
        private string _en;
        private string _jp;
        private string _es;

        #endregion private variables

        #region constructor

        public GameLocalizationModel(GameDataModel.JSON.InterfaceJson data)
            : base(data)
        {
            _version = data.Contains(GameDataModel.Metas.MetaLocalizationModel.meta_version)
                ? data.GetObject(GameDataModel.Metas.MetaLocalizationModel.meta_version).GetInt
                : 0;
            // Each language is read independently. A row missing one column gives an empty string
            // for that language only, with no fallback to another column.
            _en = data.Contains(GameDataModel.Metas.MetaLocalizationModel.meta_en)
                ? data.GetObject(GameDataModel.Metas.MetaLocalizationModel.meta_en).GetString
                : string.Empty;
            _jp = data.Contains(GameDataModel.Metas.MetaLocalizationModel.meta_jp)
                ? data.GetObject(GameDataModel.Metas.MetaLocalizationModel.meta_jp).GetString
                : string.Empty;
            _es = data.Contains(GameDataModel.Metas.MetaLocalizationModel.meta_es)
                ? data.GetObject(GameDataModel.Metas.MetaLocalizationModel.meta_es).GetString
                : string.Empty;
        }
        #endregion constructor

        #region public properties

        public int Version { get { return _version; } }
        public string En { get { return _en; } }
        public string Jp { get { return _jp; } }
        public string Es { get { return _es; } }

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
