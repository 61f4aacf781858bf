// Stand-in for the game's server: stamina recovered with spirit stones, answered from State.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Fewer stones than asked (this stand-in's own code: the tree names none).</summary>
		public const int ErrStoneShort = 5005;

		/// <summary>{stone}: spends the stones (free ones first) and fills the stamina.</summary>
		private JsonObject RecoveryStamina(JsonObject request)
		{
			JsonObject status = State["user_status"].AsObject();
			SpendStones(status, request["stone"].GetValue<int>());
			status["stamina"] = status["stamina_max"].GetValue<int>();
			return new JsonObject
			{
				["result"] = 0,
				["stamina"] = status["stamina"].GetValue<int>(),
				["stamina_max"] = status["stamina_max"].GetValue<int>(),
				["sstone"] = status["sstone"].GetValue<int>(),
				["sstone_free"] = status["sstone_free"].GetValue<int>(),
				["sstone_paid"] = status["sstone_paid"].GetValue<int>(),
			};
		}

		/// <summary>Spends the stones, free ones first.</summary>
		private static void SpendStones(JsonObject status, int stone)
		{
			int free = status["sstone_free"].GetValue<int>(), paid = status["sstone_paid"].GetValue<int>();
			if (free + paid < stone) throw new ServerError(ErrStoneShort);
			int fromFree = System.Math.Min(free, stone);
			status["sstone_free"] = free - fromFree;
			status["sstone_paid"] = paid - (stone - fromFree);
			status["sstone"] = free + paid - stone;
		}
	}
}
