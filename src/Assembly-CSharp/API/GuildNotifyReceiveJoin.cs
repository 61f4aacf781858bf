/*
 * Holds one received guild join request: notice ID, creation time and the requesting user.
 */
using System;

namespace API
{
    public class GuildNotifyReceiveJoin
    {
        /// <summary>
        /// 通知ID
        /// </summary>
        public int id_;

        /// <summary>
        /// 作成日時
        /// </summary>
        public DateTime created_;

        /// <summary>
        /// 受け取った相手のユーザー
        /// </summary>
        public GuildMember fromUser_;

        public GuildNotifyReceiveJoin(JsonData _json)
        {
            id_ = _json.GetInt("id");
            created_ = CommonUtility.UnixToDate(_json.GetLong("created"));
            // No null check here. GuildMember leaves its fields at defaults when given null, so
            // fromUser_ is always a non-null object.
            fromUser_ = new GuildMember(_json.GetJson("from_user"));
        }
    }
}
