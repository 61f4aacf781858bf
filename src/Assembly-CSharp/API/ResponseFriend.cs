/*
 * Reads player data from the response JSON into FriendData. List reads build a fresh object for
 * each entry under the given key. Single reads take the "user" object and fill either a passed-in
 * FriendData or a new one. Read returns the same instance it filled, so the calls chain.
 */
using System.Linq;

namespace API
{
	public partial class Response
	{
		/// <summary>プレイヤーの一覧(_keyの配列).</summary>
		public FriendData[] ReadFriends(string _key)
		{
			return ReadList(_key, false).Select(json => new FriendData().Read(json)).ToArray();
		}

		/// <summary>検索で見つかったプレイヤー.</summary>
		public FriendData ReadFriend()
		{
			return ReadFriendDatail(null);
		}

		/// <summary>プレイヤーの詳細("user")を_friendに読み込む(nullなら新しく作る). 無ければnull.</summary>
		public FriendData ReadFriendDatail(FriendData _friend = null)
		{
			JsonData user = json_.GetJson("user");
			return user == null ? null : (_friend ?? new FriendData()).Read(user);
		}
	}

	public partial class FriendData
	{
		/// <summary>{"user_id", "name", "unit": リーダーのユニット(UnitData)}. unitが無ければunit_はnull.</summary>
		public FriendData Read(JsonData _json)
		{
			userId_ = _json.GetInt("user_id");
			userName_ = _json.GetString("name");
			JsonData unit = _json.GetJson("unit");
			// The leader's UnitData is converted straight to AllInOneUnitData. A missing "unit"
			// sets unit_ to null rather than keeping an older value.
			unit_ = unit == null ? null : AllInOneUnitData.Parse(new UnitData(unit));
			return this;
		}
	}
}
