/*
 * Contract for a named stat module that builds key data from LitJson data, returns current key
 * data, and exposes a Best value.
 */
using System;
using LitJson;
using GameStats.Sample;


namespace GameStats.Module {
    public interface InterfaceStatModule{
        String ModuleName { get; }

        BaseKeyData BuildKeyData(JsonData json);

        BaseKeyData GetKeyData();

        BaseKeyData GetBestsAndSave(BaseKeyData aData, BaseKeyData bData);

        BaseKeyData Best { get; }
    }
}
