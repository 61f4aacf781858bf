// Stand-in for the game's server: material power gained by consuming materials or equipment, and the party abilities
// learned when a power reaches an ability's volume, answered from State and the game's master tables.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		private JsonObject GetPlayerMaterialPower(JsonObject request) { return Copy("material_power_list"); }

		private JsonObject GetAbilities(JsonObject request) { return Copy("ability_id_list"); }

		/// <summary>{material_id or fitment_id, volume}: spends the items and volume * price * the acquisition cost
		/// parameter (game_param 301) in gold, adds each power of the item times the volume, learns what it reaches.</summary>
		private JsonObject ConvertMaterial(JsonObject request)
		{
			bool material = request["material_id"] != null;
			int id = (int)request[material ? "material_id" : "fitment_id"];
			int volume = (int)request["volume"];
			JsonNode master = MasterRow(material ? "material" : "equip", id);
			int cost = volume * (int)master["price"] * (int)GameParam(301);
			JsonObject status = State["user_status"].AsObject();
			if ((int)status["money"] < cost) throw new ServerError(ErrGoldShort);
			status["money"] = (int)status["money"] - cost;
			TakeVolume(material ? "material_list" : "fitment_list", id, volume);
			JsonArray powers = State["material_power_list"].AsArray();
			foreach (string pair in ((string)master["power"]).Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				int powerId = int.Parse(pair.Split(':')[0]);
				JsonNode power = powers.FirstOrDefault(p => (int)p["id"] == powerId);
				if (power == null) powers.Add(power = new JsonObject { ["id"] = powerId, ["value"] = 0 });
				power["value"] = (int)power["value"] + int.Parse(pair.Split(':')[1]) * volume;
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
				int id = (int)ability["id"];
				int power = powers.Where(p => (int)p["id"] == (int)ability["material_type"]).Sum(p => (int)p["value"]);
				if (learned.Any(a => (int)a == id) || power < (int)ability["material_volume"]) continue;
				learned.Add(id);
				ids.Add(id);
			}
			return ids;
		}
	}
}
