// Stand-in for the game's server: the title's login. Opens the session and answers user_basic; counts the login day
// once a day ("login_bonus": {count, last_day, list}) and hands that day's reward of the list over as a present; answers
// the friends' hunt reward ("hunt_friend": {count, point}: players who hunted with this one's unit) and adds its points.
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		private JsonObject Login(JsonObject request)
		{
			var answer = new JsonObject { ["session_key"] = System.Guid.NewGuid().ToString("N"), ["user_basic"] = State["user_basic"].DeepClone() };
			JsonObject login = State["login_bonus"].AsObject();
			long today = Now() / 86400;
			if (login["last_day"].GetValue<long>() != today)
			{
				int count = login["count"].GetValue<int>() + 1;
				(login["count"], login["last_day"]) = (count, today);
				JsonArray list = login["list"].AsArray();
				JsonObject reward = list[(count - 1) % list.Count].DeepClone().AsObject();
				State["present_list"].AsArray().Add(new JsonObject { ["id"] = LastPresentId() + 1, ["reward"] = reward.DeepClone() });
				reward["count"] = count;
				answer["login_bonus"] = reward;
			}
			JsonObject friend = State["hunt_friend"].AsObject();
			if (friend["count"].GetValue<int>() > 0)
			{
				answer["hunt_friend"] = friend.DeepClone();
				AddStatus("friend_point", friend["point"].GetValue<int>(), 10000);
				State["hunt_friend"] = new JsonObject { ["count"] = 0, ["point"] = 0 };
			}
			return answer;
		}
	}
}
