using System;

namespace API
{
    /// <summary>
    /// User profile used in guild lists and as the other party in guild notifications. A null
    /// payload leaves all fields at their defaults.
    /// </summary>
    public class GuildMember
    {
		/// <summary>
        /// ユーザーID
        /// </summary>
		public int id_;

		/// <summary>
		/// ユーザー名
		/// </summary>
		public string userName_;

		/// <summary>
		/// 傭兵ランク
		/// </summary>
		public int mercenaryLevel_;

		/// <summary>
		/// 傭兵ユニット可有ユニットマスターID
		/// </summary>
		public int unitId_;

		/// <summary>
		/// 傭兵ユニットレベル
		/// </summary>
		public int unitLevel_;

		/// <summary>
		/// 最終アクセス日時
		/// </summary>
		public DateTime lastAccess_;

		/// <summary>
		/// 傭兵ユニット色
		/// </summary>
		public int color_;

		/// <summary>
		/// 傭兵ユニット取り替え装備
		/// </summary>
		public int fitmentId_;

		/// <summary>
		/// ギルドID
		/// </summary>
		public int guildId_;

		/// <summary>
		/// ギルド名
		/// </summary>
		public string guildName_;

		/// <summary>
		/// ID
		/// </summary>
		public string searchKey_;

		/// <summary>
		/// 作成日時
		/// </summary>
		public DateTime created_;

		public GuildMember(JsonData _json)
        {
            if (_json != null)
            {
				id_ = _json.GetInt("id");
                userName_ = _json.GetString("user_name");
                mercenaryLevel_ = _json.GetInt("mercenary_level");
				unitId_ = _json.GetInt("unit_id");
				unitLevel_ = _json.GetInt("unit_level");
				lastAccess_ = CommonUtility.UnixToDate(_json.GetLong("last_access"));
				color_ = _json.GetInt("color");
				fitmentId_ = _json.GetInt("fitment_id");
				guildId_ = _json.GetInt("guild_id");
				guildName_ = _json.GetString("guild_name");
				searchKey_ = _json.GetString("search_key");
                
				// キーが存在してなかったらエラーが出てしまった.
				try
                {
                    // If this read fails, the error is only logged. created_ keeps its default
                    // DateTime.MinValue, and the fields read above stay set.
                    created_ = CommonUtility.UnixToDate(_json.GetLong("created"));
                }
                catch (Exception _e)
                {
                    TraceLogUtility.Log("parse error created_:" + _e.ToString());
                }
            }
        }
    }
}
