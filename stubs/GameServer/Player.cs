// Stand-in for the game's server (part of GameServer.Server): one player's record, kept in memory,
// and the changes an answer reports to the client ("updated"/"deleted", currency and items as deltas).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Character
    {
        public string id;
        public int charId;
        public int level = 1;
        public long createdAt;
        public long updatedAt;
        public bool isNew = true;

        /// <summary>Stats go from the record's base values at level 1 to its max values at max level.</summary>
        public JsonObject ToJson(GameData data)
        {
            JsonObject record = data.Find("character", charId.ToString());
            return new JsonObject
            {
                ["_id"] = id,
                ["hp"] = Stat(record, "hp", "mhp"),
                ["pow"] = Stat(record, "po", "mpo"),
                ["sp"] = Stat(record, "sp", "msp"),
                ["lvl"] = level,
                ["cat"] = createdAt,
                ["uat"] = updatedAt,
                ["charId"] = charId.ToString(),
                ["new"] = isNew,
            };
        }

        int Stat(JsonObject record, string baseKey, string maxKey)
        {
            int low = GameData.Int(record, baseKey);
            int maxLevel = GameData.Int(record, "mlv", 1);
            if (maxLevel <= 1)
                return low;
            return low + (GameData.Int(record, maxKey, low) - low) * (level - 1) / (maxLevel - 1);
        }
    }

    public class Reward
    {
        public string id;
        public int type;
        public int objectId;
        public int amount;
        public int source;
        public int displayOrder;

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject
            {
                ["type"] = type,
                ["o_id"] = objectId,
                ["amount"] = amount,
                ["source"] = source,
                ["display_order"] = displayOrder,
            };
            if (id != null)
                json["_id"] = id;
            return json;
        }
    }

    /// <summary>A defense of the owned arena at its time (ms, also its id): held or lost, and its reward bundle claimed or not.
    /// A lost one names the arena's holder: its enemy party, drop pattern and bots.</summary>
    public class ArenaLog
    {
        public long at;
        public bool won;
        public bool claimed;
        public int bundle;
        public string opponent;
        public int drop, battleBot, puzzleBot;

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject { ["_id"] = at, ["win"] = won, ["claimed"] = claimed };
            if (opponent != null)
            {
                json["uid"] = opponent;
                json["drop"] = drop;
                json["battle"] = battleBot;
                json["puzzle"] = puzzleBot;
            }
            return json;
        }
    }

    /// <summary>A battle started and not ended yet: its kind (the path part before /start) and id.</summary>
    public class Battle
    {
        public string kind;
        public string id;
        public List<Reward> rewards;
    }

    public class Player
    {
        public string id;
        public string nickname;
        public long createdAt;
        public string accessToken;
        public string accessSecret;
        public string session;
        public int gold;
        public int gems;
        public int stamina;
        public long staminaTs;
        public int level = 1;
        public int xp;
        public long played;
        public int music = 80;
        public int sfx = 80;
        public int language;
        public bool notifications = true;
        public bool renewBoosts;
        public readonly Dictionary<string, int> items = new Dictionary<string, int>();
        public readonly List<Character> characters = new List<Character>();
        public readonly List<string> team = new List<string>();
        public readonly List<string> history = new List<string>();
        public readonly Dictionary<string, Reward> rewards = new Dictionary<string, Reward>();
        public readonly Dictionary<string, int> dungeonWins = new Dictionary<string, int>();
        public long lastDailyReward;
        public int dailyRewardCount;
        public Battle battle;
        public bool arenaEverWin;
        public int arenaWins;
        public long arenaOwnTs;
        public readonly List<ArenaLog> arenaLogs = new List<ArenaLog>();
        /// <summary>Where on the map the player is: the event point of the last dungeon event started, its zone and region.</summary>
        public string regionId, zoneId, eventPointId;
        /// <summary>The puzzle stats the client saved last, as the profile hands them back.</summary>
        public JsonNode stats;
        /// <summary>The state of each tutorial step and the progress of each tutorial action the client saved, by id.</summary>
        public readonly Dictionary<string, int> tutorialSteps = new Dictionary<string, int>();
        public readonly Dictionary<string, int> tutorialActions = new Dictionary<string, int>();

        public Character FindCharacter(string characterId)
        {
            return characters.Find(c => c.id == characterId);
        }

        public int Items(string itemId)
        {
            int quantity;
            return items.TryGetValue(itemId, out quantity) ? quantity : 0;
        }

        /// <summary>The whole profile, as the login answer carries it.</summary>
        public JsonObject ToJson(GameData data)
        {
            JsonArray inventory = new JsonArray();
            foreach (Character character in characters)
                inventory.Add(character.ToJson(data));
            JsonArray userRewards = new JsonArray();
            foreach (Reward reward in rewards.Values)
                userRewards.Add(reward.ToJson());
            JsonArray userItems = new JsonArray();
            foreach (KeyValuePair<string, int> item in items)
                userItems.Add(new JsonObject { ["item_id"] = item.Key, ["quantity"] = item.Value });
            JsonArray dungeons = new JsonArray();
            foreach (KeyValuePair<string, int> dungeon in dungeonWins)
                dungeons.Add(new JsonObject { ["id"] = dungeon.Key, ["win"] = dungeon.Value });
            JsonArray logs = new JsonArray();
            foreach (ArenaLog log in arenaLogs)
                logs.Add(log.ToJson());

            return new JsonObject
            {
                ["_id"] = id,
                ["nickname"] = nickname,
                ["thumbnail"] = "",
                ["created_at"] = createdAt,
                ["currency"] = new JsonObject { ["gold"] = gold, ["gems"] = gems },
                ["battle_arena_own_ts"] = arenaOwnTs,
                ["battle_arena_t_gold"] = 0,
                ["battle_arena_ever_win"] = arenaEverWin,
                ["battle_arena_total_win"] = arenaWins,
                ["channel_id"] = null,
                ["stats"] = new JsonObject
                {
                    ["xp"] = xp,
                    ["level"] = level,
                    ["played"] = played,
                    ["gems"] = new JsonObject { ["free"] = gems, ["paid"] = 0 },
                },
                ["setns"] = Settings(),
                ["stmn"] = Stamina(),
                ["puzzle_stats"] = stats == null ? new JsonObject() : stats.DeepClone(),
                ["character_inventory"] = inventory,
                ["character_team"] = Strings(team),
                ["character_history"] = Strings(history),
                ["map_level_history"] = new JsonArray(),
                ["dungeon_history"] = dungeons,
                ["map_level_state"] = new JsonObject { ["zid"] = zoneId, ["rid"] = regionId, ["eid"] = eventPointId },
                ["session_tokens"] = new JsonObject { ["oauth_token"] = accessToken, ["oauth_token_secret"] = accessSecret },
                ["user_reward"] = userRewards,
                ["daily_reward"] = new JsonObject { ["last"] = lastDailyReward },
                ["items"] = userItems,
                ["battle_arena_log"] = logs,
                ["friends_dungeon"] = null,
                ["tut_steps"] = Records(tutorialSteps),
                ["tut_actns"] = Records(tutorialActions),
            };
        }

        public JsonObject Settings()
        {
            return new JsonObject
            {
                ["music"] = music,
                ["sfx"] = sfx,
                ["notf"] = notifications,
                ["lan"] = language,
                ["renew"] = renewBoosts,
                ["boosts"] = new JsonArray(),
            };
        }

        public JsonObject Stamina()
        {
            return new JsonObject { ["val"] = stamina, ["last"] = staminaTs };
        }

        /// <summary>Each id with its state, as the tutorial reads the records of its steps and actions.</summary>
        public static JsonArray Records(Dictionary<string, int> states)
        {
            JsonArray records = new JsonArray();
            foreach (KeyValuePair<string, int> state in states)
                records.Add(new JsonObject { ["_id"] = state.Key, ["st"] = state.Value });
            return records;
        }

        public static JsonArray Strings(IEnumerable<string> values)
        {
            JsonArray array = new JsonArray();
            foreach (string value in values)
                array.Add(value);
            return array;
        }
    }

    /// <summary>What an answer changed: "updated" holds the new records and the currency, item and xp deltas, "deleted" the ids removed.</summary>
    public class Changes
    {
        readonly JsonObject updated = new JsonObject();
        readonly JsonObject deleted = new JsonObject();

        public void Currency(string kind, int delta)
        {
            JsonObject currency = Child(updated, "currency");
            currency[kind] = (currency[kind] == null ? 0 : (int)currency[kind]) + delta;
        }

        public void Item(string itemId, int delta)
        {
            List(updated, "items").Add(new JsonObject { ["item_id"] = itemId, ["quantity"] = delta });
        }

        public void Xp(int delta, int level)
        {
            JsonObject stats = Child(updated, "stats");
            stats["xp"] = (stats["xp"] == null ? 0 : (int)stats["xp"]) + delta;
            stats["level"] = level;
        }

        public void Set(string key, JsonNode value)
        {
            updated[key] = value;
        }

        public void Add(string key, JsonNode value)
        {
            List(updated, key).Add(value);
        }

        public void Delete(string key, string id)
        {
            List(deleted, key).Add(id);
        }

        /// <summary>The answer's result, with "updated" and "deleted" when they hold anything.</summary>
        public JsonObject Into(JsonObject result)
        {
            if (updated.Count > 0)
                result["updated"] = updated;
            if (deleted.Count > 0)
                result["deleted"] = deleted;
            return result;
        }

        static JsonObject Child(JsonObject parent, string key)
        {
            if (parent[key] == null)
                parent[key] = new JsonObject();
            return parent[key].AsObject();
        }

        static JsonArray List(JsonObject parent, string key)
        {
            if (parent[key] == null)
                parent[key] = new JsonArray();
            return parent[key].AsArray();
        }
    }
}
