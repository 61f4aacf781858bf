// Stand-in for the game's server: the smithy (equipment made, equipment and materials sold, materials scrapped, locks)
// and the in-game tutorial flags, applied to State as the request says.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Fewer items, materials or gold than the request spends (this stand-in's own code: the tree names none).</summary>
		public const int ErrShort = 5006;

		/// <summary>{fitment_id, num, material_ids, material_nums, gold}: spends the smithy's stock of the materials and the gold.</summary>
		private JsonObject CreateFitment(JsonObject request)
		{
			return Apply(request, (state, ids, nums) =>
			{
				int[] materials = Ints(request["material_ids"]), materialNums = Ints(request["material_nums"]);
				for (int i = 0; i < materials.Length; i++) Add(Row(state, "material_list", materials[i]), "stock_volume", -materialNums[i]);
				AddGold(state, -request["gold"].GetValue<int>());
				int id = request["fitment_id"].GetValue<int>();
				JsonArray fitments = state["fitment_list"].AsArray();
				if (!fitments.Any(r => r["id"].GetValue<int>() == id)) fitments.Add(new JsonObject { ["id"] = id, ["volume"] = 0, ["lock"] = false, ["make_flag"] = 1 });
				Add(Row(state, "fitment_list", id), "volume", request["num"].GetValue<int>());
			});
		}

		/// <summary>{ids, nums, gold}</summary>
		private JsonObject SellFitments(JsonObject request)
		{
			return Apply(request, (state, ids, nums) =>
			{
				for (int i = 0; i < ids.Length; i++) Add(Row(state, "fitment_list", ids[i]), "volume", -nums[i]);
				AddGold(state, request["gold"].GetValue<int>());
			});
		}

		/// <summary>{ids, nums, gold}: what is sold counts toward the recipes and goes into the smithy's stock (999 at most).</summary>
		private JsonObject SellMaterials(JsonObject request)
		{
			return Apply(request, (state, ids, nums) =>
			{
				for (int i = 0; i < ids.Length; i++)
				{
					JsonObject row = Row(state, "material_list", ids[i]);
					Add(row, "volume", -nums[i]);
					Add(row, "sell_volume", nums[i]);
					Add(row, "stock_volume", nums[i], 999);
				}
				AddGold(state, request["gold"].GetValue<int>());
			});
		}

		/// <summary>{ids, nums, gold, food}: costs the gold, gives the food.</summary>
		private JsonObject ScrapMaterials(JsonObject request)
		{
			return Apply(request, (state, ids, nums) =>
			{
				for (int i = 0; i < ids.Length; i++) Add(Row(state, "material_list", ids[i]), "volume", -nums[i]);
				AddGold(state, -request["gold"].GetValue<int>());
				JsonObject status = state["user_status"].AsObject();
				Add(status, "food", request["food"].GetValue<int>(), status["food_max"].GetValue<int>());
			});
		}

		/// <summary>{id, lock}</summary>
		private JsonObject UpdateMaterial(JsonObject request) { return Lock("material_list", request); }

		/// <summary>{id, lock}</summary>
		private JsonObject UpdateFitment(JsonObject request) { return Lock("fitment_list", request); }

		/// <summary>{type, end}: the bit of tutorial_flag for that in-game tutorial.</summary>
		private JsonObject UpdateTutorialInGame(JsonObject request)
		{
			JsonObject status = State["user_status"].AsObject();
			int bit = 1 << request["type"].GetValue<int>(), flag = status["tutorial_flag"].GetValue<int>();
			status["tutorial_flag"] = request["end"].GetValue<bool>() ? flag | bit : flag & ~bit;
			return new JsonObject { ["tutorial_flag"] = status["tutorial_flag"].GetValue<int>() };
		}

		private JsonObject Lock(string list, JsonObject request)
		{
			Row(State, list, request["id"].GetValue<int>())["lock"] = request["lock"].GetValue<bool>();
			return new JsonObject();
		}

		/// <summary>Makes the change on a copy of the state and keeps it only when all of it could be made;
		/// answers the user status after it.</summary>
		private JsonObject Apply(JsonObject request, Action<JsonObject, int[], int[]> change)
		{
			JsonObject next = State.DeepClone().AsObject();
			change(next, request["ids"] == null ? new int[0] : Ints(request["ids"]), request["nums"] == null ? new int[0] : Ints(request["nums"]));
			State = next;
			return GetUserStatus(new JsonObject { ["flag"] = 1 });
		}

		private static int[] Ints(JsonNode node) { return node.AsArray().Select(n => n.GetValue<int>()).ToArray(); }

		private static JsonObject Row(JsonObject state, string list, int id)
		{
			return state[list].AsArray().Select(n => n.AsObject()).FirstOrDefault(r => r["id"].GetValue<int>() == id) ?? throw new ServerError(ErrShort);
		}

		private static void AddGold(JsonObject state, int gold)
		{
			JsonObject status = state["user_status"].AsObject();
			Add(status, "money", gold, status["money_max"].GetValue<int>());
		}

		/// <summary>Adds delta to row[key], at most max; an answer below 0 is refused.</summary>
		private static void Add(JsonObject row, string key, int delta, int max = int.MaxValue)
		{
			int value = row[key].GetValue<int>() + delta;
			if (value < 0) throw new ServerError(ErrShort);
			row[key] = Math.Min(value, max);
		}
	}
}
