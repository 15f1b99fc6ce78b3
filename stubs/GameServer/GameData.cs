// Stand-in for the game's server (part of GameServer.Server): the shipped game data, read from
// data_bootstrap.json ({"version", "date", "<collection>": {"data": [records]}}, records with the
// short field names of the game's Meta*Model definitions).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class GameData
    {
        readonly JsonObject root;

        public GameData(string file)
        {
            Text = File.ReadAllText(file);
            root = JsonNode.Parse(Text).AsObject();
            Sha1 = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Text))).ToLowerInvariant();
        }

        /// <summary>The file as shipped; the metadata answer hands it over unchanged.</summary>
        public string Text { get; private set; }

        public string Sha1 { get; private set; }

        public string Version { get { return root["version"].ToString(); } }

        public string Date { get { return root["date"].ToString(); } }

        public IEnumerable<JsonObject> All(string collection)
        {
            JsonObject holder = root[collection] as JsonObject;
            if (holder == null || !(holder["data"] is JsonArray))
                yield break;
            foreach (JsonNode record in holder["data"].AsArray())
                yield return record.AsObject();
        }

        /// <summary>The record with that id, or null.</summary>
        public JsonObject Find(string collection, string id)
        {
            foreach (JsonObject record in All(collection))
                if (record["id"] != null && record["id"].ToString() == id)
                    return record;
            return null;
        }

        public int Constant(string id)
        {
            JsonObject record = Find("constant", id);
            return record == null ? 0 : int.Parse(record["vl"].ToString(), CultureInfo.InvariantCulture);
        }

        /// <summary>The entries of a reward bundle whose chance comes up.</summary>
        public List<JsonObject> Bundle(int bundleId, Random random)
        {
            List<JsonObject> entries = new List<JsonObject>();
            foreach (JsonObject entry in All("reward_bundle"))
                if (Int(entry, "bi") == bundleId && random.NextDouble() < Double(entry, "pr", 1))
                    entries.Add(entry);
            return entries;
        }

        public static int Int(JsonObject record, string key, int fallback = 0)
        {
            JsonNode value = record == null ? null : record[key];
            return value == null ? fallback : int.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }

        public static double Double(JsonObject record, string key, double fallback = 0)
        {
            JsonNode value = record == null ? null : record[key];
            return value == null ? fallback : double.Parse(value.ToString(), CultureInfo.InvariantCulture);
        }
    }
}
