// Stand-in for the game's server: the notices (news, gacha, banners) and the home screen's "new" flags, answered from State.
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

		/// <summary>The "new" flags for presents, missions and friends, the last chat time and the simple notices.</summary>
		private JsonObject GetHomeNotice(JsonObject request)
		{
			return State["home_notice"].DeepClone().AsObject();
		}
	}
}
