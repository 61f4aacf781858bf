// Stand-in for the game's server: the notices (news, gacha, banners) and the home screen's "new" flags, answered from State
// (the flags from the present box, the missions and the friend requests).
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class GameServer
	{
		/// <summary>Every notice, with the revision of the list (the web view's cache is cleared when it grows).</summary>
		private JsonObject GetNoticeList(JsonObject request)
		{
			JsonObject answer = Copy("notice_list");
			answer["revision"] = State["notice_revision"].DeepClone();
			return answer;
		}

		/// <summary>The "new" flags (presents in the box, a cleared mission in its period not yet claimed, a friend request
		/// waiting), the last chat time and the simple notices.</summary>
		private JsonObject GetHomeNotice(JsonObject request)
		{
			JsonObject answer = State["home_notice"].DeepClone().AsObject();
			answer["closed_present"] = State["present_list"].AsArray().Count > 0;
			answer["completed_mission"] = State["mission_status_list"].AsArray().Any(m => m["status"].GetValue<int>() == 2 && m["mission_info"]["end_date"].GetValue<long>() >= Now());
			answer["friend_notification"] = State["users"].AsArray().Any(u => FriendState(u) == "request");
			return answer;
		}
	}
}
