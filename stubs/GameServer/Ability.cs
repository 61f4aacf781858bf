// Stand-in for the game's server: the player's power (源素) and the abilities learned with it, answered from State.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		private JsonObject GetPlayerMaterialPower(JsonObject request) { return Copy("material_power"); }

		private JsonObject GetAbilities(JsonObject request) { return Copy("ability_list"); }

		/// <summary>Adds to the player's power, learns each ability whose power is now reached, and answers their ids.</summary>
		private JsonArray AddMaterialPower(Dictionary<int, int> add)
		{
			JsonArray power = State["material_power"].AsArray();
			foreach (KeyValuePair<int, int> pair in add)
			{
				JsonNode row = Row(power, pair.Key);
				if (row == null) power.Add(row = new JsonObject { ["id"] = pair.Key, ["volume"] = 0 });
				row["volume"] = row["volume"].GetValue<int>() + pair.Value;
			}
			JsonArray abilities = State["ability_list"].AsArray();
			var learned = new JsonArray();
			foreach (JsonNode ability in MasterTable("party_ability"))
			{
				int id = ability["id"].GetValue<int>();
				JsonNode row = Row(power, ability["material_type"].GetValue<int>());
				if (Row(abilities, id) == null && row != null && row["volume"].GetValue<int>() >= ability["material_volume"].GetValue<int>())
				{
					abilities.Add(new JsonObject { ["id"] = id });
					learned.Add(id);
				}
			}
			return learned;
		}

		/// <summary>The row of a list of the state with this id, or null.</summary>
		private static JsonNode Row(JsonArray rows, int id)
		{
			return rows.FirstOrDefault(r => r["id"].GetValue<int>() == id);
		}
	}
}
