// Stand-in for the game's server: another player's detail (name and leader unit), answered from the mercenaries of State.
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>No player of that id.</summary>
		public const int ErrUserNotFound = 13001;

		/// <summary>{user_id}: {"user": {user_id, name, unit}}.</summary>
		private JsonObject UserDatail(JsonObject request)
		{
			int id = request["user_id"].GetValue<int>();
			JsonNode user = State["mercenary_list"].AsArray().FirstOrDefault(m => m["id"].GetValue<int>() == id) ?? throw new ServerError(ErrUserNotFound);
			return new JsonObject { ["user"] = new JsonObject { ["user_id"] = id, ["name"] = user["name"].DeepClone(), ["unit"] = user["unit"].DeepClone() } };
		}
	}
}
