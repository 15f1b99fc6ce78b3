// Stand-in for the game's server (part of GameServer.Server): the game requests, each with its rule,
// computed from the request body, the player's record and the shipped game data. A rule that fails
// answers a game error and changes nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Server
    {
        const long DAY = 86400000;
        const int STARTING_GOLD = 500;
        const int STARTING_GEMS = 20;
        const int TEAM_SIZE = 3;

        // Reward types (BundleRewardType) and sources (BundleRewardSource) of the game.
        const int GOLD = 1, GEMS = 2, ITEM = 3, CHARACTER = 4, XP = 5;
        const int SOURCE_DUNGEON = 2, SOURCE_DAILY_DUNGEON = 3, SOURCE_DAILY_REWARD = 4, SOURCE_BATTLE_ARENA_OWN = 5, SOURCE_BATTLE_ARENA_DEFENSE = 6;
        // Object types of the in-game gem store (InGameGemStoreObjectType).
        const int STORE_GOLD = 1, STORE_INSTANT_STAMINA = 2;

        Dictionary<string, Func<Player, JsonObject, JsonObject>> Routes()
        {
            return new Dictionary<string, Func<Player, JsonObject, JsonObject>>
            {
                ["/api/login"] = Login,
                ["/api/metadata/info"] = (p, b) => new JsonObject { ["version"] = data.Version, ["date"] = data.Date, ["SHA1"] = data.Sha1 },
                ["/api/metadata"] = (p, b) => new JsonObject { ["data"] = data.Text },
                ["/api/dungeon-event/start"] = (p, b) => StartBattle(p, b, "dungeon-event", "dungeon_event", "dungeonEventId", SOURCE_DUNGEON),
                ["/api/daily-dungeon/start"] = (p, b) => StartBattle(p, b, "daily-dungeon", "daily_dungeon", "dailyDungeonId", SOURCE_DAILY_DUNGEON),
                ["/api/battle-arena/start"] = (p, b) => StartBattle(p, b, "battle-arena", "battle_arena", "battleArenaId", 0),
                ["/api/dungeon-event/end"] = (p, b) => EndBattle(p, b, "dungeon-event"),
                ["/api/daily-dungeon/end"] = (p, b) => EndBattle(p, b, "daily-dungeon"),
                ["/api/battle-arena/end"] = (p, b) => EndBattle(p, b, "battle-arena"),
                ["/api/reward/battleArena"] = ArenaRewards,
                ["/api/reward/daily"] = DailyReward,
                ["/api/reward/multiclaim"] = Claim,
                ["/api/gacha/buy"] = Gacha,
                ["/api/gems"] = (p, b) => throw new GameError(BankError_Disabled, "no bank here: gems are not sold"),
                ["/api/store"] = Store,
                ["/api/settings"] = Settings,
                ["/api/character/team"] = Team,
                ["/api/tutorial/update"] = Tutorial,
                ["/api/facebook/credentials"] = (p, b) => { Required(b, "tokens"); return new JsonObject(); },
                ["/api/character/train"] = Train,
                ["/api/character/evolve"] = Evolve,
                ["/api/character/dismiss"] = Dismiss,
                ["/api/character/update/new-badge"] = NewBadge,
                // The client sends the stats JSON as a string with its quotes escaped.
                ["/api/puzzle/stats"] = (p, b) => { p.stats = JsonNode.Parse(Required(b, "stats").Replace("\\\"", "\"")); return new JsonObject(); },
            };
        }

        /// <summary>A new player: starting gold and gems, full stamina of level 1, the first character of the data in the team, and the first region of the data, its first zone and event point on the map.</summary>
        Player NewPlayer()
        {
            Player player = new Player
            {
                id = NewId("u"),
                createdAt = Now(),
                gold = STARTING_GOLD,
                gems = STARTING_GEMS,
                staminaTs = Now(),
            };
            player.nickname = "Player " + player.id;
            player.stamina = MaxStamina(player);
            JsonObject first = data.All("character").FirstOrDefault();
            if (first != null)
            {
                Character character = AddCharacter(player, new Changes(), GameData.Int(first, "id"));
                character.isNew = false;
                player.team.Add(character.id);
            }
            // Until the player takes the arena, it is held by an opponent since the player came.
            player.arenaLogs.Add(Holder(player, new ArenaLog { at = player.createdAt }));
            JsonObject firstEvent = data.All("dungeon_event").OrderBy(e => GameData.Int(e, "d")).ThenBy(e => GameData.Int(e, "e")).FirstOrDefault();
            if (firstEvent != null)
                player.dungeonWins[firstEvent["id"].ToString()] = 0;
            JsonObject region = data.All("region").FirstOrDefault();
            if (region != null)
            {
                player.regionId = region["id"].ToString();
                player.zoneId = region["f"].ToString();
                player.eventPointId = data.Find("zone", player.zoneId)["f"].ToString();
            }
            return player;
        }

        JsonObject Login(Player player, JsonObject body)
        {
            player.session = NewId("s");
            return new JsonObject { ["user"] = player.ToJson(data), ["session"] = new JsonObject { ["id"] = player.session } };
        }

        // ---- battles: a start spends the stamina cost and holds the rewards, a won end grants them

        JsonObject StartBattle(Player player, JsonObject body, string kind, string collection, string idKey, int source)
        {
            string id = Required(body, idKey);
            JsonObject record = data.Find(collection, id);
            if (record == null)
                throw new GameError(MetadataValueNotFound, "no " + collection + " " + id);
            if (kind == "dungeon-event" && !player.dungeonWins.ContainsKey(id))
                throw new GameError(UnexpectedError, "dungeon event " + id + " is not unlocked");
            Recharge(player);
            int cost = GameData.Int(record, "s");
            if (player.stamina < cost)
                throw new GameError(NotEnoughCurrency_Stamina, "stamina " + player.stamina + " < " + cost);
            // A boost the player owns uses one of them, any other is paid at its store price: the gold the preparation dialog confirmed.
            List<string> boosts = List(body, "boosts");
            Changes changes = new Changes();
            Spend(player, changes, GOLD, boosts.Where(b => player.Items(b) == 0).Sum(b => GameData.Int(data.All("store").FirstOrDefault(s => s["oid"].ToString() == b), "c")));
            foreach (string boost in boosts.Where(b => player.Items(b) > 0))
                AddItem(player, changes, boost, -1);

            if (player.stamina >= MaxStamina(player))
                player.staminaTs = Now();
            player.stamina -= cost;
            int bundle = GameData.Int(record, "r");
            if (kind == "dungeon-event" && player.dungeonWins[id] == 0 && GameData.Int(record, "f") != 0)
                bundle = GameData.Int(record, "f");
            player.battle = new Battle { kind = kind, id = id, rewards = Rewards(bundle, source, false) };
            changes.Set("stmn", player.Stamina());
            if (kind == "dungeon-event")
            {
                // A dungeon event's dungeon is its event point.
                player.eventPointId = GameData.Int(record, "d").ToString();
                player.zoneId = data.Find("event_point", player.eventPointId)["z"].ToString();
                player.regionId = data.Find("zone", player.zoneId)["r"].ToString();
                changes.Set("map_level_state", new JsonObject { ["event_point_id"] = player.eventPointId, ["rid"] = player.regionId, ["zid"] = player.zoneId });
            }
            return changes.Into(new JsonObject { ["rewards"] = Json(player.battle.rewards) });
        }

        JsonObject EndBattle(Player player, JsonObject body, string kind)
        {
            Battle battle = player.battle;
            if (battle == null || battle.kind != kind)
                throw new GameError(UnexpectedError, "no " + kind + " battle was started");
            bool won = Bool(body, "didWin");
            player.battle = null;
            player.played++;

            Changes changes = new Changes();
            changes.Set("stats", new JsonObject { ["played"] = player.played });
            List<Reward> granted = new List<Reward>();
            if (won)
            {
                foreach (Reward reward in battle.rewards)
                    Grant(player, changes, reward);
                granted = battle.rewards;
                if (kind == "dungeon-event")
                    changes.Set("dung", DungeonWin(player, battle.id));
                if (kind == "battle-arena")
                {
                    player.arenaEverWin = true;
                    player.arenaWins++;
                    player.arenaOwnTs = Now();
                    changes.Set("battle_arena_ever_win", true);
                    changes.Set("battle_arena_total_win", player.arenaWins);
                    changes.Set("battle_arena_own_ts", player.arenaOwnTs);
                    Defenses(player, changes);
                }
            }
            return changes.Into(new JsonObject { ["rewards"] = Json(granted) });
        }

        /// <summary>A won arena's defenses, one per battle_arena_defense record in id order (the last one repeating): each defense_interval minutes after the one before, held with its win_probability percent, up to the first lost.</summary>
        void Defenses(Player player, Changes changes)
        {
            foreach (ArenaLog old in player.arenaLogs)
                changes.Delete("battle_arena_log", old.at.ToString());
            player.arenaLogs.Clear();
            List<JsonObject> records = data.All("battle_arena_defense").OrderBy(d => GameData.Int(d, "id")).ToList();
            ArenaLog log = new ArenaLog { at = player.arenaOwnTs, won = true };
            while (log.won)
            {
                JsonObject record = records[Math.Min(player.arenaLogs.Count, records.Count - 1)];
                log = new ArenaLog { at = log.at + GameData.Int(record, "d") * 60000L, won = random.Next(100) < GameData.Int(record, "w"), bundle = GameData.Int(record, "r") };
                if (!log.won)
                    Holder(player, log);
                player.arenaLogs.Add(log);
                changes.Add("battle_arena_log", log.ToJson());
            }
        }

        /// <summary>Names the arena's holder in a lost log: an entry of the enemy party pool of the battle_arena_opponent record whose power range holds the team's power.</summary>
        ArenaLog Holder(Player player, ArenaLog log)
        {
            int power = player.team.Sum(id => (int)player.FindCharacter(id).ToJson(data)["pow"]);
            JsonObject opponent = data.All("battle_arena_opponent").OrderBy(o => GameData.Int(o, "mi")).Last(o => GameData.Int(o, "mi") <= power);
            List<JsonObject> pool = data.All("enemy_party_pool").Where(e => GameData.Int(e, "p") == GameData.Int(opponent, "e")).ToList();
            JsonObject entry = pool[random.Next(pool.Count)];
            log.opponent = entry["e"].ToString();
            log.drop = GameData.Int(entry, "dp");
            log.battleBot = GameData.Int(entry, "bb");
            log.puzzleBot = GameData.Int(entry, "pb");
            return log;
        }

        /// <summary>The event's win count; its first win also unlocks the next event (next order in the dungeon, else the first of the next dungeon).</summary>
        JsonArray DungeonWin(Player player, string eventId)
        {
            int wins = ++player.dungeonWins[eventId];
            JsonArray history = new JsonArray { new JsonObject { ["id"] = eventId, ["win"] = wins } };
            if (wins == 1)
            {
                JsonObject record = data.Find("dungeon_event", eventId);
                int dungeon = GameData.Int(record, "d"), order = GameData.Int(record, "e");
                JsonObject next = data.All("dungeon_event").Where(e => GameData.Int(e, "d") == dungeon && GameData.Int(e, "e") == order + 1).FirstOrDefault()
                    ?? data.All("dungeon_event").Where(e => GameData.Int(e, "d") == dungeon + 1).OrderBy(e => GameData.Int(e, "e")).FirstOrDefault();
                if (next != null && !player.dungeonWins.ContainsKey(next["id"].ToString()))
                {
                    player.dungeonWins[next["id"].ToString()] = 0;
                    history.Add(new JsonObject { ["id"] = next["id"].ToString(), ["win"] = 0 });
                }
            }
            return history;
        }

        /// <summary>While the arena is not lost, the ownership bundle once for every generation period since it was won or last harvested; and the bundle of each defense held and not claimed yet.</summary>
        JsonObject ArenaRewards(Player player, JsonObject body)
        {
            List<Reward> rewards = new List<Reward>();
            Changes changes = new Changes();
            int period = data.Constant("battle_arena_ownership_generation_rate") * 60000;
            bool lost = player.arenaLogs.Any(l => !l.won && l.at <= Now());
            long periods = player.arenaEverWin && !lost && period > 0 ? (Now() - player.arenaOwnTs) / period : 0;
            if (periods > 0)
            {
                rewards = Rewards(data.Constant("battle_arena_ownership_reward_bundle"), SOURCE_BATTLE_ARENA_OWN, false);
                foreach (Reward reward in rewards)
                {
                    reward.amount *= (int)periods;
                    Grant(player, changes, reward);
                }
                player.arenaOwnTs += periods * period;
                changes.Set("battle_arena_own_ts", player.arenaOwnTs);
            }
            foreach (ArenaLog log in player.arenaLogs.Where(l => l.won && !l.claimed && l.at <= Now()))
            {
                foreach (Reward reward in Rewards(log.bundle, SOURCE_BATTLE_ARENA_DEFENSE, false))
                {
                    Grant(player, changes, reward);
                    rewards.Add(reward);
                }
                log.claimed = true;
                changes.Add("battle_arena_log", log.ToJson());
            }
            return changes.Into(new JsonObject { ["rewards"] = Json(rewards) });
        }

        // ---- rewards

        /// <summary>Once a day: the day's rewards become claimable user rewards; the day count goes on when the last claim was the day before, else starts again.</summary>
        JsonObject DailyReward(Player player, JsonObject body)
        {
            long now = Now();
            if (now - player.lastDailyReward < DAY)
                throw new GameError(UnexpectedError, "the daily reward was claimed already today");
            player.dailyRewardCount = now - player.lastDailyReward < 2 * DAY ? player.dailyRewardCount + 1 : 1;
            player.lastDailyReward = now;

            List<JsonObject> days = data.All("daily_reward").OrderBy(d => GameData.Int(d, "id")).ToList();
            Changes changes = new Changes();
            List<Reward> today = new List<Reward>();
            JsonArray next = new JsonArray();
            if (days.Count > 0)
            {
                today = Rewards(GameData.Int(days[(player.dailyRewardCount - 1) % days.Count], "r"), SOURCE_DAILY_REWARD, true);
                foreach (Reward reward in today)
                {
                    player.rewards[reward.id] = reward;
                    changes.Add("user_reward", reward.ToJson());
                }
                int n = 0;
                foreach (Reward reward in Rewards(GameData.Int(days[player.dailyRewardCount % days.Count], "r"), SOURCE_DAILY_REWARD, false))
                {
                    reward.id = "next" + (++n);
                    next.Add(reward.ToJson());
                }
            }
            changes.Set("daily_reward", new JsonObject { ["count"] = player.dailyRewardCount, ["next"] = next });
            return changes.Into(new JsonObject { ["rewards"] = Json(today) });
        }

        JsonObject Claim(Player player, JsonObject body)
        {
            List<string> rewardIds = List(body, "rewardIds");
            foreach (string rewardId in rewardIds)
                if (!player.rewards.ContainsKey(rewardId))
                    throw new GameError(MissingParameterError, "no reward " + rewardId + " to claim");
            Changes changes = new Changes();
            foreach (string rewardId in rewardIds)
            {
                Grant(player, changes, player.rewards[rewardId]);
                player.rewards.Remove(rewardId);
                changes.Delete("user_reward", rewardId);
            }
            return changes.Into(new JsonObject());
        }

        // ---- purchases

        /// <summary>A side of a gacha offer: its cost in the gacha's currency (or in its key item), drawing its amount of characters from the pool by weight.</summary>
        JsonObject Gacha(Player player, JsonObject body)
        {
            JsonObject offer = data.Find("gacha_offer", Required(body, "offerId"));
            JsonObject gacha = offer == null ? null : data.Find("base_gacha", GameData.Int(offer, "o").ToString());
            if (gacha == null)
                throw new GameError(MetadataValueNotFound, "no gacha offer " + body["offerId"]);
            bool right = Int(body, "offerSide") != 0;
            int amount = GameData.Int(gacha, right ? "ra" : "la");
            if (player.characters.Count + amount > MaxReserve(player))
                throw new GameError(NotEnoughReserveSpace, "no room for " + amount + " more characters");
            List<JsonObject> pool = data.All("gacha_pool").Where(p => GameData.Int(p, "p") == GameData.Int(gacha, "gp")).ToList();
            if (pool.Count == 0)
                throw new GameError(MetadataValueNotFound, "no gacha pool " + GameData.Int(gacha, "gp"));

            Changes changes = new Changes();
            if (Bool(body, "buyWithItem"))
            {
                string key = GameData.Int(gacha, "bii").ToString();
                int cost = GameData.Int(gacha, right ? "bcr" : "bcl");
                if (cost <= 0 || player.Items(key) < cost)
                    throw new GameError(NotEnoughCurrency, "not enough of item " + key);
                AddItem(player, changes, key, -cost);
            }
            else
            {
                Spend(player, changes, GameData.Int(gacha, "ct"), GameData.Int(gacha, right ? "rc" : "lc"));
            }

            for (int i = 0; i < amount; i++)
            {
                int pick = random.Next(pool.Sum(p => GameData.Int(p, "w")));
                JsonObject entry = pool.First(p => (pick -= GameData.Int(p, "w")) < 0);
                AddCharacter(player, changes, GameData.Int(entry, "c"));
            }
            return changes.Into(new JsonObject());
        }

        /// <summary>An in_game_gem_store entry for its gem cost: a gold pack gives its amount of gold, instant stamina fills the stamina; the fourth slot and a continue are only paid.</summary>
        JsonObject Store(Player player, JsonObject body)
        {
            JsonObject entry = data.Find("in_game_gem_store", Required(body, "inStoreId"));
            if (entry == null)
                throw new GameError(MetadataValueNotFound, "no in_game_gem_store entry " + body["inStoreId"]);
            Changes changes = new Changes();
            Spend(player, changes, GEMS, GameData.Int(entry, "gc"));
            if (GameData.Int(entry, "ot") == STORE_GOLD)
                Grant(player, changes, new Reward { type = GOLD, amount = GameData.Int(entry, "oa") });
            if (GameData.Int(entry, "ot") == STORE_INSTANT_STAMINA)
            {
                player.stamina = MaxStamina(player);
                changes.Set("stmn", player.Stamina());
            }
            return changes.Into(new JsonObject());
        }

        /// <summary>Currency 1 is gold, 2 gems.</summary>
        void Spend(Player player, Changes changes, int currency, int cost)
        {
            if (currency == GEMS)
            {
                if (player.gems < cost)
                    throw new GameError(NotEnoughCurrency_Gems, "gems " + player.gems + " < " + cost);
                player.gems -= cost;
                changes.Currency("gems", -cost);
            }
            else
            {
                if (player.gold < cost)
                    throw new GameError(NotEnoughCurrency_Gold, "gold " + player.gold + " < " + cost);
                player.gold -= cost;
                changes.Currency("gold", -cost);
            }
        }

        // ---- profile

        JsonObject Settings(Player player, JsonObject body)
        {
            player.music = Int(body, "music");
            player.sfx = Int(body, "sfx");
            player.language = Int(body, "lan");
            player.notifications = Bool(body, "notf");
            player.renewBoosts = Bool(body, "renew");
            JsonObject settings = player.Settings();
            settings.Remove("boosts");
            Changes changes = new Changes();
            changes.Set("setns", settings);
            return changes.Into(new JsonObject());
        }

        /// <summary>Up to three of the player's own characters.</summary>
        JsonObject Team(Player player, JsonObject body)
        {
            List<string> team = List(body, "team");
            foreach (string characterId in team)
                if (player.FindCharacter(characterId) == null)
                    throw new GameError(MissingParameterError, "no character " + characterId);
            if (team.Count > TEAM_SIZE)
                throw new GameError(UnexpectedError, "a team holds " + TEAM_SIZE + " characters");
            player.team.Clear();
            player.team.AddRange(team);
            Changes changes = new Changes();
            changes.Set("character_team", Player.Strings(team));
            return changes.Into(new JsonObject());
        }

        /// <summary>Keeps the state of each step and the progress of each action sent, both objects keyed by id.</summary>
        JsonObject Tutorial(Player player, JsonObject body)
        {
            foreach (KeyValuePair<string, JsonNode> step in body["steps"]?.AsObject() ?? new JsonObject())
                player.tutorialSteps[step.Key] = (int)step.Value;
            foreach (KeyValuePair<string, JsonNode> action in body["actions"]?.AsObject() ?? new JsonObject())
                player.tutorialActions[action.Key] = (int)action.Value;
            Changes changes = new Changes();
            changes.Set("tut_steps", Player.Records(player.tutorialSteps));
            changes.Set("tut_actns", Player.Records(player.tutorialActions));
            return changes.Into(new JsonObject());
        }

        // ---- characters

        /// <summary>Up to the given level, at most the character's max level, for the gold cost of each level on its growth curve.</summary>
        JsonObject Train(Player player, JsonObject body)
        {
            Character character = OwnCharacter(player, Required(body, "id"));
            JsonObject record = data.Find("character", character.charId.ToString());
            int level = Int(body, "level");
            if (level <= character.level || level > GameData.Int(record, "mlv"))
                throw new GameError(UnexpectedError, "can't train from level " + character.level + " to " + level);
            int cost = 0;
            for (int l = character.level + 1; l <= level; l++)
                cost += GameData.Int(LevelRecord(record, l), "c");
            Changes changes = new Changes();
            Spend(player, changes, GOLD, cost);
            character.level = level;
            character.updatedAt = Now();
            changes.Add("character_inventory", character.ToJson(data));
            return changes.Into(new JsonObject());
        }

        static readonly string[,] EVOLUTION_MATERIALS =
        {
            { "waa", "warrior_a" }, { "wab", "warrior_b" }, { "wac", "warrior_c" },
            { "wia", "wizard_a" }, { "wib", "wizard_b" }, { "wic", "wizard_c" },
            { "roa", "rogue_a" }, { "rob", "rogue_b" }, { "roc", "rogue_c" },
            { "raa", "ranger_a" }, { "rab", "ranger_b" }, { "rac", "ranger_c" },
            { "gua", "guardian_a" }, { "gub", "guardian_b" }, { "guc", "guardian_c" },
            { "toa", "totem_a" }, { "tob", "totem_b" }, { "toc", "totem_c" },
        };

        /// <summary>A max-level character with a recipe becomes its target character at level 1, for the recipe's gold and materials.</summary>
        JsonObject Evolve(Player player, JsonObject body)
        {
            Character character = OwnCharacter(player, Required(body, "id"));
            JsonObject record = data.Find("character", character.charId.ToString());
            JsonObject recipe = data.Find("evolution_recipe", character.charId.ToString());
            if (recipe == null)
                throw new GameError(MetadataValueNotFound, "character " + character.charId + " has no evolution");
            if (character.level < GameData.Int(record, "mlv"))
                throw new GameError(UnexpectedError, "character " + character.id + " is not at its max level");
            for (int i = 0; i < EVOLUTION_MATERIALS.GetLength(0); i++)
            {
                string item = data.Constant("evolution_material_" + EVOLUTION_MATERIALS[i, 1]).ToString();
                if (player.Items(item) < GameData.Int(recipe, EVOLUTION_MATERIALS[i, 0]))
                    throw new GameError(NotEnoughCurrency, "not enough of material " + item);
            }

            Changes changes = new Changes();
            Spend(player, changes, GOLD, GameData.Int(recipe, "gc"));
            for (int i = 0; i < EVOLUTION_MATERIALS.GetLength(0); i++)
            {
                int count = GameData.Int(recipe, EVOLUTION_MATERIALS[i, 0]);
                if (count > 0)
                    AddItem(player, changes, data.Constant("evolution_material_" + EVOLUTION_MATERIALS[i, 1]).ToString(), -count);
            }
            Character evolved = AddCharacter(player, changes, GameData.Int(recipe, "tid"));
            player.characters.Remove(character);
            changes.Delete("character_inventory", character.id);
            int place = player.team.IndexOf(character.id);
            if (place >= 0)
            {
                player.team[place] = evolved.id;
                changes.Set("character_team", Player.Strings(player.team));
            }
            return changes.Into(new JsonObject());
        }

        /// <summary>A character out of the team leaves for the dismiss gold of its level.</summary>
        JsonObject Dismiss(Player player, JsonObject body)
        {
            Character character = OwnCharacter(player, Required(body, "id"));
            if (player.team.Contains(character.id))
                throw new GameError(UnexpectedError, "character " + character.id + " is in the team");
            int gold = GameData.Int(LevelRecord(data.Find("character", character.charId.ToString()), character.level), "d");
            player.characters.Remove(character);
            player.gold += gold;
            Changes changes = new Changes();
            changes.Currency("gold", gold);
            changes.Delete("character_inventory", character.id);
            return changes.Into(new JsonObject());
        }

        JsonObject NewBadge(Player player, JsonObject body)
        {
            Changes changes = new Changes();
            foreach (string characterId in List(body, "ids"))
            {
                Character character = OwnCharacter(player, characterId);
                character.isNew = false;
                changes.Add("character_inventory", character.ToJson(data));
            }
            return changes.Into(new JsonObject());
        }

        Character OwnCharacter(Player player, string characterId)
        {
            Character character = player.FindCharacter(characterId);
            if (character == null)
                throw new GameError(MissingParameterError, "no character " + characterId);
            return character;
        }

        JsonObject LevelRecord(JsonObject character, int level)
        {
            string curve = character == null || character["kgc"] == null ? null : character["kgc"].ToString();
            return data.All("character_level").FirstOrDefault(l => GameData.Int(l, "l") == level && (l["cu"] == null || l["cu"].ToString() == curve));
        }

        // ---- the player's record

        List<Reward> Rewards(int bundle, int source, bool claimable)
        {
            List<Reward> rewards = new List<Reward>();
            foreach (JsonObject entry in data.Bundle(bundle, random))
                rewards.Add(new Reward
                {
                    id = claimable ? NewId("r") : null,
                    type = GameData.Int(entry, "t"),
                    objectId = GameData.Int(entry, "oi"),
                    amount = GameData.Int(entry, "a"),
                    source = source,
                    displayOrder = GameData.Int(entry, "do"),
                });
            return rewards;
        }

        static JsonArray Json(List<Reward> rewards)
        {
            JsonArray array = new JsonArray();
            foreach (Reward reward in rewards)
                array.Add(reward.ToJson());
            return array;
        }

        void Grant(Player player, Changes changes, Reward reward)
        {
            switch (reward.type)
            {
            case GOLD:
                player.gold += reward.amount;
                changes.Currency("gold", reward.amount);
                break;
            case GEMS:
                player.gems += reward.amount;
                changes.Currency("gems", reward.amount);
                break;
            case ITEM:
                AddItem(player, changes, reward.objectId.ToString(), reward.amount);
                break;
            case CHARACTER:
                for (int i = 0; i < reward.amount; i++)
                    AddCharacter(player, changes, reward.objectId);
                break;
            case XP:
                player.xp += reward.amount;
                while (data.Find("user_level", (player.level + 1).ToString()) != null && player.xp >= GameData.Int(data.Find("user_level", (player.level + 1).ToString()), "exp"))
                    player.level++;
                changes.Xp(reward.amount, player.level);
                break;
            }
        }

        void AddItem(Player player, Changes changes, string itemId, int delta)
        {
            player.items[itemId] = player.Items(itemId) + delta;
            changes.Item(itemId, delta);
        }

        Character AddCharacter(Player player, Changes changes, int charId)
        {
            Character character = new Character { id = NewId("c"), charId = charId, createdAt = Now(), updatedAt = Now() };
            player.characters.Add(character);
            changes.Add("character_inventory", character.ToJson(data));
            if (!player.history.Contains(charId.ToString()))
            {
                player.history.Add(charId.ToString());
                changes.Add("character_history", charId.ToString());
            }
            return character;
        }

        int MaxStamina(Player player)
        {
            return GameData.Int(data.Find("user_level", player.level.ToString()), "s");
        }

        int MaxReserve(Player player)
        {
            return GameData.Int(data.Find("user_level", player.level.ToString()), "r");
        }

        /// <summary>One stamina point back every stamina_recovery_time minutes, up to the level's max.</summary>
        void Recharge(Player player)
        {
            long period = data.Constant("stamina_recovery_time") * 60000L;
            int max = MaxStamina(player);
            if (player.stamina >= max || period <= 0)
                return;
            long points = (Now() - player.staminaTs) / period;
            player.stamina = (int)Math.Min(max, player.stamina + points);
            player.staminaTs += points * period;
        }

        // ---- request bodies: RequestBodyHelper sends booleans as "true"/"false" and lists as JSON text

        static string Required(JsonObject body, string key)
        {
            if (body[key] == null)
                throw new GameError(MissingParameterError, "no " + key);
            return body[key].ToString();
        }

        static int Int(JsonObject body, string key)
        {
            int value;
            if (!int.TryParse(Required(body, key), out value))
                throw new GameError(MissingParameterError, key + " is not a number");
            return value;
        }

        static bool Bool(JsonObject body, string key)
        {
            return body[key] != null && body[key].ToString().ToLowerInvariant() == "true";
        }

        static List<string> List(JsonObject body, string key)
        {
            JsonNode node = body[key];
            if (node is JsonValue && node.ToString().TrimStart().StartsWith("[", StringComparison.Ordinal))
                node = JsonNode.Parse(node.ToString());
            if (!(node is JsonArray))
                throw new GameError(MissingParameterError, "no list " + key);
            return node.AsArray().Select(n => n.ToString()).ToList();
        }
    }
}
