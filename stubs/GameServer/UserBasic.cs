// Stand-in for the game's server: the user's basic data (nickname, push notice flag), answered from State.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>The name is registered by another player (the nickname window's 4011).</summary>
		public const int ErrNameRegistered = 4011;

		/// <summary>{type, value}: UserName sets user_basic.name (refused when another player has it), PushFlg sets push_notice_flag.</summary>
		private JsonObject SetUserBasic(JsonObject request)
		{
			JsonObject basic = State["user_basic"].AsObject();
			switch (request["type"]?.GetValue<string>())
			{
				case "UserName":
					string name = request["value"].GetValue<string>();
					if (State["users"].AsArray().Any(user => user["name"].GetValue<string>() == name)) throw new ServerError(ErrNameRegistered);
					basic["name"] = name;
					break;
				case "PushFlg":
					basic["push_notice_flag"] = request["value"].GetValue<int>();
					break;
				default:
					throw new ServerError(400, "unknown type");
			}
			return new JsonObject { ["user_basic"] = basic.DeepClone() };
		}
	}
}
