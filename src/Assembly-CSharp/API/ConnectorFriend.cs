/*
 * Reads the friend list and pending requests, searches for a player by key, and sends friend
 * actions. Every action that targets one player goes through FriendRequest with a single user_id.
 */
using System;
using System.Collections.Generic;

namespace API
{
	public partial class Connector
	{
		/// <summary>フレンド一覧. 答えは"friends"(Response.ReadFriends)とフレンド枠"friend_max".</summary>
		public void GetFriendList(Action<Response> _callback)
		{
			Request("GetFriendList", null, _callback);
		}

		/// <summary>届いているフレンド申請. 答えは"requests".</summary>
		public void GetFriendRequestList(Action<Response> _callback)
		{
			Request("GetFriendRequestList", null, _callback);
		}

		/// <summary>送って申請中のフレンド申請. 答えは"requests".</summary>
		public void GetFriendApplyingList(Action<Response> _callback)
		{
			Request("GetFriendApplyingList", null, _callback);
		}

		/// <summary>フレンドID検索キーでプレイヤーを探す. 答えは"user"(Response.ReadFriend). 居なければエラー13001.</summary>
		public void SearchUser(Action<Response> _callback, string _searchKey)
		{
			// The search uses a text key, not a user id, so this method builds its own parameters
			// instead of calling FriendRequest.
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["search_key"] = _searchKey;
			Request("SearchUser", param, _callback);
		}

		/// <summary>プレイヤーの詳細(名前とリーダーのユニット). 答えは"user"(Response.ReadFriendDatail).</summary>
		public void UserDatail(Action<Response> _callback, int _userId)
		{
			FriendRequest("UserDatail", _callback, _userId);
		}

		public void RequestFriend(Action<Response> _callback, int _userId)
		{
			FriendRequest("RequestFriend", _callback, _userId);
		}

		public void ApproveFriend(Action<Response> _callback, int _userId)
		{
			FriendRequest("ApproveFriend", _callback, _userId);
		}

		public void RefuseFriend(Action<Response> _callback, int _userId)
		{
			FriendRequest("RefuseFriend", _callback, _userId);
		}

		public void RemoveFriend(Action<Response> _callback, int _userId)
		{
			FriendRequest("RemoveFriend", _callback, _userId);
		}

		public void CancelFriend(Action<Response> _callback, int _userId)
		{
			FriendRequest("CancelFriend", _callback, _userId);
		}

		/// <summary>
		/// Sends {"user_id":_userId} to _endpoint; for example, ApproveFriend with 500 sends
		/// {"user_id":500} to ApproveFriend. All six single-player friend actions share this body.
		/// </summary>
		private void FriendRequest(string _endpoint, Action<Response> _callback, int _userId)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["user_id"] = _userId;
			Request(_endpoint, param, _callback);
		}
	}
}
