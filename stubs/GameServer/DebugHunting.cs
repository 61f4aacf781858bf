// Stand-in for the game's server: the steps of a hunt that the debug hunt runner plays through (the waves beaten,
// the area left, the hunt cleared with the rewards of the waves beaten), on the hunt in progress (State["hunting"]).
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		private const int StatusClear = 2;

		/// <summary>{wave}: that wave (from 0) of the hunt in progress is beaten.</summary>
		private JsonObject WaveHunting(JsonObject request)
		{
			JsonObject hunting = Hunting();
			hunting["wave"] = request["wave"].GetValue<int>() + 1;
			return new JsonObject { ["wave"] = hunting["wave"].DeepClone() };
		}

		/// <summary>{wave}: the area is left after that many waves; with all of its waves beaten it is cleared.</summary>
		private JsonObject AreaHunting(JsonObject request)
		{
			JsonObject hunting = Hunting();
			int areaId = hunting["area_id"].GetValue<int>();
			JsonNode area = PlayerArea(hunting["stage_id"].GetValue<int>(), areaId);
			if (request["wave"].GetValue<int>() >= AreaMaster(areaId)["wave"].GetValue<int>() && area["status"].GetValue<int>() < StatusClear)
				area["status"] = StatusClear;
			return new JsonObject { ["area_id"] = areaId, ["status"] = area["status"].DeepClone() };
		}

		/// <summary>Ends the hunt in progress: the gold, exp and drops of the waves beaten are given.</summary>
		private JsonObject ClearHunting(JsonObject request)
		{
			JsonObject hunting = Hunting();
			State.Remove("hunting");
			return HuntReward(hunting["area_id"].GetValue<int>(), hunting["wave"]?.GetValue<int>() ?? 0);
		}

		/// <summary>The hunt in progress (5015 when there is none).</summary>
		private JsonObject Hunting()
		{
			return (State["hunting"] ?? throw new ServerError(ErrAreaNotClear)).AsObject();
		}
	}
}
