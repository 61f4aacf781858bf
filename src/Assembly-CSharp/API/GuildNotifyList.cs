/*
 * Collects guild notifications from one JSON object: the join requests received, under
 * "receive_join_list", and the invitations sent, under "send_invite_list". The constructor hands
 * the same JSON to two reader methods. Each reader turns its array into notification objects, one
 * per element, in order. A list is null when the JSON is null or GetJsonArray gives null for its
 * key, so callers must tell null apart from an empty array.
 */
namespace API
{
    public class GuildNotifyList
    {
        /// <summary>
        /// 受信した加入申請
        /// </summary>
        public GuildNotifyReceiveJoin[] receiveJoinList_;

        /// <summary>
        /// 送信した招待申請
        /// </summary>
        public GuildNotifySendInvite[] sendInviteList_;
        
		public GuildNotifyList(JsonData _json)
        {
            receiveJoinList_ = ReadGuildNotifyReceiveJoins(_json);
			sendInviteList_ = ReadGuildNotifySendInvites(_json);
        }

        public GuildNotifyReceiveJoin[] ReadGuildNotifyReceiveJoins(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("receive_join_list");
                if (json_list != null)
                {
                    // The result has as many entries as the JSON array, so an empty array gives an
                    // empty result, not null.
                    GuildNotifyReceiveJoin[] columns = new GuildNotifyReceiveJoin[json_list.Length];

                    for(int i = 0;i < json_list.Length;i++)
                    {
                        columns[i] = new GuildNotifyReceiveJoin(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
        }

		public GuildNotifySendInvite[] ReadGuildNotifySendInvites(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("send_invite_list");
                if (json_list != null)
                {
                    GuildNotifySendInvite[] columns = new GuildNotifySendInvite[json_list.Length];

                    for (int i = 0; i < json_list.Length; i++)
                    {
                        columns[i] = new GuildNotifySendInvite(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}
    }
}
