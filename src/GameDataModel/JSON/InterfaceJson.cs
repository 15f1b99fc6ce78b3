/*
 * Contract for a JSON node that may be an object, array or scalar: it lists and checks keys,
 * reaches children by key or index, and reads scalars through typed getters.
 */
using System.Collections.Generic;

namespace GameDataModel.JSON {

    public interface InterfaceJson {

        // --

        List<string> GetKeys();

        bool Contains(string key);

        int Count { get; }

        string ToJson();

        string ToString();

        // --

        InterfaceJson GetObject(string key);

        InterfaceJson GetObject(int indexKey);




        // --

        double GetDouble { get; }

        float GetFloat { get; }

        long GetLong { get; }

        int GetInt { get; }

        string GetString { get; }

        bool GetBoolean { get; }

        // --

        bool IsObject { get; }

        bool IsArray { get; }

        bool IsDouble { get; }

        bool IsFloat { get; }

        bool IsLong { get; }

        bool IsInt { get; }

        bool IsString { get; }

        bool IsBoolean { get; }

    }
}
