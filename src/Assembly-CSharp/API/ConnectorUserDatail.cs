using System;
using System.Collections.Generic;

namespace API
{
	public partial class Connector
	{
		/// <summary>プレイヤーの詳細(名前とリーダーのユニット). 答えは"user"(Response.ReadFriendDatail).</summary>
		public void UserDatail(Action<Response> _callback, int _userId)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["user_id"] = _userId;
			Request("UserDatail", param, _callback);
		}
	}

	public partial class Response
	{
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
			unit_ = unit == null ? null : AllInOneUnitData.Parse(new UnitData(unit));
			return this;
		}
	}
}
