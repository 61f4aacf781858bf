// Stand-in for the game's server: the gacha list and the draw, answered from State. A draw picks units from the
// gacha's pool with a random seeded from State, spends the friend points or stones, and hands the units to the
// player as presents (present_list: {id, reward{type,id,volume}, color}, ids after those of present_list and present_history).
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>The gacha is not in its period (the gacha scene's 8003).</summary>
		public const int ErrGashaponPeriod = 8003;
		/// <summary>The first-draw price asked for is not open (the gacha scene's 8008).</summary>
		public const int ErrGashaponFirst = 8008;
		/// <summary>Fewer friend points than the draw costs (this stand-in's own code: the tree names none).</summary>
		public const int ErrFriendPointShort = 8004;

		private JsonObject GetGashapons(JsonObject request) { return Copy("gashapon_list"); }

		/// <summary>{gashapon_id, count, first_type (0 normal, 1 first time, 2 first of the day)}: draws count units.</summary>
		private JsonObject ExeGashapon(JsonObject request)
		{
			JsonObject gasha = State["gashapon_list"].AsArray().Select(g => g.AsObject())
				.FirstOrDefault(g => g["gashapon_id"].GetValue<int>() == request["gashapon_id"].GetValue<int>());
			long now = Now();
			if (gasha == null || now < gasha["start_date"].GetValue<long>() || (gasha["end_date"].GetValue<long>() != 0 && now > gasha["end_date"].GetValue<long>()))
				throw new ServerError(ErrGashaponPeriod);
			int count = request["count"].GetValue<int>(), firstType = request["first_type"].GetValue<int>();
			string first = firstType == 1 ? (count == 10 ? "first_ten" : "first_one") : firstType == 2 ? "dayfirst_one" : null;
			if (first != null && !gasha[first].GetValue<bool>()) throw new ServerError(ErrGashaponFirst);
			bool stone = gasha["cost_type"].GetValue<int>() == 2;
			int cost = first != null ? gasha["cost_" + first].GetValue<int>()
				: stone && count == 10 ? gasha["cost_ten"].GetValue<int>() : gasha["cost_one"].GetValue<int>() * count;

			JsonObject status = State["user_status"].AsObject();
			if (stone) SpendStones(status, cost);
			else
			{
				if (status["friend_point"].GetValue<int>() < cost) throw new ServerError(ErrFriendPointShort);
				status["friend_point"] = status["friend_point"].GetValue<int>() - cost;
			}
			if (first != null) gasha[first] = false;

			var random = new Random(State["gashapon_seed"].GetValue<int>());
			JsonArray pool = gasha["pool"].AsArray();
			JsonArray presents = State["present_list"].AsArray();
			int id = LastPresentId();
			var drawn = new JsonArray();
			for (int i = 0; i < count; i++)
			{
				var present = new JsonObject
				{
					["id"] = ++id,
					["reward"] = new JsonObject { ["type"] = 1, ["id"] = pool[random.Next(pool.Count)].GetValue<int>(), ["volume"] = 1 },
					["color"] = new JsonArray(random.Next(1, 8)),
				};
				presents.Add(present);
				drawn.Add(present.DeepClone());
			}
			State["gashapon_seed"] = random.Next();
			return new JsonObject { ["present_list"] = drawn, ["user_status"] = status.DeepClone() };
		}
	}
}
