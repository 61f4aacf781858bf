/*
 * Changes one user basic field by sending an enum member's name with a value. Also shows the
 * communication error dialog with a retry button and an optional cancel button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace API
{
	public partial class Connector
	{
		/// <summary>SetUserBasicで変える文字列の項目.</summary>
		public enum UserBasicType_string
		{
			UserName,		// ニックネーム
		}

		/// <summary>SetUserBasicで変える数値の項目.</summary>
		public enum UserBasicType_int
		{
			PushFlg,		// プッシュ通知(1:受け取る)
		}

		/// <summary>ユーザー基本情報の一項目を変える. 答えは変えた後のuser_basic.</summary>
		public void SetUserBasic(Action<Response> _callback, UserBasicType_string _type, string _value)
		{
			SetUserBasic(_callback, _type.ToString(), _value);
		}

		public void SetUserBasic(Action<Response> _callback, UserBasicType_int _type, int _value)
		{
			SetUserBasic(_callback, _type.ToString(), _value);
		}

		/// <summary>
		/// The type is the enum member's name as text, for example "UserName", so renaming a member
		/// changes what the server receives.
		/// </summary>
		private void SetUserBasic(Action<Response> _callback, string _type, object _value)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["type"] = _type;
			param["value"] = _value;
			Request("SetUserBasic", param, _callback);
		}

		/// <summary>
		/// 通信エラーのダイアログを_parentの下に出す. ボタンを押したら_callbackに押したボタンを返す(肯定はリトライ).
		/// </summary>
		/// <param name="_isCancel">キャンセル(否定)ボタンを出すか</param>
		public void LaunchError(Response _res, GameObject _parent, Action<Dialog.DialogButtonType> _callback, bool _isCancel = true)
		{
			// A missing Response or result_info means no readable reply came back, so the
			// connection message is shown; otherwise the server's error code is appended to the
			// message.
			string message = (_res == null || _res.resultInfo_ == null)
				? "サーバーに接続できませんでした。"
				: "通信エラーが発生しました。\n(エラーコード:" + _res.resultInfo_.err_code_ + ")";
			// _parent must not be null, because its transform becomes the dialog's parent.
			Dialog.DialogItem item = Dialog.DialogManager.CreateDialog(
				"通信エラー", string.Empty, message, _isCancel ? "キャンセル" : null, "リトライ", false,
				delegate(int _id, Dialog.DialogButtonType _type)
				{
					if (_callback != null)
					{
						_callback(_type);
					}
					return true;
				},
				null, false, _parent.transform);
			item.Show();
		}
	}
}
