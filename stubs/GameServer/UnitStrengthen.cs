// Stand-in for the game's server: unit strengthening, answered from State and the game's master tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Not enough gold for the strengthen (the code the game checks).</summary>
		public const int ErrGoldShort = 7013;

		/// <summary>{base_id, unit_id_list, material_id?, fitment_id?, volume}: the material units (and volume of the material
		/// or equipment) are used up and give their exp to the base unit, the gold is spent. Each material unit of the base's
		/// own kind raises its level cap by 25 (at most 100) and, in another colour, gives it that colour. The level follows
		/// the exp table up to the cap. Answers the unit and success_type (1; 2 when the colour changed).</summary>
		private JsonObject StrengthenUnit(JsonObject request)
		{
			JsonObject status = State["user_status"].AsObject();
			JsonArray units = State["unit_list"].AsArray();
			JsonObject baseUnit = units.First(u => (int)u["id"] == (int)request["base_id"]).AsObject();
			List<JsonNode> materials = request["unit_id_list"].AsArray().Select(id => units.First(u => (int)u["id"] == (int)id)).ToList();
			int volume = (int)request["volume"];
			int exp = 0, cost = 0, lvCap = (int)baseUnit["lv_cap"];
			string color = baseUnit["color"].ToJsonString();
			foreach (JsonNode unit in materials)
			{
				JsonNode master = MasterRow("unit", (int)unit["unit_id"]);
				float price = (int)master["price"];
				exp += (int)((int)master["exp"] + (int)unit["exp"] * 0.02f);
				cost += (int)((price + price * ((int)unit["lv"] - 1) * GameParam(102)) * GameParam(101));
				if ((int)unit["unit_id"] == (int)baseUnit["unit_id"])
				{
					lvCap = Math.Min(100, lvCap + 25);
					color = unit["color"].ToJsonString();
				}
			}
			if (request["material_id"] != null)
			{
				JsonNode master = MasterRow("material", (int)request["material_id"]);
				exp += (int)master["exp"] * volume;
				cost += (int)master["price"] * (int)GameParam(103) * volume;
			}
			if (request["fitment_id"] != null)
			{
				exp += 10 * volume;
				cost += (int)MasterRow("equip", (int)request["fitment_id"])["price"] * volume;
			}
			if ((int)status["money"] < cost) throw new ServerError(ErrGoldShort);

			foreach (JsonNode unit in materials) units.Remove(unit);
			if (request["material_id"] != null) TakeVolume("material_list", (int)request["material_id"], volume);
			if (request["fitment_id"] != null) TakeVolume("fitment_list", (int)request["fitment_id"], volume);
			status["money"] = (int)status["money"] - cost;
			bool colorChanged = color != baseUnit["color"].ToJsonString();
			baseUnit["color"] = JsonNode.Parse(color);
			baseUnit["exp"] = (int)baseUnit["exp"] + exp;
			baseUnit["lv_cap"] = lvCap;
			baseUnit["lv"] = Math.Min(lvCap, MasterTable("unit_exp").Count(row => (int)row["exp"] <= (int)baseUnit["exp"]));
			return new JsonObject { ["unit"] = baseUnit.DeepClone(), ["success_type"] = colorChanged ? 2 : 1 };
		}

		/// <summary>Uses up volume of one owned material or equipment.</summary>
		private void TakeVolume(string list, int id, int volume)
		{
			JsonNode item = State[list].AsArray().First(i => (int)i["id"] == id);
			item["volume"] = (int)item["volume"] - volume;
		}

		/// <summary>A game parameter (val1/val2 of the game_param row; 1 when there is none), as the game reads it.</summary>
		private static float GameParam(int id)
		{
			JsonNode row = MasterTable("game_param").FirstOrDefault(r => (int)r["id"] == id);
			return row == null || (int)row["val2"] <= 0 ? 1f : (float)(int)row["val1"] / (int)row["val2"];
		}

		private static JsonNode MasterRow(string table, int id)
		{
			return MasterTable(table).First(row => (int)row["id"] == id);
		}

		/// <summary>A master table of the game (src/Assets/Resources/DataBase/Master/&lt;table&gt;.json, embedded).</summary>
		private static JsonArray MasterTable(string table)
		{
			using Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("Master/" + table + ".json");
			return JsonNode.Parse(s).AsArray();
		}
	}
}
