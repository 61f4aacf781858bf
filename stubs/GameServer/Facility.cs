// Stand-in for the game's server: the player's facilities, answered from State. A row of "facility_list" is {type,
// level (0: not built), end_time (unix seconds when the build or level-up ends, 0: none), production_type (0 gold,
// 1 food, 2 mercenary exp), production (what can be harvested), harvest_time (unix seconds production is counted from;
// the row's first read when missing)}. A build whose end has come is finished when the row is next read: the user
// status's caps grow by the finished level's *_plus. Production grows by the level's production_volume an hour up to its
// production_limit. Costs, times, caps, rates and stones per minute come from the game's facility master table (embedded).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Too little gold or stuff; a build already running, none running, or no next level (this stand-in's own codes).</summary>
		public const int ErrFacilityShort = 6001, ErrFacilityState = 6002;

		private static readonly JsonArray FacilityMaster = MasterTable("facility");

		private JsonObject GetFacilityList(JsonObject request)
		{
			foreach (JsonNode row in State["facility_list"].AsArray()) FinishFacility(row);
			return new JsonObject { ["facility_list"] = State["facility_list"].DeepClone(), ["user_status"] = State["user_status"].DeepClone() };
		}

		/// <summary>{type}: spends the next level's gold and stuff and starts the build, which ends req_time seconds later.</summary>
		private JsonObject FacilityUpGrade(JsonObject request)
		{
			JsonNode row = FacilityRow(request);
			if (row["end_time"].GetValue<long>() != 0) throw new ServerError(ErrFacilityState);
			JsonNode next = NextFacilityLevel(row);
			int money = next["req_money"].GetValue<int>(), stuff = next["req_stuff"].GetValue<int>();
			if (money > UserStatusValue("money") || stuff > UserStatusValue("facility_stuff")) throw new ServerError(ErrFacilityShort);
			AddUserStatus("money", -money);
			AddUserStatus("facility_stuff", -stuff);
			row["end_time"] = Now() + next["req_time"].GetValue<int>();
			return FacilityAnswer(row);
		}

		/// <summary>{type}: spends a stone per shortcut_cost minutes left (less the 90 s the game shows ahead, at least one) and ends the build.</summary>
		private JsonObject FacilityCompletion(JsonObject request)
		{
			JsonNode row = BuildingFacility(request);
			double minutes = (row["end_time"].GetValue<long>() - 90 - Now()) / 60.0;
			SpendStones(State["user_status"].AsObject(), Math.Max(1, (int)Math.Ceiling(minutes / NextFacilityLevel(row)["shortcut_cost"].GetValue<int>())));
			row["end_time"] = Now();
			FinishFacility(row);
			return FacilityAnswer(row);
		}

		/// <summary>{type}: stops the build and gives back half of its gold and stuff.</summary>
		private JsonObject FacilityDiscontinuation(JsonObject request)
		{
			JsonNode row = BuildingFacility(request);
			JsonNode next = NextFacilityLevel(row);
			AddUserStatus("money", next["req_money"].GetValue<int>() / 2);
			AddUserStatus("facility_stuff", next["req_stuff"].GetValue<int>() / 2);
			row["end_time"] = 0L;
			return FacilityAnswer(row);
		}

		/// <summary>{type}: moves what the facility made to the gold, food or mercenary exp, answered as "get".</summary>
		private JsonObject FacilityHarvest(JsonObject request)
		{
			JsonNode row = FacilityRow(request);
			int get = row["production"].GetValue<int>();
			AddUserStatus(new[] { "money", "food", "mercenary_exp" }[row["production_type"].GetValue<int>()], get);
			row["production"] = 0;
			row["harvest_time"] = Now();
			JsonObject answer = FacilityAnswer(row);
			answer["get"] = get;
			return answer;
		}

		private JsonNode FacilityRow(JsonObject request)
		{
			int type = request["type"].GetValue<int>();
			JsonNode row = State["facility_list"].AsArray().FirstOrDefault(r => r["type"].GetValue<int>() == type) ?? throw new ServerError(ErrFacilityState);
			FinishFacility(row);
			return row;
		}

		private JsonNode BuildingFacility(JsonObject request)
		{
			JsonNode row = FacilityRow(request);
			if (row["end_time"].GetValue<long>() == 0) throw new ServerError(ErrFacilityState);
			return row;
		}

		private void FinishFacility(JsonNode row)
		{
			Produce(row);
			long end = row["end_time"].GetValue<long>();
			if (end == 0 || end > Now()) return;
			JsonNode next = NextFacilityLevel(row);
			foreach (string cap in new[] { "food_max", "money_max", "ownunit_max", "friend_max" }) AddUserStatus(cap, next[cap + "_plus"].GetValue<int>());
			row["level"] = row["level"].GetValue<int>() + 1;
			row["end_time"] = 0L;
		}

		/// <summary>Adds what the level made since harvest_time, up to its limit (while full, nothing is counted).</summary>
		private static void Produce(JsonNode row)
		{
			int type = row["type"].GetValue<int>(), level = row["level"].GetValue<int>();
			JsonNode master = FacilityMaster.FirstOrDefault(m => m["type"].GetValue<int>() == type && m["level"].GetValue<int>() == level);
			int rate = master?["production_volume"].GetValue<int>() ?? 0, limit = master?["production_limit"].GetValue<int>() ?? 0;
			if (rate <= 0 || limit <= 0) return;
			long now = Now(), since = row["harvest_time"]?.GetValue<long>() ?? now;
			int production = row["production"].GetValue<int>();
			long made = Math.Min((now - since) * rate / 3600, Math.Max(0, limit - production));
			row["production"] = production + (int)made;
			row["harvest_time"] = production + made >= limit ? now : since + made * 3600 / rate;
		}

		/// <summary>The master row of the facility's next level.</summary>
		private static JsonNode NextFacilityLevel(JsonNode row)
		{
			int type = row["type"].GetValue<int>(), level = row["level"].GetValue<int>() + 1;
			return FacilityMaster.FirstOrDefault(m => m["type"].GetValue<int>() == type && m["level"].GetValue<int>() == level) ?? throw new ServerError(ErrFacilityState);
		}

		private int UserStatusValue(string key) { return State["user_status"][key].GetValue<int>(); }

		private void AddUserStatus(string key, int value) { State["user_status"][key] = UserStatusValue(key) + value; }

		private JsonObject FacilityAnswer(JsonNode row)
		{
			return new JsonObject { ["facility"] = row.DeepClone(), ["user_status"] = State["user_status"].DeepClone() };
		}
	}
}
