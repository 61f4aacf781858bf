// Stand-in for the game's server: the missions ("mission_status_list": {mission_id, status (1 under way, 2 cleared,
// 3 reward taken), current_num, limit_date, mission_info {...}}) and their rewards, which go to the present box.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>A mission asked for that is not cleared or whose reward is taken.</summary>
		public const int ErrMissionNotCleared = 9001;

		/// <summary>The missions whose reward is not taken and whose period has not ended.</summary>
		private JsonObject GetValidMissionList(JsonObject request)
		{
			long now = Now();
			return new JsonObject
			{
				["mission_status_list"] = new JsonArray(State["mission_status_list"].AsArray()
					.Where(m => m["status"].GetValue<int>() < 3 && m["mission_info"]["end_date"].GetValue<long>() >= now)
					.Select(m => m.DeepClone()).ToArray()),
			};
		}

		/// <summary>{mission_ids}: each cleared mission's reward becomes a present (id: the highest of the box and the history + 1) and the mission is done.</summary>
		private JsonObject AcceptMissionReward(JsonObject request)
		{
			JsonArray missions = State["mission_status_list"].AsArray();
			JsonNode[] accepted = request["mission_ids"].AsArray().Select(id => missions.FirstOrDefault(m =>
				m["mission_id"].GetValue<int>() == id.GetValue<int>() && m["status"].GetValue<int>() == 2) ?? throw new ServerError(ErrMissionNotCleared)).ToArray();
			JsonArray box = State["present_list"].AsArray();
			foreach (JsonNode mission in accepted)
			{
				JsonNode info = mission["mission_info"];
				int id = LastPresentId() + 1;
				box.Add(new JsonObject
				{
					["id"] = id,
					["reward"] = new JsonObject { ["type"] = info["reward_type"].DeepClone(), ["id"] = info["reward_id"].DeepClone(), ["volume"] = info["reward_volume"].DeepClone() },
				});
				mission["status"] = 3;
			}
			return new JsonObject();
		}
	}
}
