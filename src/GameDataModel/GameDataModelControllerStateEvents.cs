/*
 * Declares two closed forms of OnUpdateParamEventCBC, one carrying the cache-state enum and one
 * the data-state enum.
 */
using UnityEngine;

using GameDataModel.EnumTypes;
using GameDataModel.Models;
namespace GameDataModel {
public class CacheStateEventCBC : OnUpdateParamEventCBC <GameDataModel.EnumTypes.GameDataModelControllerCacheState> {}
public class DataStateEventCBC : OnUpdateParamEventCBC <GameDataModel.EnumTypes.GameDataModelControllerDataState> {}

}
