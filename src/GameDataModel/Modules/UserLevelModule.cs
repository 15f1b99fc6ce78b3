/*
 * Serves user level records and answers two questions over the whole collection: the highest level
 * id, and the Exp value of a given level. Both go through GetAllModels, so either can trigger a
 * full load.
 */
using GameDataModel.Metas;
using GameDataModel.Models;
using GameDataModel.JSON;

namespace GameDataModel.Modules
{
    public class UserLevelModule : DataModuleController<GameUserLevelModel, MetaUserLevelModel>
    {
		public UserLevelModule()
		{
		}
        
        protected override GameUserLevelModel makeStandarModel(JSON.InterfaceJson data)
        {
            return new GameUserLevelModel(data);
        }

        private int _userMaxLevel;
        public int UserMaxLevel
        {
			get
            {
                // 0 doubles as "not computed yet", so a computed maximum of 0 is recomputed on
                // every read. An empty collection caches int.MinValue.
                if (_userMaxLevel == 0)
                {
                    SetUserMaxLevel();
                }

                return _userMaxLevel;
            }
        }

        private void SetUserMaxLevel()
        {
            int maxLevel = int.MinValue;

            var levels = GetAllModels();
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].intId > maxLevel)
                {
                    maxLevel = levels[i].intId;
                }
            }

            _userMaxLevel = maxLevel;
        }

        public int GetXPByLevel(int level)
        {
            // int.MinValue is returned when no level has that id. If several entries match, the
            // last one in the list wins.
            int exp = int.MinValue;
            var levels = GetAllModels();
            for (int i = 0; i < levels.Count; i++)
            {
                if (levels[i].intId == level)
                {
                    exp = levels[i].Exp;
                }
            }

            return exp;
        }
    }
}
