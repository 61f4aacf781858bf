// Stand-in for the game's server: the user's status, units, decks, materials and equipment, answered from State.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Seconds for one stamina point to come back.</summary>
		private const int StaminaSeconds = 300;

		/// <summary>{flag}: the user status, when it is full again, and the war phase when flag has bit 1.</summary>
		private JsonObject GetUserStatus(JsonObject request)
		{
			JsonObject status = State["user_status"].AsObject();
			int missing = status["stamina_max"].GetValue<int>() - status["stamina"].GetValue<int>();
			var answer = new JsonObject
			{
				["user_status"] = status.DeepClone(),
				["full_recovery_datetime"] = Now() + System.Math.Max(0, missing) * StaminaSeconds,
				// a scene started without the title's login opens the session with the user status
				["session_key"] = System.Guid.NewGuid().ToString("N"),
			};
			if (request["flag"] != null && (request["flag"].GetValue<int>() & 1) != 0) answer["war_phase_status"] = State["war_phase_status"].DeepClone();
			return answer;
		}

		private JsonObject GetUnitList(JsonObject request) { return Copy("unit_list"); }

		private JsonObject GetHuntingParty(JsonObject request) { return Copy("deck_list"); }

		/// <summary>{ability_check}: with it, also the abilities learned now that their power is reached.</summary>
		private JsonObject GetMaterials(JsonObject request)
		{
			JsonObject answer = Copy("material_list");
			if (request["ability_check"] != null && request["ability_check"].GetValue<bool>()) answer["learn_ability_id_list"] = AddMaterialPower(new System.Collections.Generic.Dictionary<int, int>());
			return answer;
		}

		private JsonObject GetFitments(JsonObject request) { return Copy("fitment_list"); }

		/// <summary>An answer holding a copy of one key of the state.</summary>
		private JsonObject Copy(string key)
		{
			return new JsonObject { [key] = State[key].DeepClone() };
		}
	}
}
