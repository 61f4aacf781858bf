// Stand-in for the game's server: friends, answered from State. Each other player of "users" may have a
// "friend_state" towards this player: "friend", "request" (asked this player), "applying" (this player asked
// them); "friend_count"/"friend_max" are that player's own list. A row is {user_id, name, unit} (unit: an owned unit).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>The codes the friend scene shows its own dialogs for, and the search's not-found.</summary>
		public const int ErrFriendPending = 12001, ErrFriendRequestGone = 12003, ErrFriendAlready = 12004,
			ErrFriendNotFriend = 12005, ErrFriendFull = 12007, ErrFriendOtherFull = 12008, ErrUserNotFound = 13001;

		private JsonObject GetFriendList(JsonObject request)
		{
			return new JsonObject { ["friends"] = Rows("friend"), ["friend_max"] = State["user_status"]["friend_max"].GetValue<int>() };
		}

		private JsonObject GetFriendRequestList(JsonObject request) { return new JsonObject { ["requests"] = Rows("request") }; }

		private JsonObject GetFriendApplyingList(JsonObject request) { return new JsonObject { ["requests"] = Rows("applying") }; }

		/// <summary>{search_key}: the player with that key.</summary>
		private JsonObject SearchUser(JsonObject request)
		{
			string key = request["search_key"]?.GetValue<string>();
			JsonNode user = State["users"].AsArray().FirstOrDefault(u => u["search_key"].GetValue<string>() == key);
			if (user == null) throw new ServerError(ErrUserNotFound);
			return new JsonObject { ["user"] = Row(user) };
		}

		/// <summary>{user_id}: the player's name and leader unit.</summary>
		private JsonObject UserDatail(JsonObject request) { return new JsonObject { ["user"] = Row(User(request)) }; }

		/// <summary>{user_id}: asks the player to be friends.</summary>
		private JsonObject RequestFriend(JsonObject request)
		{
			JsonNode user = User(request);
			string state = FriendState(user);
			if (state == "friend") throw new ServerError(ErrFriendAlready);
			if (state != null) throw new ServerError(ErrFriendPending);
			if (IsFull(user)) throw new ServerError(ErrFriendOtherFull);
			user["friend_state"] = "applying";
			return new JsonObject();
		}

		/// <summary>{user_id}: accepts the player's request; both lists must have room.</summary>
		private JsonObject ApproveFriend(JsonObject request)
		{
			JsonNode user = User(request);
			if (FriendState(user) == "friend") throw new ServerError(ErrFriendAlready);
			if (FriendState(user) != "request") throw new ServerError(ErrFriendRequestGone);
			if (Rows("friend").Count >= State["user_status"]["friend_max"].GetValue<int>()) throw new ServerError(ErrFriendFull);
			if (IsFull(user)) throw new ServerError(ErrFriendOtherFull);
			user["friend_state"] = "friend";
			user["friend_count"] = user["friend_count"].GetValue<int>() + 1;
			return new JsonObject();
		}

		private JsonObject RefuseFriend(JsonObject request) { return Drop(request, "request", ErrFriendRequestGone); }

		private JsonObject CancelFriend(JsonObject request) { return Drop(request, "applying", ErrFriendRequestGone); }

		private JsonObject RemoveFriend(JsonObject request)
		{
			JsonNode user = User(request);
			Drop(request, "friend", ErrFriendNotFriend);
			user["friend_count"] = user["friend_count"].GetValue<int>() - 1;
			return new JsonObject();
		}

		/// <summary>Ends the player's link when it is in the given state.</summary>
		private JsonObject Drop(JsonObject request, string state, int error)
		{
			JsonObject user = User(request).AsObject();
			if (FriendState(user) != state) throw new ServerError(error);
			user.Remove("friend_state");
			return new JsonObject();
		}

		private JsonNode User(JsonObject request)
		{
			int id = request["user_id"].GetValue<int>();
			return State["users"].AsArray().FirstOrDefault(u => u["user_id"].GetValue<int>() == id) ?? throw new ServerError(ErrUserNotFound);
		}

		private static string FriendState(JsonNode user) { return user["friend_state"]?.GetValue<string>(); }

		private static bool IsFull(JsonNode user) { return user["friend_count"].GetValue<int>() >= user["friend_max"].GetValue<int>(); }

		private JsonArray Rows(string state)
		{
			return new JsonArray(State["users"].AsArray().Where(u => FriendState(u) == state).Select(Row).ToArray());
		}

		private static JsonNode Row(JsonNode user)
		{
			return new JsonObject { ["user_id"] = user["user_id"].DeepClone(), ["name"] = user["name"].DeepClone(), ["unit"] = user["unit"]?.DeepClone() };
		}
	}
}
