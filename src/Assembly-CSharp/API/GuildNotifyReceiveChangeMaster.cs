/*
 * Holds one received notice about a guild master change: notice ID, guild ID, creation time and
 * the sending user. The constructor calls _json without a null check, so it must be given a
 * non-null object.
 */
using System;

namespace API
{
    public class GuildNotifyReceiveChangeMaster
    {
        /// <summary>
        /// 通知ID
        /// </summary>
        public int id_;

        /// <summary>
        /// ギルドID
        /// </summary>
        public int guildId_;

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime created_;

        /// <summary>
        /// 受け取った相手のユーザー
        /// </summary>
        public GuildMember fromUser_;

        public GuildNotifyReceiveChangeMaster(JsonData _json)
        {
			id_ = _json.GetInt("id");
            guildId_ = _json.GetInt("guild_id");
            created_ = CommonUtility.UnixToDate(_json.GetLong("created"));
            JsonData fromUserJson = _json.GetJson("from_user");
            // When from_user is absent, fromUser_ stays null.
            if(fromUserJson != null)
            {
                fromUser_ = new GuildMember(fromUserJson);
            }
		}
    }
}
