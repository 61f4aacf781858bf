/*
 * Holds one sent guild invitation: notice ID, guild ID, creation time and the invited user. _json
 * is read without a null check, so it must be non-null.
 */
using System;

namespace API
{
    public class GuildNotifySendInvite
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
        /// 送った先のユーザー
        /// </summary>
        public GuildMember toUser_;

        public GuildNotifySendInvite(JsonData _json)
        {
			id_ = _json.GetInt("id");
            guildId_ = _json.GetInt("guild_id");
            created_ = CommonUtility.UnixToDate(_json.GetLong("created"));
            JsonData toUserJson = _json.GetJson("to_user");
            // toUser_ stays null when to_user is missing.
            if(toUserJson != null)
            {
                toUser_ = new GuildMember(toUserJson);
            }
		}
    }
}
