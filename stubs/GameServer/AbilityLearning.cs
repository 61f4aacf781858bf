// Stand-in for the game's server: power gained by consuming materials or equipment (ability learning), answered from
// State and the game's master tables.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>{material_id or fitment_id, volume}: spends the items and volume * price * the acquisition cost
		/// parameter (game_param 301) in gold, adds each power of the item times the volume and learns what it reaches.</summary>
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
			JsonArray learned = AddMaterialPower(((string)master["power"]).Split(',', StringSplitOptions.RemoveEmptyEntries)
				.Select(pair => pair.Split(':')).ToDictionary(pair => int.Parse(pair[0]), pair => int.Parse(pair[1]) * volume));
			JsonObject answer = Copy("material_power");
			answer["cost_gold"] = cost;
			answer["learn_ability_id_list"] = learned;
			return answer;
		}
	}
}
