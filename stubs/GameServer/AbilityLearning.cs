// Stand-in for the game's server: material power gained by consuming materials or equipment, and the party abilities
// learned when a power reaches an ability's volume, answered from State and the master tables the game ships.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Gold short: the code the game reads as such.</summary>
		public const int ErrGoldShort = 7013;

		/// <summary>A master table of the game (src/Assets/Resources/DataBase/Master/&lt;name&gt;.json).</summary>
		public static JsonArray MasterTable(string name)
		{
			using Stream s = typeof(GameServer).Assembly.GetManifestResourceStream("Master/" + name + ".json");
			return JsonNode.Parse(s).AsArray();
		}

		private static JsonObject Row(JsonArray rows, int id)
		{
			return rows.First(row => row["id"].GetValue<int>() == id).AsObject();
		}

		private JsonObject GetPlayerMaterialPower(JsonObject request) { return Copy("material_power_list"); }

		private JsonObject GetAbilities(JsonObject request) { return Copy("ability_id_list"); }

		/// <summary>{material_id or fitment_id, volume}: spends the items and volume * price * the acquisition cost
		/// parameter (game_param 301) in gold, adds each power of the item times the volume, learns what it reaches.</summary>
		private JsonObject ConvertMaterial(JsonObject request)
		{
			bool material = request["material_id"] != null;
			int id = request[material ? "material_id" : "fitment_id"].GetValue<int>();
			int volume = request["volume"].GetValue<int>();
			JsonObject master = Row(MasterTable(material ? "material" : "equip"), id);
			JsonObject parameter = Row(MasterTable("game_param"), 301);
			int cost = volume * master["price"].GetValue<int>() * (int)(parameter["val1"].GetValue<float>() / parameter["val2"].GetValue<float>());
			JsonObject status = State["user_status"].AsObject();
			if (status["money"].GetValue<int>() < cost) throw new ServerError(ErrGoldShort);
			status["money"] = status["money"].GetValue<int>() - cost;
			JsonObject owned = Row(State[material ? "material_list" : "fitment_list"].AsArray(), id);
			owned["volume"] = owned["volume"].GetValue<int>() - volume;
			JsonArray powers = State["material_power_list"].AsArray();
			foreach (string pair in master["power"].GetValue<string>().Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] idValue = pair.Split(':');
				int powerId = int.Parse(idValue[0]);
				JsonObject power = powers.Select(p => p.AsObject()).FirstOrDefault(p => p["id"].GetValue<int>() == powerId);
				if (power == null) powers.Add(power = new JsonObject { ["id"] = powerId, ["value"] = 0 });
				power["value"] = power["value"].GetValue<int>() + int.Parse(idValue[1]) * volume;
			}
			return new JsonObject
			{
				["cost_gold"] = cost,
				["material_power_list"] = powers.DeepClone(),
				["learn_ability_id_list"] = LearnAbilities(),
			};
		}

		/// <summary>Learns each party ability whose material power has reached its volume; answers their ids.</summary>
		private JsonArray LearnAbilities()
		{
			JsonArray learned = State["ability_id_list"].AsArray();
			JsonArray powers = State["material_power_list"].AsArray();
			var ids = new JsonArray();
			foreach (JsonNode ability in MasterTable("party_ability"))
			{
				int id = ability["id"].GetValue<int>();
				if (learned.Any(a => a.GetValue<int>() == id)) continue;
				int power = powers.Where(p => p["id"].GetValue<int>() == ability["material_type"].GetValue<int>()).Sum(p => p["value"].GetValue<int>());
				if (power < ability["material_volume"].GetValue<int>()) continue;
				learned.Add(id);
				ids.Add(id);
			}
			return ids;
		}
	}
}
