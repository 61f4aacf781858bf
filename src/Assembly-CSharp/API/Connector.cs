/*
 * Sends each server call as a JSON POST and turns the reply into a Response for the caller's
 * callback. Each public method builds a parameter dictionary and calls Request, which starts the
 * _Request coroutine. The coroutine adds the session key when one is held, waits for the reply,
 * stores any new session key in it, logs the result and then invokes the callback. The session key
 * is the only state shared between calls, so requests sent before any reply has carried
 * session_key go out without one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace API
{
	/// <summary>
	/// サーバーとの通信.
	/// 各APIは「サーバーURL + エンドポイント」にJSONのオブジェクトをPOSTし、答えをResponseにしてコールバックに渡す.
	/// </summary>
	public partial class Connector : Singleton<Connector>
	{
		/// <summary>サーバーのURL. 設定(環境変数GAME_SERVER_URL)が無ければローカルの8080番.</summary>
		public static string ServerUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";

		/// <summary>ログインで受け取ったセッションキー.</summary>
		private string sessionKey_ = string.Empty;

		/// <summary>
		/// True while the stored key is neither null nor empty; only _Request sets the key, from
		/// replies.
		/// </summary>
		public bool IsSsessionKey()
		{
			return !string.IsNullOrEmpty(sessionKey_);
		}

		/// <summary>エンドポイントにパラメータを送り、答えをコールバックに渡す.</summary>
		public void Request(string _endpoint, Dictionary<string, object> _params, Action<Response> _callback)
		{
			// Null parameters become an empty dictionary, so endpoints without arguments still
			// send a JSON object. The callback runs later, after the reply arrives, not before
			// this method returns.
			StartCoroutine(_Request(_endpoint, _params ?? new Dictionary<string, object>(), _callback));
		}

		private IEnumerator _Request(string _endpoint, Dictionary<string, object> _params, Action<Response> _callback)
		{
			if (IsSsessionKey())
			{
				// This writes into the caller's dictionary, so a dictionary that is reused keeps
				// the key from this call.
				_params["session_key"] = sessionKey_;
			}
			byte[] body = Encoding.UTF8.GetBytes(new JsonData(_params).CreateJson());
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers["Content-Type"] = "application/json";
			// Passing a body makes WWW send a POST to the server URL with the endpoint name
			// appended.
			WWW www = new WWW(ServerUrl + _endpoint, body, headers);
			yield return www;

			// A failed or unreadable reply still yields a Response, with resultInfo_ left null, so
			// the callback runs on every outcome.
			Response res = new Response(www.text);
			// Any reply carrying session_key replaces the stored key, and later requests send the
			// new one.
			if (res.json_.IsKey("session_key"))
			{
				sessionKey_ = res.json_.GetString("session_key");
			}
			// Logs the server error code, or the transport error text when no result_info could be
			// read.
			TraceLogUtility.Log("API " + _endpoint + " err_code:" + (res.resultInfo_ != null ? res.resultInfo_.err_code_.ToString() : www.error));
			if (_callback != null)
			{
				_callback(res);
			}
		}

		/// <summary>ログイン. セッションを開き、user_basic、その日のログインボーナス(login_bonus)、友軍の報酬(hunt_friend)が返る.</summary>
		public void Login(Action<Response> _callback)
		{
			Request("Login", null, _callback);
		}

		/// <summary>ユーザーステータス. フラグにUserStatusData.IS_GET_WAR_INFOを立てると戦況も返る.</summary>
		public void GetUserStatus(Action<Response> _callback, int _flag = 0)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["flag"] = _flag;
			Request("GetUserStatus", param, _callback);
		}

		/// <summary>所持ユニット一覧.</summary>
		public void GetUnitList_server(Action<Response> _callback)
		{
			Request("GetUnitList", null, _callback);
		}

		/// <summary>ハンティングのパーティ(デッキ)一覧.</summary>
		public void GetHuntingParty_server(Action<Response> _callback)
		{
			Request("GetHuntingParty", null, _callback);
		}

		/// <summary>所持素材一覧. _abilityCheckなら新しく覚えたアビリティ(learn_ability_id_list)も返る.</summary>
		public void GetMaterials(Action<Response> _callback, bool _abilityCheck)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["ability_check"] = _abilityCheck;
			Request("GetMaterials", param, _callback);
		}

		/// <summary>所持装備一覧.</summary>
		public void GetFitments(Action<Response> _callback)
		{
			Request("GetFitments", null, _callback);
		}
	}
}
