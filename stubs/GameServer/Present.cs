// Stand-in for the game's server: the present box (receive, eat, dismantle) and the received presents, answered from
// State ("present_list", "present_history"). Each present is {id, reward {type, id, volume}, color?, limit?}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Presents in a page of GetPresents and GetPresentsHistory.</summary>
		public const int PresentPerPage = 10;

		/// <summary>The highest present id given so far (in the box or taken): a new present gets the next one.</summary>
		private int LastPresentId()
		{
			return State["present_list"].AsArray().Concat(State["present_history"].AsArray()).Select(p => p["id"].GetValue<int>()).DefaultIfEmpty(0).Max();
		}

		/// <summary>{page, type}: a page of the presents of a tab (type 1 units, 2 materials and equipment, 3 the rest) and their count.</summary>
		private JsonObject GetPresents(JsonObject request)
		{
			int type = request["type"].GetValue<int>();
			return PresentPage(State["present_list"].AsArray().Where(p => PresentTab(p["reward"]["type"].GetValue<int>()) == type), request);
		}

		private static int PresentTab(int rewardType)
		{
			return rewardType == 1 ? 1 : rewardType <= 3 ? 2 : 3;
		}

		/// <summary>{page}: a page of the received presents, the last first, and their count.</summary>
		private JsonObject GetPresentsHistory(JsonObject request)
		{
			return PresentPage(State["present_history"].AsArray(), request);
		}

		private static JsonObject PresentPage(IEnumerable<JsonNode> presents, JsonObject request)
		{
			List<JsonNode> list = presents.ToList();
			return new JsonObject
			{
				["present_list"] = new JsonArray(list.Skip(request["page"].GetValue<int>() * PresentPerPage).Take(PresentPerPage).Select(p => p.DeepClone()).ToArray()),
				["total_count"] = list.Count,
				["per_page"] = PresentPerPage,
			};
		}

		/// <summary>{present_ids}: gives each present to the player, unless it would pass a cap.</summary>
		private JsonObject ReceivePresents(JsonObject request)
		{
			return TakePresents(request, Give);
		}

		/// <summary>{present_ids}: eats unit presents: each spends gold (its price × the eating rate) and gives the power of the materials it dismantles into.</summary>
		private JsonObject EatPresents(JsonObject request)
		{
			var power = new Dictionary<int, int>();
			int cost = 0;
			JsonObject answer = TakePresents(request, present => UseUnit(present, 201, ref cost, materials =>
			{
				foreach (KeyValuePair<int, int> pair in materials.SelectMany(id => Volumes(MasterRow("material", id)["power"].GetValue<string>())))
					power[pair.Key] = power.GetValueOrDefault(pair.Key) + pair.Value;
				return true;
			}));
			answer["learn_ability_id_list"] = AddMaterialPower(power);
			answer["material_power"] = State["material_power"].DeepClone();
			answer["cost"] = cost;
			return answer;
		}

		/// <summary>{present_ids}: dismantles unit presents: each spends gold (its price × the dismantling rate) and gives one of each material it dismantles into, unless one would pass 999.</summary>
		private JsonObject DismantlePresents(JsonObject request)
		{
			var got = new Dictionary<int, int>();
			int cost = 0;
			JsonObject answer = TakePresents(request, present => UseUnit(present, 202, ref cost, materials =>
			{
				if (materials.Any(id => (Row(State["material_list"].AsArray(), id)?["volume"].GetValue<int>() ?? 0) >= 999)) return false;
				foreach (int id in materials)
				{
					AddMaterial(id, 1);
					got[id] = got.GetValueOrDefault(id) + 1;
				}
				return true;
			}));
			answer["get_material_list"] = new JsonArray(got.Select(pair => (JsonNode)new JsonObject { ["id"] = pair.Key, ["volume"] = pair.Value }).ToArray());
			answer["cost"] = cost;
			return answer;
		}

		/// <summary>
		/// Runs use on each present asked for that is in the box and not past its limit; those it takes move to the history.
		/// Answers success_ids and failure_ids.
		/// </summary>
		private JsonObject TakePresents(JsonObject request, Func<JsonNode, bool> use)
		{
			JsonArray box = State["present_list"].AsArray();
			var success = new JsonArray();
			var failure = new JsonArray();
			foreach (int id in request["present_ids"].AsArray().Select(n => n.GetValue<int>()))
			{
				JsonNode present = Row(box, id);
				if (present != null && (present["limit"] == null || present["limit"].GetValue<long>() >= Now()) && use(present))
				{
					box.Remove(present);
					State["present_history"].AsArray().Insert(0, present);
					success.Add(id);
				}
				else
				{
					failure.Add(id);
				}
			}
			return new JsonObject { ["success_ids"] = success, ["failure_ids"] = failure };
		}

		private delegate bool MaterialsUse(int[] materials);

		/// <summary>A unit present eaten or dismantled: pays its price × the rate of the game parameter, if use takes its materials.</summary>
		private bool UseUnit(JsonNode present, int rate, ref int cost, MaterialsUse use)
		{
			JsonObject status = State["user_status"].AsObject();
			JsonNode reward = present["reward"];
			if (reward["type"].GetValue<int>() != 1) return false;
			JsonNode unit = MasterRow("unit", reward["id"].GetValue<int>());
			int price = (int)(unit["price"].GetValue<int>() * GameParam(rate));
			int[] materials = unit["dismantle"].GetValue<string>().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
			if (status["money"].GetValue<int>() < price || !use(materials)) return false;
			status["money"] = status["money"].GetValue<int>() - price;
			cost += price;
			return true;
		}

		/// <summary>Adds a present's reward to the player, within the caps the client marks.</summary>
		private bool Give(JsonNode present)
		{
			JsonNode reward = present["reward"];
			int id = reward["id"].GetValue<int>(), volume = reward["volume"].GetValue<int>();
			JsonObject status = State["user_status"].AsObject();
			switch (reward["type"].GetValue<int>())
			{
				case 1:
					JsonArray units = State["unit_list"].AsArray();
					if (units.Count + volume > status["ownunit_max"].GetValue<int>()) return false;
					for (int i = 0; i < volume; i++)
						units.Add(new JsonObject { ["id"] = units.Max(u => u["id"].GetValue<int>()) + 1, ["unit_id"] = id, ["lv"] = 1, ["exp"] = 0, ["lv_cap"] = 20, ["color"] = present["color"]?.DeepClone() ?? new JsonArray() });
					return true;
				case 2: return AddMaterial(id, volume);
				case 3: return AddVolume("fitment_list", id, volume, 999, new JsonObject { ["lock"] = false, ["make_flag"] = 2 });
				case 4: return AddStatus("money", volume, status["money_max"].GetValue<int>());
				case 5: return AddStatus("food", volume, status["food_max"].GetValue<int>());
				case 6: return AddStatus("sstone", volume, 99999999) && AddStatus("sstone_free", volume, int.MaxValue);
				case 7: return AddStatus("friend_point", volume, 10000);
				default: return AddStatus("facility_stuff", volume, 99999999);
			}
		}

		private bool AddMaterial(int id, int volume)
		{
			return AddVolume("material_list", id, volume, 999, new JsonObject { ["lock"] = false, ["sell_volume"] = 0, ["stock_volume"] = 0 });
		}

		/// <summary>Adds volume to the row of id in a list of the state (blank, with the id, when there is none) within cap.</summary>
		private bool AddVolume(string list, int id, int volume, int cap, JsonObject blank)
		{
			JsonArray rows = State[list].AsArray();
			JsonNode row = Row(rows, id);
			int now = row?["volume"].GetValue<int>() ?? 0;
			if (now + volume > cap) return false;
			if (row == null)
			{
				blank["id"] = id;
				rows.Add(row = blank);
			}
			row["volume"] = now + volume;
			return true;
		}

		/// <summary>A list "id:volume,id:volume" of a master row (a material's power).</summary>
		private static Dictionary<int, int> Volumes(string list)
		{
			return list.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(pair => pair.Split(':')).ToDictionary(pair => int.Parse(pair[0]), pair => int.Parse(pair[1]));
		}

		private bool AddStatus(string key, int volume, int cap)
		{
			JsonObject status = State["user_status"].AsObject();
			int now = status[key].GetValue<int>();
			if (now + volume > cap) return false;
			status[key] = now + volume;
			return true;
		}
	}
}
