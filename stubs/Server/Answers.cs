// Stand-in for the game's server: the answer table. Each API name records the plain change its
// request names in the account (a flag, a squad's units, an equipped item ...) and answers with the
// account keys its caller reads. It applies no game rules: a battle is the active squad against the
// defending units the seed gives its target and a play wins it; crates and prices come from the seed
// data as it stands, and a speed-up costs what the client's formula shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn
{
    internal static class Answers
    {
        internal sealed class Entry
        {
            public readonly Func<Call, string> Change;
            public readonly string[] Keys;

            public Entry(Func<Call, string> change, params string[][] keys)
            {
                Change = change;
                Keys = keys.SelectMany(k => k).Distinct().ToArray();
            }
        }

        // Reply key groups, named after the callers that read them.
        static readonly string[] None = new string[0];
        static readonly string[] User = { "user_data" };
        static readonly string[] Units = { "user_data", "user_units", "user_decks", "user_tasks", "base_upgrades" };
        static readonly string[] Battle = { "battle_data", "user_data", "user_units", "use_combat_sim" };
        static readonly string[] Map = { "current_campaigns", "locations", "hunting_targets", "new_rival", "active_events", "raids_enabled", "raids", "raid_battles", "raid_status", "battleground_effect_data", "raid_rewards" };
        static readonly string[] Store = { "store_items", "is_vc_on_sale", "user_data", "user_units", "user_inventory", "user_tasks" };
        static readonly string[] Guild = { "faction", "faction_invites", "guild_bonus", "character_token", "user_data", "faction_info" };
        static readonly string[] GuildWar = { "guild_war_active", "guild_war_event_data", "guild_war_battles", "guild_war_matches", "guild_war_join_guild_msg", "guild_war_recruit_msg" };
        static readonly string[] GuildWarRankings = { "guild_war_local_rankings", "guild_war_global_rankings", "guild_war_member_rankings" };
        static readonly string[] League = { "league_data", "league_rewards", "player_league_data", "league_rankings_data" };
        static readonly string[] Chat = { "chat_enabled", "chat_refresh_time" };
        static readonly string[] Init = Units.Concat(Map).Concat(Store).Concat(Chat).Concat(new[] {
            "client_version", "battle_to_resume", "user_achievements", "user_items", "mission_completions", "max_energy",
            "max_stamina", "latest_reports", "upgrades_data", "news", "equipment", "fusion_recipes", "traits_data",
            "feature_locks", "config_data", "variables", "command_pod_equipment_enabled", "new_trait_id",
            "new_trait_unit_index", "factions", "faction_levels", "faction_info", "faction_config", "faction",
            "faction_invites", "guild_bonus", "ranking_data", "misc" }).ToArray();

        public static readonly Dictionary<string, Entry> Table = new Dictionary<string, Entry>
        {
            // start-up and account
            ["getUserAccount"] = new Entry(LinkedAccount, User, new[] { "user_achievements" }),
            ["init"] = new Entry(FinishDueTasks, Init, GuildWar),
            ["update"] = new Entry(FinishDueTasks, Init, GuildWar),
            ["getUserData"] = new Entry(null, User),
            ["getVersionNumber"] = new Entry(null, None),
            ["recordEvent"] = new Entry(null, None),
            ["setDeviceToken"] = new Entry(c => Put(c.Account.State, "device_token", c.Arg("device_token")), None),
            ["setUserFlag"] = new Entry(SetUserFlag, None),
            ["setCurrency"] = new Entry(SetCurrency, User),
            ["resetDailyBonus"] = new Entry(null, User),

            // squads and units
            ["setDeckUnits"] = new Entry(SetDeckUnits, Units),
            ["setActiveDeck"] = new Entry(c => Deck(c) == null ? "No such squad." : Put(c.Account.Obj("user_data"), "active_deck", Int(c.Arg("deck_id"))), Units),
            ["setCommanderEquipment"] = new Entry(c => PutIn(Deck(c), "commander_item_id", Int(c.Arg("item_id")), "No such squad."), Units),
            ["rushRepairs"] = new Entry(c => Pay(c, SpeedUpCost(c, Int(Deck(c)?["repair_end_time"])), () => PutIn(Deck(c), "squad_damage", 0, "No such squad.")), Units),
            ["equipUnit"] = new Entry(c => PutIn(Unit(c), "equipment_id", Int(c.Arg("equipment_id")), "No such unit.", c), Units, new[] { "equipment" }),
            ["unequipUnit"] = new Entry(c => PutIn(Unit(c), "equipment_id", 0, "No such unit.", c), Units, new[] { "equipment" }),
            ["upgradeUnit"] = new Entry(UpgradeUnit, Units),
            ["salvageUnit"] = new Entry(SalvageUnit, Units),
            ["bulkSalvage"] = new Entry(BulkSalvage, Units),
            ["useTraitItem"] = new Entry(UseTraitItem, new[] { "new_trait_id", "new_trait_unit_index", "user_inventory" }),
            ["acceptTrait"] = new Entry(c => EndTrait(c, true), Units),
            ["rejectTrait"] = new Entry(c => EndTrait(c, false), Units),

            // battles: the active squad against the mission, rival, raid battle, war rival or event asked for
            ["startMission"] = new Entry(c => StartBattle(c, Find(c.Account.List("current_campaigns"), "id", c.Arg("mission_id")), Int(c.Arg("mission_id"))), Battle),
            ["startCampaign"] = new Entry(c => StartBattle(c, Find(c.Account.List("current_campaigns"), "id", c.Arg("campaign_id")), Int(c.Arg("campaign_id"))), Battle),
            ["startDungeonBattle"] = new Entry(StartDungeonBattle, Battle, new[] { "active_events" }),
            ["startHuntingBattle"] = new Entry(c => StartBattle(c, Find(c.Account.List("hunting_targets"), "user_id", c.Arg("target_user_id"))), Battle),
            ["startRevengeBattle"] = new Entry(StartRevengeBattle, Battle),
            ["fightRaidBattle"] = new Entry(c => StartBattle(c, Find(c.Account.List("raid_battles"), "id", c.Arg("raid_battle_id"))), Battle),
            ["fightGuildWar"] = new Entry(c => StartBattle(c, Find(c.Account.List("guild_war_battles"), "rival_id", c.Arg("rival_id"))), Battle),
            ["playCard"] = new Entry(PlayCard, Battle, new[] { "current_campaigns" }),
            ["forfeitBattle"] = new Entry(c => OpenBattle(c) == null ? "No such battle." : EndBattle(c, OpenBattle(c), false), Battle, new[] { "current_campaigns" }),
            ["getBattleResults"] = new Entry(c => OpenBattle(c) == null ? "No such battle." : null, Battle),
            ["getBattleReports"] = new Entry(null, new[] { "latest_reports", "battle_reports" }),

            // map, rivals, events, raids
            ["updateMapData"] = new Entry(null, Map, User, GuildWar),
            ["scanTargets"] = new Entry(null, User, new[] { "hunting_targets" }),
            ["getHuntingTargets"] = new Entry(null, new[] { "hunting_targets", "new_rival" }),
            ["setRivalViewed"] = new Entry(c => PutIn(Find(c.Account.List("hunting_targets"), "user_id", c.Arg("rival_id")), "is_new", false, "No such rival."), new[] { "hunting_targets" }),
            ["refillDungeonBattle"] = new Entry(RefillDungeonBattle, new[] { "active_events" }),
            ["claimEventRewards"] = new Entry(c => PutIn(Find(c.Account.List("active_events"), "id", c.Arg("event_id")), "claimed_rewards", 1, "No such event."), new[] { "active_events" }, User),
            ["updateRaidStatus"] = new Entry(null, Map),
            ["setRaidMarker"] = new Entry(c => PutIn(c.Account.Obj("raid_status")[c.Arg("raid_battle_id")] as JsonObject, "marker_id", Int(c.Arg("marker_id")), "No such raid battle."), Map),
            ["claimRaidReward"] = new Entry(ClaimRaidReward, Map),
            ["completeAchievement"] = new Entry(CompleteAchievement, new[] { "user_achievements" }, User),
            ["getRankings"] = new Entry(GetRankings, None),

            // fusion, store, base upgrades
            ["getUnitInfo"] = new Entry(c => FusionInfo(c, "unit_fusion_info", "card_id", c.Arg("unit_id")), None),
            ["getItemFusionInfo"] = new Entry(c => FusionInfo(c, "item_fusion_info", "item_id", c.Arg("item_id")), None),
            ["startFusion"] = new Entry(StartFusion, Store, Units),
            ["rushFusion"] = new Entry(c => Rush(c, "forging_end_time", FinishFusion), Store, Units),
            ["rushUnitUpgrade"] = new Entry(c => Rush(c, "unit_upgrade_end_time", FinishUnitUpgrade), Store, Units),
            ["completeStoreItem"] = new Entry(FinishDueTasks, Store, Units),
            ["getStoreData"] = new Entry(c => CountPurchases(c, null), Store),
            ["buyStoreItem"] = new Entry(BuyStoreItem, Store, Units),
            ["buyCoins"] = new Entry(BuyCoins, Store),
            ["rechargeStamina"] = new Entry(RechargeStamina, User),
            ["collectMoney"] = new Entry(CollectMoney, Units),
            ["buildBaseUpgrade"] = new Entry(BuildBaseUpgrade, Units),
            ["rushUpgrade"] = new Entry(c => Rush(c, "upgrade_end_time", FinishUpgrade), Units),
            ["verifyPurchase"] = new Entry(c => "The purchase could not be verified.", None),
            ["getPurchaseIdentifiers"] = new Entry(null, new[] { "identifiers" }),

            // league
            ["refreshLeagueData"] = new Entry(null, League),
            ["claimLeagueReward"] = new Entry(ClaimLeagueReward, League, Units),

            // guilds and guild war
            ["joinFaction"] = new Entry(JoinFaction, Guild),
            ["acceptFactionInvite"] = new Entry(JoinFaction, Guild),
            ["leaveFaction"] = new Entry(LeaveFaction, Guild),
            ["createFaction"] = new Entry(CreateFaction, Guild),
            ["updateFaction"] = new Entry(null, Guild),
            ["setFactionMessage"] = new Entry(c => PutIn(MyGuild(c), "message", c.Arg("text"), "You are not in a guild."), Guild),
            ["setFactionSettings"] = new Entry(c => PutIn(MyGuild(c), "recruitment_status", Int(c.Arg("recruitment_status")), "You are not in a guild.") ?? Put(MyGuild(c), "min_rating", Int(c.Arg("min_rating"))), Guild),
            ["kickFactionMember"] = new Entry(c => MyGuild(c) == null ? "You are not in a guild." : Remove(Member(c), MyGuild(c)["members"] as JsonArray), Guild),
            ["assignFactionLeader"] = new Entry(AssignFactionLeader, Guild),
            ["sendFactionInvite"] = new Entry(SendFactionInvite, Guild),
            ["getGuildMemberDeck"] = new Entry(GetGuildMemberDeck, None),
            ["getUsersLFG"] = new Entry(c => Filtered(c, "user_lfg", "name", c.Arg("name")), None),
            ["getTopFactions"] = new Entry(null, new[] { "guilds" }),
            ["getRecruitingFactions"] = new Entry(null, new[] { "recruiting_guilds" }),
            ["getGuildWarStatus"] = new Entry(null, GuildWar),
            ["refreshGuildRivals"] = new Entry(null, GuildWar),
            ["getGuildWarRankings"] = new Entry(null, GuildWar, GuildWarRankings),
            ["claimGuildWarReward"] = new Entry(c => Put(c.Account.Obj("guild_war_event_data"), "has_rewards", 0), GuildWar),

            // chat
            ["getChat"] = new Entry(ChatMessages, Chat),
            ["sendChat"] = new Entry(SendChat, Chat),
        };

        // ---- shared helpers ----

        static int Int(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }

        static int Int(JsonNode node)
        {
            return node == null ? 0 : Int(node.ToString());
        }

        static string Put(JsonObject target, string key, JsonNode value)
        {
            target[key] = value;
            return null;
        }

        /// <summary>Sets the key on the found object, or answers the error when nothing was found.</summary>
        static string PutIn(JsonObject target, string key, JsonNode value, string error, Call unitsChanged = null)
        {
            if (target == null)
                return error;
            target[key] = value;
            if (unitsChanged != null)
                SyncDecks(unitsChanged.Account);
            return null;
        }

        static string Remove(JsonNode item, JsonArray list)
        {
            if (item == null || list == null || !list.Remove(item))
                return "Not found.";
            return null;
        }

        /// <summary>The entry of the list (or keyed object) whose key field, as text, is the id.</summary>
        static JsonObject Find(JsonNode list, string key, string id)
        {
            IEnumerable<JsonNode> items = list is JsonArray ? (IEnumerable<JsonNode>)list.AsArray() : list is JsonObject ? list.AsObject().Select(p => p.Value) : Enumerable.Empty<JsonNode>();
            return items.OfType<JsonObject>().FirstOrDefault(o => o[key] != null && o[key].ToString() == id);
        }

        static JsonObject Deck(Call c) { return Find(c.Account.List("user_decks"), "deck_id", c.Arg("deck_id")); }

        static JsonObject Unit(Call c) { return Find(c.Account.List("user_units"), "unit_index", c.Arg("unit_index")); }

        /// <summary>Each squad's "units" holds the units whose deck_id names it.</summary>
        static void SyncDecks(Account account)
        {
            JsonArray units = account.List("user_units");
            foreach (JsonObject deck in account.List("user_decks").OfType<JsonObject>())
            {
                string deckID = deck["deck_id"]?.ToString();
                deck["units"] = new JsonArray(units.OfType<JsonObject>().Where(u => u["deck_id"]?.ToString() == deckID).Select(u => u.DeepClone()).ToArray());
            }
        }

        /// <summary>Makes the change for the hard-currency cost, which is taken once it is made; refused when the account is short.</summary>
        static string Pay(Call c, int cost, Func<string> change)
        {
            JsonObject userData = c.Account.Obj("user_data");
            if (Int(userData["tokens"]) < cost)
                return "Not enough Volt Coins.";
            string error = change();
            if (error == null)
                userData["tokens"] = Int(userData["tokens"]) - cost;
            return error;
        }

        /// <summary>
        /// The speed-up price of the time left until the end time, as the client shows it:
        /// ceil(((left - hc_f) / 3600)^hc_e × hc_ph), with the account's hc_f, hc_ph, hc_e or the client's
        /// defaults 0, 80 and 1.
        /// </summary>
        static int SpeedUpCost(Call c, long endTime)
        {
            float hours = Math.Max(0f, ((int)(endTime - c.Now) - (int)Float(c, "hc_f", 0f)) / 3600f);
            return (int)Math.Ceiling(Math.Pow(hours, Float(c, "hc_e", 1f)) * Float(c, "hc_ph", 80f));
        }

        static float Float(Call c, string key, float fallback)
        {
            JsonNode value = c.Account.State[key];
            return value == null ? fallback : float.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Ends the task whose end time is under the key for its speed-up price.</summary>
        static string Rush(Call c, string endKey, Func<Call, string> finish)
        {
            return Pay(c, SpeedUpCost(c, Int(c.Account.Obj("user_tasks")[endKey])), () => finish(c));
        }

        // ---- changes ----

        /// <summary>
        /// A stored account is reported as linked to the account the seed's linked_account names (made
        /// from the seed when it is not there yet): its credentials and user data, and the seed's platform_link.
        /// </summary>
        static string LinkedAccount(Call c)
        {
            JsonObject link = c.Server.Seed("linked_account") as JsonObject;
            string linkedID = link?["user_id"]?.ToString();
            if (link == null || c.Reply.ContainsKey("new_user") || linkedID == c.Account.UserID)
                return null;
            Account linked = c.Server.FindAccount(linkedID) ?? c.Server.CreateAccount(linkedID, Guid.NewGuid().ToString("N"));
            c.Reply["new_user"] = linked.UserID;
            c.Reply["new_password"] = linked.Password;
            c.Reply["platform_link"] = link["platform_link"]?.DeepClone();
            c.Reply["new_user_data"] = linked.Obj("user_data").DeepClone();
            return null;
        }

        static string SetUserFlag(Call c)
        {
            JsonObject flags = c.Account.Obj("user_data")["flags"] as JsonObject;
            if (flags == null)
                c.Account.Obj("user_data")["flags"] = flags = new JsonObject();
            string flag = c.Arg("flag");
            int value = Int(c.Arg("value"));
            // A flag the seed holds as a boolean stays a boolean.
            JsonValue old = flags[flag] as JsonValue;
            bool isBool = old != null && (old.GetValueKind() == JsonValueKind.True || old.GetValueKind() == JsonValueKind.False);
            flags[flag] = isBool ? (JsonNode)(value != 0) : value;
            return null;
        }

        static string SetCurrency(Call c)
        {
            foreach (string key in new[] { "tokens", "money", "salvage" })
                if (c.Form.ContainsKey(key))
                    c.Account.Obj("user_data")[key] = Int(c.Arg(key));
            return null;
        }

        static string SetDeckUnits(Call c)
        {
            JsonObject deck = Deck(c);
            if (deck == null)
                return "No such squad.";
            int deckID = Int(c.Arg("deck_id"));
            JsonArray units = c.Account.List("user_units");
            JsonObject slots = JsonNode.Parse(c.Arg("units")) as JsonObject;
            if (slots == null)
                return "Bad unit list.";
            foreach (var slot in slots)
                if (Find(units, "unit_index", slot.Value?.ToString()) == null)
                    return "No such unit.";

            foreach (JsonObject unit in units.OfType<JsonObject>().Where(u => Int(u["deck_id"]) == deckID))
            {
                unit["deck_id"] = 0;
                unit["slot_id"] = -1;
            }
            foreach (var slot in slots)
            {
                JsonObject unit = Find(units, "unit_index", slot.Value.ToString());
                unit["deck_id"] = deckID;
                unit["slot_id"] = Int(slot.Key);
            }
            SyncDecks(c.Account);
            if (c.Arg("activeYN") == "1")
                c.Account.Obj("user_data")["active_deck"] = deckID;
            return null;
        }

        static string SalvageUnit(Call c)
        {
            JsonObject unit = Unit(c);
            if (unit == null)
                return "No such unit.";
            JsonObject userData = c.Account.Obj("user_data");
            userData["salvage"] = Int(userData["salvage"]) + Int(unit["salvage_value"]);
            c.Account.List("user_units").Remove(unit);
            SyncDecks(c.Account);
            return null;
        }

        /// <summary>
        /// Scraps, for their listed scrap, the reserve units of level 1 whose seed entry names the
        /// tier as their "rarity", except the unit being upgraded.
        /// </summary>
        static string BulkSalvage(Call c)
        {
            JsonArray units = c.Account.List("user_units");
            JsonObject userData = c.Account.Obj("user_data");
            int upgrading = Int(c.Account.Obj("user_tasks")["unit_upgrade_index"]);
            foreach (JsonObject unit in units.OfType<JsonObject>().Where(u => Int(u["deck_id"]) == 0 && Int(u["level"]) == 1
                && u["rarity"]?.ToString() == c.Arg("tier") && Int(u["unit_index"]) != upgrading).ToList())
            {
                userData["salvage"] = Int(userData["salvage"]) + Int(unit["salvage_value"]);
                units.Remove(unit);
            }
            SyncDecks(c.Account);
            return null;
        }

        /// <summary>Takes the unit's listed scrap and records its upgrade as the task, ending after its listed time.</summary>
        static string UpgradeUnit(Call c)
        {
            JsonObject unit = Unit(c);
            if (unit == null)
                return "No such unit.";
            JsonObject userData = c.Account.Obj("user_data");
            userData["salvage"] = Int(userData["salvage"]) - Int(unit["upgrade_cost"]);
            JsonObject tasks = c.Account.Obj("user_tasks");
            tasks["unit_upgrade_index"] = Int(unit["unit_index"]);
            tasks["unit_upgrade_start_time"] = c.Now;
            tasks["unit_upgrade_end_time"] = c.Now + Int(unit["upgrade_time"]);
            return null;
        }

        /// <summary>Ends the unit upgrade task: the unit is one level up.</summary>
        static string FinishUnitUpgrade(Call c)
        {
            JsonObject tasks = c.Account.Obj("user_tasks");
            JsonObject unit = Find(c.Account.List("user_units"), "unit_index", tasks["unit_upgrade_index"]?.ToString());
            if (Int(tasks["unit_upgrade_index"]) <= 0 || unit == null)
                return "Nothing is being upgraded.";
            unit["level"] = Int(unit["level"]) + 1;
            tasks["unit_upgrade_index"] = 0;
            tasks["unit_upgrade_start_time"] = 0;
            tasks["unit_upgrade_end_time"] = 0;
            SyncDecks(c.Account);
            return null;
        }

        /// <summary>Takes the component units and records the recipe as the forge task, ending after its listed time.</summary>
        static string StartFusion(Call c)
        {
            JsonObject recipe = Find(c.Account.List("fusion_recipes"), "id", c.Arg("fusion_id"));
            if (recipe == null)
                return "No such recipe.";
            JsonArray units = c.Account.List("user_units");
            List<JsonObject> components = (JsonNode.Parse(c.Arg("components")) as JsonArray ?? new JsonArray()).Select(i => Find(units, "unit_index", i?.ToString())).ToList();
            if (components.Contains(null))
                return "No such unit.";
            foreach (JsonObject unit in components)
                units.Remove(unit);
            JsonObject tasks = c.Account.Obj("user_tasks");
            tasks["forging_item_id"] = Int(recipe["id"]);
            tasks["forging_trait_id"] = Int(c.Arg("trait_id"));
            tasks["forging_start_time"] = c.Now;
            tasks["forging_end_time"] = c.Now + Int(recipe["time"]);
            SyncDecks(c.Account);
            return null;
        }

        /// <summary>Ends the forge task: the recipe's units join the reserves (listed as new), its items the inventory.</summary>
        static string FinishFusion(Call c)
        {
            JsonObject tasks = c.Account.Obj("user_tasks");
            JsonObject recipe = Find(c.Account.List("fusion_recipes"), "id", tasks["forging_item_id"]?.ToString());
            if (Int(tasks["forging_item_id"]) <= 0 || recipe == null)
                return "Nothing is being fused.";
            int number = recipe["number"] == null ? 1 : Int(recipe["number"]);
            if (Int(recipe["card_id"]) > 0)
            {
                JsonArray units = c.Account.List("user_units");
                JsonArray newUnits = new JsonArray();
                for (int n = 0; n < number; n++)
                {
                    int index = units.OfType<JsonObject>().Select(u => Int(u["unit_index"])).DefaultIfEmpty(0).Max() + 1;
                    JsonObject unit = new JsonObject { ["unit_index"] = index, ["unit_id"] = Int(recipe["card_id"]), ["deck_id"] = 0, ["slot_id"] = -1, ["level"] = 1, ["trait_id"] = Int(tasks["forging_trait_id"]) };
                    units.Add(unit);
                    newUnits.Add(unit.DeepClone());
                }
                c.Reply["new_units"] = newUnits;
            }
            if (Int(recipe["item_id"]) > 0)
            {
                JsonObject owned = Find(c.Account.List("user_inventory"), "item_id", recipe["item_id"].ToString());
                if (owned == null)
                    c.Account.List("user_inventory").Add(owned = new JsonObject { ["item_id"] = Int(recipe["item_id"]), ["num_owned"] = 0 });
                owned["num_owned"] = Int(owned["num_owned"]) + number;
            }
            tasks["forging_item_id"] = 0;
            tasks["forging_trait_id"] = 0;
            tasks["forging_start_time"] = 0;
            tasks["forging_end_time"] = 0;
            return null;
        }

        /// <summary>The research, unit upgrade and forge tasks whose end time has passed end as a rush ends them.</summary>
        static string FinishDueTasks(Call c)
        {
            JsonObject tasks = c.Account.Obj("user_tasks");
            if (Int(tasks["upgrading_id"]) > 0 && Int(tasks["upgrade_end_time"]) <= c.Now)
                FinishUpgrade(c);
            if (Int(tasks["unit_upgrade_index"]) > 0 && Int(tasks["unit_upgrade_end_time"]) <= c.Now)
                FinishUnitUpgrade(c);
            if (Int(tasks["forging_item_id"]) > 0 && Int(tasks["forging_end_time"]) <= c.Now)
                FinishFusion(c);
            return null;
        }

        static string UseTraitItem(Call c)
        {
            JsonObject item = Find(c.Account.List("equipment"), "id", c.Arg("equipment_id"));
            if (Unit(c) == null || item == null)
                return "No such unit or item.";
            c.Account.State["new_trait_id"] = Int(item["apply_trait"]);
            c.Account.State["new_trait_unit_index"] = Int(c.Arg("unit_index"));
            // The item is used up.
            JsonObject owned = Find(c.Account.List("user_inventory"), "item_id", c.Arg("equipment_id"));
            if (owned != null)
                owned["num_owned"] = Math.Max(0, Int(owned["num_owned"]) - 1);
            return null;
        }

        static string EndTrait(Call c, bool accept)
        {
            JsonObject unit = Find(c.Account.List("user_units"), "unit_index", c.Account.State["new_trait_unit_index"]?.ToString());
            if (accept && unit != null)
                unit["trait_id"] = Int(c.Account.State["new_trait_id"]);
            c.Account.State["new_trait_id"] = 0;
            c.Account.State["new_trait_unit_index"] = 0;
            SyncDecks(c.Account);
            return null;
        }

        /// <summary>
        /// Opens a battle against the source (a campaign, rival, raid battle, war rival or event battle):
        /// the player's deck is the active squad's units as they stand (uids from 1), the enemy's the
        /// source's defend_deck (uids from 101), on the seed's battle_base (commanders, their health); the
        /// player hosts and attacks, or defends when the client's simulator is on (it plays the defending
        /// deck), and turn 1 draws three of the player's cards as the simulator does. A win pays the
        /// source's gold, xp and sp; a won mission moves its campaign on.
        /// </summary>
        static string StartBattle(Call c, JsonObject source, int missionID = 0)
        {
            JsonObject battle = c.Server.Seed("battle_base") as JsonObject;
            JsonArray enemies = source?["defend_deck"] as JsonArray;
            if (battle == null || enemies == null)
                return "No battle available.";
            JsonObject userData = c.Account.Obj("user_data");
            string active = userData["active_deck"]?.ToString();
            JsonObject squad = new JsonObject(), enemy = new JsonObject(), cards = new JsonObject();
            int uid = 0;
            foreach (JsonObject unit in c.Account.List("user_units").OfType<JsonObject>().Where(u => u["deck_id"]?.ToString() == active).OrderBy(u => Int(u["slot_id"])))
            {
                squad[(++uid).ToString()] = unit.DeepClone();
                cards[uid.ToString()] = unit.DeepClone();
            }
            for (int i = 0; i < enemies.Count; i++)
            {
                enemy[(101 + i).ToString()] = enemies[i]?.DeepClone();
                cards[(101 + i).ToString()] = enemies[i]?.DeepClone();
            }
            long id = c.Server.NextID();
            battle["battle_id"] = id;
            battle["host_id"] = Int(c.Account.UserID);
            bool attacks = c.Account.State["use_combat_sim"]?.ToString() != "true";
            battle["host_is_attacker"] = attacks;
            battle["random_seed"] = id;
            battle["enemy_name"] = (source["enemy_name"] ?? source["name"])?.DeepClone();
            battle["enemy_size"] = enemies.Count;
            battle["player_equipment_id"] = Int(Find(c.Account.List("user_decks"), "deck_id", active)?["commander_item_id"]);
            battle["mission_id"] = missionID;
            battle["attack_deck"] = attacks ? squad : enemy;
            battle["defend_deck"] = attacks ? enemy : squad;
            battle["card_map"] = cards;
            battle["turn"] = new JsonObject { ["1"] = Turn(new JsonArray(squad.Take(3).Select(p => (JsonNode)Int(p.Key)).ToArray()), new JsonArray()) };
            c.Account.State["battle_data"] = battle;
            c.Account.State["battle_to_resume"] = id;
            c.Account.State["battle_reward"] = new JsonObject
            {
                ["user_id"] = c.Account.UserID, ["gold"] = Int(source["gold"]), ["xp"] = Int(source["xp"]), ["sp"] = Int(source["sp"]),
            };
            return null;
        }

        static JsonObject Turn(JsonArray draws, JsonArray plays)
        {
            return new JsonObject
            {
                ["begin"] = new JsonArray(), ["draws"] = draws, ["plays"] = plays, ["upkeep"] = new JsonArray(), ["actions"] = new JsonArray(),
                ["end"] = new JsonArray(), ["removal"] = new JsonObject { ["attack_kill"] = new JsonArray(), ["defend_kill"] = new JsonArray() },
            };
        }

        /// <summary>Revenge on the rival of a battle report not yet avenged.</summary>
        static string StartRevengeBattle(Call c)
        {
            JsonObject report = Find(c.Account.List("battle_reports"), "time", c.Arg("timestamp"));
            if (report == null)
                return "No such battle report.";
            return StartBattle(c, Find(c.Account.List("hunting_targets"), "user_id", c.Arg("target_user_id"))) ?? Put(report, "got_revenge", 1);
        }

        /// <summary>
        /// The account's battle still being fought, when the request names it by its ids, or by the ids 0
        /// that a resume after a restart sends; else null.
        /// </summary>
        static JsonObject OpenBattle(Call c)
        {
            JsonObject battle = c.Account.State["battle_data"] as JsonObject;
            if (battle == null || battle["winner"] != null)
                return null;
            bool resume = c.Long("battle_id") == 0 && c.Long("host_id") == 0;
            return resume || (c.Arg("battle_id") == battle["battle_id"]?.ToString() && c.Arg("host_id") == battle["host_id"]?.ToString()) ? battle : null;
        }

        /// <summary>The card of the player's deck the client played, at the slot it sent, is the next turn's play; it wins the battle.</summary>
        static string PlayCard(Call c)
        {
            JsonObject battle = OpenBattle(c);
            if (battle == null)
                return "No such battle.";
            if (battle[battle["host_is_attacker"].GetValue<bool>() ? "attack_deck" : "defend_deck"][c.Arg("card_uid")] == null)
                return "No such card.";
            JsonObject turns = battle["turn"].AsObject();
            JsonObject play = new JsonObject { ["card_uid"] = Int(c.Arg("card_uid")), ["field_order"] = Int(c.Arg("field_order")), ["status"] = new JsonArray() };
            turns[(turns.Count + 1).ToString()] = Turn(new JsonArray(), new JsonArray(play));
            return EndBattle(c, battle, true);
        }

        /// <summary>
        /// Ends the battle: won, it pays its reward (gold, xp, scrap) to the account and a won mission
        /// moves its campaign on one part, its last part completing it (level up); lost, it pays nothing.
        /// </summary>
        static string EndBattle(Call c, JsonObject battle, bool won)
        {
            battle["winner"] = won;
            c.Account.State["battle_to_resume"] = 0;
            if (!won)
                return null;
            JsonObject reward = c.Account.Obj("battle_reward");
            battle["rewards"] = new JsonArray(reward.DeepClone());
            JsonObject userData = c.Account.Obj("user_data");
            userData["money"] = Int(userData["money"]) + Int(reward["gold"]);
            userData["xp"] = Int(userData["xp"]) + Int(reward["xp"]);
            userData["salvage"] = Int(userData["salvage"]) + Int(reward["sp"]);
            JsonObject campaign = Find(c.Account.List("current_campaigns"), "id", battle["mission_id"]?.ToString());
            if (campaign != null)
            {
                campaign["progress"] = Int(campaign["progress"]) + 1;
                if (Int(campaign["progress"]) >= Int(campaign["max_progress"]))
                    campaign["level"] = Int(campaign["level"]) + 1;
            }
            return null;
        }

        /// <summary>
        /// Spends one of the event's attempts, counting those recharged since the last count (one per
        /// recharge duration, up to the most), on a battle against the event's defending units.
        /// </summary>
        static string StartDungeonBattle(Call c)
        {
            JsonObject battle = Find(c.Account.List("active_events"), "id", c.Arg("event_id"))?["battle_data"] as JsonObject;
            if (battle == null)
                return "No such event.";
            int attempts = Int(battle["num_attempts"]);
            int duration = Int(battle["attempt_recharge_duration"]);
            long updated;
            long.TryParse(battle["attempt_update_time"]?.ToString(), out updated);
            long recharged = duration > 0 ? (c.Now - updated) / duration : 0;
            if (recharged > 0)
                attempts = (int)Math.Min(attempts + recharged, Int(battle["max_attempts"]));
            string error = attempts <= 0 ? "No attempts left." : StartBattle(c, battle);
            if (error != null)
                return error;
            battle["num_attempts"] = attempts - 1;
            battle["attempt_update_time"] = c.Now;
            return null;
        }

        /// <summary>
        /// Buys the league reward for its cost in league tokens: its unit ("unit_id", "number" of
        /// them, at least one) joins the player's units as new units.
        /// </summary>
        static string ClaimLeagueReward(Call c)
        {
            JsonObject reward = Find(c.Account.List("league_rewards"), "id", c.Arg("reward_id"));
            if (reward == null)
                return "No such reward.";
            JsonObject league = c.Account.Obj("player_league_data");
            league["league_tokens"] = Int(league["league_tokens"]) - Int(reward["cost"]);
            JsonArray units = c.Account.List("user_units");
            JsonArray newUnits = new JsonArray();
            for (int n = 0; n < Math.Max(1, Int(reward["number"])); n++)
            {
                int index = units.OfType<JsonObject>().Select(u => Int(u["unit_index"])).DefaultIfEmpty(0).Max() + 1;
                JsonObject unit = new JsonObject { ["unit_index"] = index, ["unit_id"] = Int(reward["unit_id"]), ["deck_id"] = 0, ["slot_id"] = -1, ["level"] = 1 };
                units.Add(unit);
                newUnits.Add(unit.DeepClone());
            }
            c.Reply["new_units"] = newUnits;
            return null;
        }

        /// <summary>The event's attempts back to the most, for its refill cost.</summary>
        static string RefillDungeonBattle(Call c)
        {
            JsonObject battle = Find(c.Account.List("active_events"), "id", c.Arg("event_id"))?["battle_data"] as JsonObject;
            return Pay(c, Int(battle?["refill_cost"]), () => PutIn(battle, "num_attempts", battle?["max_attempts"]?.DeepClone(), "No such event."));
        }

        /// <summary>
        /// The claimed reward leaves the list: raid_rewards holds the unclaimed ones (the rewards popup
        /// opens while the list has any and closes when a claim empties it).
        /// </summary>
        static string ClaimRaidReward(Call c)
        {
            JsonObject reward = c.Account.List("raid_rewards").OfType<JsonObject>().FirstOrDefault(r =>
                r["raid_battle_id"]?.ToString() == c.Arg("raid_battle_id") && r["raid_event_index"]?.ToString() == c.Arg("raid_event_index"));
            return reward == null ? "No such reward." : Remove(reward, c.Account.List("raid_rewards"));
        }

        /// <summary>A finished objective leaves the list and its reward (sc gold, hc volt coins) is paid.</summary>
        static string CompleteAchievement(Call c)
        {
            JsonObject achievement = Find(c.Account.List("user_achievements"), "achievement_id", c.Arg("achievement_id"));
            if (achievement != null && Int(achievement["progress"]) < Int(achievement["max_progress"]))
                return "This objective is not finished.";
            JsonObject userData = c.Account.Obj("user_data");
            JsonObject reward = achievement?["reward"] as JsonObject;
            if (reward != null)
            {
                userData["money"] = Int(userData["money"]) + Int(reward["sc"]);
                userData["tokens"] = Int(userData["tokens"]) + Int(reward["hc"]);
            }
            return Remove(achievement, c.Account.List("user_achievements"));
        }

        /// <summary>
        /// Gold for volt coins at the price the client shows: ceil(sc_b × amount^sc_e), with the
        /// account's sc_b/sc_e or the client's defaults 0.2 and 0.75.
        /// </summary>
        static string BuyCoins(Call c)
        {
            JsonObject userData = c.Account.Obj("user_data");
            int amount = Int(c.Arg("amount"));
            double scBase = c.Account.State["sc_b"] != null ? double.Parse(c.Account.State["sc_b"].ToString(), System.Globalization.CultureInfo.InvariantCulture) : 0.2;
            double scExp = c.Account.State["sc_e"] != null ? double.Parse(c.Account.State["sc_e"].ToString(), System.Globalization.CultureInfo.InvariantCulture) : 0.75;
            int cost = (int)Math.Ceiling(scBase * Math.Pow(Math.Max(amount, 0), scExp));
            if (Int(userData["tokens"]) < cost)
                return "Not enough Volt Coins.";
            userData["tokens"] = Int(userData["tokens"]) - cost;
            userData["money"] = Int(userData["money"]) + amount;
            return null;
        }

        /// <summary>
        /// Stamina back to its most, for the speed-up price of the time until it would be full (a point per
        /// stamina_recharge_time from last_stam_update_time, as the client counts it).
        /// </summary>
        static string RechargeStamina(Call c)
        {
            JsonObject userData = c.Account.Obj("user_data");
            long full = Int(userData["last_stam_update_time"]) + (long)(Int(userData["max_stamina"]) - Int(userData["stamina"])) * Int(userData["stamina_recharge_time"]);
            return Pay(c, SpeedUpCost(c, full), () => Put(userData, "stamina", userData["max_stamina"]?.DeepClone()));
        }

        static string GetRankings(Call c)
        {
            string id = c.Arg("ranking_id");
            JsonNode boards = c.Account.State["ranking_data"];
            JsonObject board = Find(boards, "ranking_name", id);
            if (board == null && boards is JsonObject)
                board = boards[id] as JsonObject;
            // A raid battle's board is the damage ranking in its status (ranking_index = battle id).
            if (board == null && id == "raid")
                board = (c.Account.State["raid_status"] as JsonObject)?[c.Arg("ranking_index")]?["damage_rankings"] as JsonObject;
            c.Reply["rankings"] = board != null ? board.DeepClone() : new JsonObject { ["ranking_name"] = id, ["name"] = id, ["data"] = new JsonArray() };
            return null;
        }

        /// <summary>The recipe making the card or item, and the recipes that use it.</summary>
        static string FusionInfo(Call c, string replyKey, string idKey, string id)
        {
            JsonArray recipes = c.Account.List("fusion_recipes");
            JsonObject made = Find(recipes, idKey, id);
            IEnumerable<JsonNode> components = made?["resource"] is JsonArray resource
                ? resource.OfType<JsonObject>().Where(r => r[idKey] != null).Select(r => (JsonNode)new JsonObject { [idKey] = r[idKey].DeepClone() })
                : Enumerable.Empty<JsonNode>();
            IEnumerable<JsonNode> usedIn = recipes.OfType<JsonObject>()
                .Where(r => r["resource"] is JsonArray res && res.OfType<JsonObject>().Any(x => x[idKey]?.ToString() == id) && r[idKey] != null)
                .Select(r => (JsonNode)new JsonObject { [idKey] = r[idKey].DeepClone() });
            c.Reply[replyKey] = new JsonObject
            {
                [idKey == "card_id" ? "id" : "item_id"] = Int(id),
                ["components"] = new JsonArray(components.ToArray()),
                ["used_in"] = new JsonArray(usedIn.ToArray()),
            };
            return null;
        }

        /// <summary>
        /// Takes the price the item lists for the chosen currency (refusing an expected_cost other than
        /// it) and adds the units the seed's item holds ("cards_received": unit id → count) as new units.
        /// </summary>
        static string BuyStoreItem(Call c)
        {
            JsonObject item = Find(c.Account.List("store_items"), "id", c.Arg("item_id"));
            if (item == null)
                return "No such store item.";
            JsonObject userData = c.Account.Obj("user_data");
            string cost = c.Arg("cost_type") == "2" ? "sc_cost" : c.Arg("cost_type") == "1" ? "hc_cost" : null;
            string purse = c.Arg("cost_type") == "2" ? "money" : "tokens";
            // The client sends the price it showed (gold with group separators, "1,200"); a
            // price other than the item's own is refused.
            if (cost != null && Int(new string(c.Arg("expected_cost").Where(char.IsDigit).ToArray())) != Int(item[cost]))
                return "The price of this item has changed.";
            if (cost != null)
                userData[purse] = Int(userData[purse]) - Int(item[cost]);

            JsonArray units = c.Account.List("user_units");
            JsonArray newUnits = new JsonArray();
            if (item["cards_received"] is JsonObject received)
            {
                foreach (var card in received)
                {
                    for (int n = 0; n < Int(card.Value); n++)
                    {
                        int index = units.OfType<JsonObject>().Select(u => Int(u["unit_index"])).DefaultIfEmpty(0).Max() + 1;
                        JsonObject unit = new JsonObject { ["unit_index"] = index, ["unit_id"] = Int(card.Key), ["deck_id"] = 0, ["slot_id"] = -1, ["level"] = 1 };
                        units.Add(unit);
                        newUnits.Add(unit.DeepClone());
                    }
                }
            }
            if (newUnits.Count > 0)
                c.Reply["new_units"] = newUnits;
            return CountPurchases(c, item);
        }

        /// <summary>
        /// Each offer's "num_purchases" is the player's purchases of it in the current period (the UTC
        /// day, kept as "purchase_day"); the bought offer, if any, counts one more.
        /// </summary>
        static string CountPurchases(Call c, JsonObject bought)
        {
            long day = c.Now / 86400;
            foreach (JsonObject item in c.Account.List("store_items").OfType<JsonObject>())
            {
                if (Int(item["purchase_day"]) != day)
                {
                    item["num_purchases"] = 0;
                    item["purchase_day"] = day;
                }
                if (item == bought)
                    item["num_purchases"] = Int(item["num_purchases"]) + 1;
            }
            return null;
        }

        /// <summary>
        /// The bank moves to the player: the stored amount (user_tasks.money_amount) plus what the
        /// base's upgrades list per hour since the last collection, up to their bank cap.
        /// </summary>
        static string CollectMoney(Call c)
        {
            JsonObject tasks = c.Account.Obj("user_tasks");
            JsonObject userData = c.Account.Obj("user_data");
            long elapsed = Math.Max(0L, c.Now - Int(tasks["money_collect_time"]));
            long bank = Math.Min(Int(tasks["money_amount"]) + elapsed * SumStat(c.Account, "sc_per_hour") / 3600L, SumStat(c.Account, "bank_max"));
            // Only what fits under the gold cap is collected; the rest stays in the bank.
            long amount = Math.Min(bank, Math.Max(0L, Int(userData["money_cap"]) - Int(userData["money"])));
            userData["money"] = Int(userData["money"]) + amount;
            tasks["money_amount"] = bank - amount;
            tasks["money_collect_time"] = c.Now;
            c.Reply["collected_money"] = amount;
            return null;
        }

        /// <summary>The stat summed over the current level of every upgrade the base has.</summary>
        static long SumStat(Account account, string stat)
        {
            return account.List("base_upgrades").OfType<JsonObject>().Sum(u =>
                (long)Int(Find(Find(account.List("upgrades_data"), "id", u["upgrade_id"]?.ToString())?["stats"], "level", u["level"]?.ToString())?[stat]));
        }

        /// <summary>Records the upgrade as the base's task, ending after the next level's listed time, for its listed gold.</summary>
        static string BuildBaseUpgrade(Call c)
        {
            JsonObject definition = Find(c.Account.List("upgrades_data"), "id", c.Arg("upgrade_id"));
            if (definition == null)
                return "No such upgrade.";
            int level = Int(Find(c.Account.List("base_upgrades"), "upgrade_id", c.Arg("upgrade_id"))?["level"]);
            JsonObject next = Find(definition["stats"], "level", (level + 1).ToString());
            JsonObject tasks = c.Account.Obj("user_tasks");
            tasks["upgrading_id"] = Int(c.Arg("upgrade_id"));
            tasks["upgrade_start_time"] = c.Now;
            tasks["upgrade_end_time"] = c.Now + Int(next?["time"]);
            c.Account.Obj("user_data")["money"] = Int(c.Account.Obj("user_data")["money"]) - Int(next?["sc_cost"]);
            return null;
        }

        /// <summary>Ends the base's upgrade task: the upgrade is one level up.</summary>
        static string FinishUpgrade(Call c)
        {
            JsonObject tasks = c.Account.Obj("user_tasks");
            string upgradeID = tasks["upgrading_id"]?.ToString();
            if (Int(upgradeID) <= 0)
                return "Nothing is being upgraded.";
            JsonArray upgrades = c.Account.List("base_upgrades");
            JsonObject upgrade = Find(upgrades, "upgrade_id", upgradeID);
            if (upgrade == null)
                upgrades.Add(upgrade = new JsonObject { ["upgrade_id"] = Int(upgradeID), ["level"] = 0 });
            upgrade["level"] = Int(upgrade["level"]) + 1;
            tasks["upgrading_id"] = 0;
            tasks["upgrade_start_time"] = 0;
            tasks["upgrade_end_time"] = 0;
            return null;
        }

        // ---- guilds ----

        static JsonObject MyGuild(Call c)
        {
            JsonObject guild = c.Account.State["faction"] as JsonObject;
            return guild != null && Int(guild["faction_id"]) > 0 ? guild : null;
        }

        static JsonObject Member(Call c)
        {
            return Find(MyGuild(c)?["members"], "user_id", c.Arg("target_user_id"));
        }

        static JsonObject MeAsMember(Call c, string guildID, bool leader)
        {
            JsonObject userData = c.Account.Obj("user_data");
            return new JsonObject
            {
                ["faction_id"] = guildID, ["user_id"] = c.Account.UserID, ["name"] = userData["name"]?.DeepClone(),
                ["rating"] = Int(userData["hunting_elo"]), ["is_leader"] = leader ? 1 : 0, ["online"] = 1,
                ["last_active"] = c.Now, ["level"] = Int(userData["level"]), ["power_level"] = "1",
            };
        }

        static string SetGuild(Call c, JsonObject guild)
        {
            c.Account.State["faction"] = guild;
            c.Account.Obj("user_data")["faction_id"] = Int(guild["faction_id"]);
            return null;
        }

        /// <summary>Joins a guild the account knows of (listed or inviting) as a member.</summary>
        static string JoinFaction(Call c)
        {
            string id = c.Arg("faction_id");
            // An id of the account's factions (not guilds) makes the player one of its members.
            if (Find(c.Account.List("factions"), "id", id) != null)
                return Put(c.Account.State, "faction_info", new JsonObject { ["faction_id"] = Int(id), ["num_members"] = 1, ["total_rating"] = Int(c.Account.Obj("user_data")["hunting_elo"]) });
            JsonObject guild = Find(c.Account.List("faction_invites"), "faction_id", id)
                ?? Find(c.Account.List("recruiting_guilds"), "faction_id", id)
                ?? Find(c.Account.List("guilds"), "faction_id", id);
            if (guild == null)
                return "No such guild.";
            guild = (JsonObject)guild.DeepClone();
            guild["faction_id"] = id;
            JsonArray members = guild["members"] as JsonArray;
            if (members == null)
                guild["members"] = members = new JsonArray();
            members.Add(MeAsMember(c, id, false));
            guild["num_members"] = members.Count;
            Remove(Find(c.Account.List("faction_invites"), "faction_id", id), c.Account.List("faction_invites"));
            return SetGuild(c, guild);
        }

        /// <summary>Leaves the guild and the faction the account has.</summary>
        static string LeaveFaction(Call c)
        {
            if (c.Account.State["faction_info"] is JsonObject)
                c.Account.State["faction_info"] = new JsonObject { ["faction_id"] = 0, ["num_members"] = 0, ["total_rating"] = 0 };
            return SetGuild(c, new JsonObject { ["faction_id"] = "0" });
        }

        static string CreateFaction(Call c)
        {
            string id = c.Server.NextID().ToString();
            JsonObject userData = c.Account.Obj("user_data");
            return SetGuild(c, new JsonObject
            {
                ["faction_id"] = id, ["name"] = c.Arg("faction_name"), ["leader_id"] = c.Account.UserID,
                ["leader_name"] = userData["name"]?.DeepClone(), ["num_members"] = 1, ["message"] = "",
                ["members"] = new JsonArray(MeAsMember(c, id, true)),
            });
        }

        static string AssignFactionLeader(Call c)
        {
            JsonObject member = Member(c);
            if (member == null)
                return "No such member.";
            foreach (JsonObject m in MyGuild(c)["members"].AsArray().OfType<JsonObject>())
                m["is_leader"] = m == member ? 1 : 0;
            MyGuild(c)["leader_id"] = member["user_id"]?.DeepClone();
            MyGuild(c)["leader_name"] = member["name"]?.DeepClone();
            return null;
        }

        /// <summary>An invite to the sender's guild goes to the player, when the player has an account here.</summary>
        static string SendFactionInvite(Call c)
        {
            Account target = c.Server.FindAccount(c.Arg("target_user_id"));
            if (MyGuild(c) == null || target == null)
                return "No such player or guild.";
            JsonObject invite = (JsonObject)MyGuild(c).DeepClone();
            invite.Remove("members");
            target.List("faction_invites").Add(invite);
            return null;
        }

        static string GetGuildMemberDeck(Call c)
        {
            Account target = c.Server.FindAccount(c.Arg("target_user_id"));
            if (target == null)
                return "No such player.";
            string active = target.Obj("user_data")["active_deck"]?.ToString();
            c.Reply["member_deck"] = new JsonObject
            {
                ["deck_id"] = Int(active),
                ["units"] = new JsonArray(target.List("user_units").OfType<JsonObject>().Where(u => u["deck_id"]?.ToString() == active).Select(u => u.DeepClone()).ToArray()),
            };
            return null;
        }

        /// <summary>The account's list under the key, narrowed to entries whose field contains the text.</summary>
        static string Filtered(Call c, string key, string field, string text)
        {
            c.Reply[key] = new JsonArray(c.Account.List(key).OfType<JsonObject>()
                .Where(o => text.Length == 0 || (o[field]?.ToString() ?? "").IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                .Select(o => o.DeepClone()).ToArray());
            return null;
        }

        // ---- chat ----

        static string ChatMessages(Call c)
        {
            string room = c.Arg("chat_room");
            JsonArray messages;
            if (!c.Server.Rooms.TryGetValue(room, out messages))
                c.Server.Rooms[room] = messages = new JsonArray();
            long last;
            long.TryParse(c.Arg("last_chat_id"), out last);
            c.Reply["chat_messages"] = new JsonObject
            {
                [room] = new JsonArray(messages.OfType<JsonObject>().Where(m => (long)m["time"] > last).Select(m => m.DeepClone()).ToArray()),
            };
            return null;
        }

        static string SendChat(Call c)
        {
            ChatMessages(c);
            c.Server.Rooms[c.Arg("chat_room")].Add(new JsonObject
            {
                ["time"] = c.Now, ["gametime"] = c.Now, ["user_id"] = c.Account.UserID,
                ["name"] = c.Account.Obj("user_data")["name"]?.DeepClone(), ["text"] = c.Arg("text"),
            });
            return null;
        }
    }
}
