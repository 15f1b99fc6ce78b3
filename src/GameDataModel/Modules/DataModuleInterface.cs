/*
 * Contract for a module that names its collection and fills, clears and counts a cache of models.
 */
namespace GameDataModel.Modules {
    public interface DataModuleInterface {
        
        string RepresentingCollection { get; }

        int CachedModelsCount { get; }

        void ClearCache();

        void FillCache();

        void FillCacheSafe();
    }
}
