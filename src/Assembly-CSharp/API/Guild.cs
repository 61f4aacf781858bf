/*
 * Reads a guild's ID, name, join condition, policy, master user ID, creation time, status and
 * banner unit ID from JSON. Null JSON leaves every field at its default.
 */
using System;

namespace API
{
    public class Guild
    {
        /// <summary>
        /// ギルドID
        /// </summary>
        public int id_;

        /// <summary>
        /// ギルド名
        /// </summary>
        public string name_;

        /// <summary>
        /// ギルド加入条件
        /// </summary>
        public int joinCondition_;

        /// <summary>
        /// ギルド方針
        /// </summary>
        public int policy_;

        /// <summary>
        /// ギルドマスターユーザーID
        /// </summary>
		public int masterUserId_;

		/// <summary>
		/// 作成日時
		/// </summary>
		public DateTime created_;

		/// <summary>
		/// ステータス
		/// </summary>
		public int status_;

		/// <summary>
		/// ギルドバナー
		/// </summary>
		public int unitId_;

		public Guild(JsonData _json)
        {
            if (_json != null)
            {
				id_ = _json.GetInt("id");
				name_ = _json.GetString("name");
				joinCondition_ = _json.GetInt("join_condition");
				policy_ = _json.GetInt("policy");
				masterUserId_ = _json.GetInt("master_user_id");
                // created arrives as Unix time and is converted with UnixToDate.
                created_ = CommonUtility.UnixToDate(_json.GetLong("created"));
				status_ = _json.GetInt("status");
				
				// キーが存在してなかったらエラーが出てしまった.
				try
				{
					// Any exception here is logged and unitId_ falls back to 0, so construction
					// does not abort and the fields set above are kept.
					unitId_ = _json.GetInt("unit_id");
				}
				catch (Exception _e)
				{
					TraceLogUtility.Log("parse error unit_id:" + _e.ToString());
					unitId_ = 0;
				}
			}
        }
    }
}
