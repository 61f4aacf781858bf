// Stand-in for the game's server: the hunting stages and areas with their clear status, mercenaries, area bonuses and
// ability sets, answered from State; a hunt started (stamina spent, the area's waves from the master tables), a
// delegated hunt (its rewards given) and the endless dungeon (play count, score and deepest floor kept).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Less stamina than the area costs.</summary>
		public const int ErrStaminaShort = 5004;
		/// <summary>The stage is out of its play period.</summary>
		public const int ErrPlayPeriod = 5012;
		/// <summary>The area is locked, or not complete for a delegated hunt.</summary>
		public const int ErrAreaNotClear = 5015;

		private const int StatusOpen = 1, StatusComplete = 3, BonusStaminaHalf = 1, RewardMaterial = 2;

		private JsonObject GetHuntingStage(JsonObject request) { return Copy("hunt_stage"); }

		private JsonObject GetMercenaryList(JsonObject request) { return Copy("mercenary_list"); }

		private JsonObject GetHuntBonusArea(JsonObject request) { return Copy("hunt_bonus"); }

		private JsonObject GetAbilityFormation(JsonObject request) { return Copy("ability_formation"); }

		/// <summary>{stage_id, area_id, friend_id, party_index, ability_index}: spends the stamina and answers the hunt;
		/// "story" when the area still has its story to play (played once).</summary>
		private JsonObject StartHunting(JsonObject request)
		{
			JsonObject area = PayArea(request, StatusOpen);
			JsonObject answer = BeginHunt(request, request["party_index"].GetValue<int>());
			JsonNode friend = State["mercenary_list"].AsArray().FirstOrDefault(m => m["id"].GetValue<int>() == request["friend_id"].GetValue<int>());
			if (friend != null) answer["friend"] = friend.DeepClone();
			if (area["story"] != null)
			{
				answer["story"] = area["story"].DeepClone();
				area.Remove("story");
			}
			return answer;
		}

		/// <summary>{stage_id, area_id, deck_index}: a complete area hunted at once: stamina spent, the enemies' gold,
		/// exp and drops (each wave's) given.</summary>
		private JsonObject AutoHunting(JsonObject request)
		{
			PayArea(request, StatusComplete);
			int areaId = request["area_id"].GetValue<int>();
			return HuntReward(areaId, AreaMaster(areaId)["wave"].GetValue<int>());
		}

		/// <summary>The enemies' gold, exp and drops of that many waves of the area, given.</summary>
		private JsonObject HuntReward(int areaId, int waves)
		{
			JsonObject[] enemies = Enemies(areaId);
			int gold = waves * enemies.Sum(e => e["gold"].GetValue<int>()), exp = waves * enemies.Sum(e => e["exp"].GetValue<int>());
			var drop = new JsonArray();
			foreach (IGrouping<int, JsonObject> material in enemies.GroupBy(e => e["drop"].GetValue<int>()).Where(g => g.Key != 0))
			{
				int volume = waves * material.Count();
				drop.Add(new JsonObject { ["type"] = RewardMaterial, ["id"] = material.Key, ["volume"] = volume });
				JsonArray materials = State["material_list"].AsArray();
				JsonNode held = materials.FirstOrDefault(m => m["id"].GetValue<int>() == material.Key);
				if (held == null)
					materials.Add(new JsonObject { ["id"] = material.Key, ["volume"] = volume, ["lock"] = false, ["sell_volume"] = 0, ["stock_volume"] = 100 });
				else
					held["volume"] = held["volume"].GetValue<int>() + volume;
			}
			Reward(gold, exp);
			return new JsonObject
			{
				["drop"] = drop, ["gamble"] = false, ["exp"] = exp, ["gold"] = gold, ["m_exp"] = exp,
				["area_bonus"] = new JsonArray(Bonuses(areaId).Select(b => (JsonNode)b).ToArray()),
			};
		}

		private JsonObject GetEndlessDungeonStatus(JsonObject request)
		{
			JsonObject endless = State["endless_dungeon"].AsObject();
			return new JsonObject { ["play_count"] = endless["play_count"].DeepClone(), ["enemy_score"] = endless["enemy_score"].DeepClone(), ["max_floor"] = endless["max_floor"].DeepClone() };
		}

		/// <summary>{stage_id, area_id, party_index, ability_index, eds, eds_index}: as StartHunting, with the run's "code"
		/// that EndlessDungeonEnd sends back.</summary>
		private JsonObject EndlessDungeonStart(JsonObject request)
		{
			PayArea(request, StatusOpen);
			JsonObject endless = State["endless_dungeon"].AsObject();
			int count = endless["play_count"].GetValue<int>() + 1;
			endless["play_count"] = count;
			endless["code"] = "ED" + count;
			JsonObject answer = BeginHunt(request, request["party_index"].GetValue<int>());
			answer["code"] = "ED" + count;
			return answer;
		}

		/// <summary>{floor, enemy_score, retire, code, param1..5}: the end of the run of that code: gold and exp of the
		/// floors reached, how many other players reached that floor, and the records before this run.</summary>
		private JsonObject EndlessDungeonEnd(JsonObject request)
		{
			JsonObject endless = State["endless_dungeon"].AsObject();
			int floor = request["floor"].GetValue<int>(), score = request["enemy_score"].GetValue<int>();
			JsonNode hunting = State["hunting"];
			if (hunting == null || endless["code"]?.GetValue<string>() != request["code"]?.GetValue<string>()) throw new ServerError(ErrAreaNotClear);
			State.Remove("hunting");
			int maxFloor = endless["max_floor"].GetValue<int>(), maxScore = endless["enemy_score"].GetValue<int>();
			JsonObject[] enemies = Enemies(hunting["area_id"].GetValue<int>());
			int gold = floor * enemies.Sum(e => e["gold"].GetValue<int>()), exp = floor * enemies.Sum(e => e["exp"].GetValue<int>());
			endless["max_floor"] = Math.Max(floor, maxFloor);
			endless["enemy_score"] = Math.Max(score, maxScore);
			Reward(gold, exp);
			return new JsonObject
			{
				["exp"] = exp, ["gold"] = gold, ["current_floor"] = floor, ["enemy_score"] = score,
				["floor_user_count"] = endless["other_max_floor"].AsArray().Count(f => f.GetValue<int>() >= floor),
				["max_floor_old"] = maxFloor, ["max_enemy_score_old"] = maxScore,
			};
		}

		/// <summary>Leaves the hunt in progress.</summary>
		private JsonObject Test_EscapeHunting(JsonObject request)
		{
			State.Remove("hunting");
			return new JsonObject();
		}

		/// <summary>The player's area of the request, at least the status given, in its stage's period; its stamina
		/// (halved by a bonus in force) is spent.</summary>
		private JsonObject PayArea(JsonObject request, int status)
		{
			int stageId = request["stage_id"].GetValue<int>(), areaId = request["area_id"].GetValue<int>();
			JsonNode area = PlayerArea(stageId, areaId);
			if (area == null || area["status"].GetValue<int>() < status) throw new ServerError(ErrAreaNotClear);
			JsonNode stage = MasterTable("hunt_stage").First(s => s["id"].GetValue<int>() == stageId);
			long now = Now(), start = stage["start_date"].GetValue<long>(), end = stage["end_date"].GetValue<long>();
			if ((start != 0 && now < start) || (end != 0 && end < now)) throw new ServerError(ErrPlayPeriod);
			int cost = AreaMaster(areaId)["stamina"].GetValue<int>();
			if (Bonuses(areaId).Contains(BonusStaminaHalf)) cost = (cost + 1) / 2;
			JsonObject userStatus = State["user_status"].AsObject();
			int stamina = userStatus["stamina"].GetValue<int>();
			if (stamina < cost) throw new ServerError(ErrStaminaShort);
			userStatus["stamina"] = stamina - cost;
			return area.AsObject();
		}

		/// <summary>The player's area of that stage (status and story), or null.</summary>
		private JsonNode PlayerArea(int stageId, int areaId)
		{
			return State["hunt_stage"].AsArray().Where(s => s["id"].GetValue<int>() == stageId)
				.SelectMany(s => s["area"].AsArray()).FirstOrDefault(a => a["id"].GetValue<int>() == areaId);
		}

		/// <summary>The hunt's party (the deck and its units), ability set and waves; kept as the hunt in progress.</summary>
		private JsonObject BeginHunt(JsonObject request, int partyIndex)
		{
			int areaId = request["area_id"].GetValue<int>(), abilityIndex = request["ability_index"].GetValue<int>();
			JsonNode deck = State["deck_list"][partyIndex];
			int[] unitIds = deck["cells"].AsArray().Where(c => c["type"].GetValue<int>() == 1).Select(c => c["id"].GetValue<int>()).ToArray();
			var enemies = new JsonArray(Enemies(areaId).Select(e => (JsonNode)new JsonObject { ["unit_id"] = e["unit_id"].DeepClone(), ["lv"] = e["lv"].DeepClone() }).ToArray());
			State["hunting"] = new JsonObject { ["stage_id"] = request["stage_id"].DeepClone(), ["area_id"] = areaId, ["party_index"] = partyIndex };
			return new JsonObject
			{
				["stage_id"] = request["stage_id"].DeepClone(), ["area_id"] = areaId, ["party_index"] = partyIndex, ["ability_index"] = abilityIndex,
				["deck"] = deck.DeepClone(),
				["unit_list"] = new JsonArray(State["unit_list"].AsArray().Where(u => unitIds.Contains(u["id"].GetValue<int>())).Select(u => u.DeepClone()).ToArray()),
				["ability"] = State["ability_formation"][abilityIndex]["ability"].DeepClone(),
				["wave"] = new JsonArray(Enumerable.Range(0, AreaMaster(areaId)["wave"].GetValue<int>()).Select(i => (JsonNode)new JsonObject { ["enemy"] = enemies.DeepClone() }).ToArray()),
				["stamina"] = State["user_status"]["stamina"].DeepClone(),
			};
		}

		private void Reward(int gold, int exp)
		{
			JsonObject userStatus = State["user_status"].AsObject();
			userStatus["money"] = Math.Min(userStatus["money_max"].GetValue<int>(), userStatus["money"].GetValue<int>() + gold);
			userStatus["mercenary_exp"] = userStatus["mercenary_exp"].GetValue<int>() + exp;
		}

		/// <summary>The bonus types of the area in force now (start_time..end_time are seconds of the local day).</summary>
		private int[] Bonuses(int areaId)
		{
			int second = (int)DateTimeOffset.FromUnixTimeSeconds(Now()).ToLocalTime().TimeOfDay.TotalSeconds;
			return State["hunt_bonus"].AsArray().Where(b => b["area_id"].GetValue<int>() == areaId
				&& b["start_time"].GetValue<int>() <= second && second <= b["end_time"].GetValue<int>()).Select(b => b["bonus_type"].GetValue<int>()).ToArray();
		}

		private static JsonObject AreaMaster(int areaId) { return MasterTable("hunt_area").First(a => a["id"].GetValue<int>() == areaId).AsObject(); }

		/// <summary>The enemies of each wave of the area (master hunt_enemy).</summary>
		private static JsonObject[] Enemies(int areaId) { return MasterTable("hunt_enemy").Where(e => e["area_id"].GetValue<int>() == areaId).Select(e => e.AsObject()).ToArray(); }
	}
}
