namespace API
{
    /// <summary>
    /// The current user's guild notifications, split into five lists. A list is null when the
    /// payload or its key is absent.
    /// </summary>
    public class GuildMyNotifyList
    {
        /// <summary>
        /// 送信した加入申請
        /// </summary>
        public GuildNotifySendJoin[] sendJoinList_;

        /// <summary>
        /// 送信した招待申請
        /// </summary>
        public GuildNotifySendInvite[] sendInviteList_;

        /// <summary>
        /// 送信した投票状態
        /// </summary>
        public GuildNotifySendChangeMaster[] sendChangeMasterList_;

        /// <summary>
        /// 受信した招待申請
        /// </summary>
		public GuildNotifyReceiveInvite[] receiveInviteList_;

		/// <summary>
		/// 受信した投票状態
		/// </summary>
		public GuildNotifyReceiveChangeMaster[] receiveChangeMasterList_;

		/// <summary>
		/// Each reader checks _json for null itself. A null payload therefore yields an object
		/// whose five lists are all null, not an exception.
		/// </summary>
		public GuildMyNotifyList(JsonData _json)
        {
            sendJoinList_ = ReadGuildNotifySendJoins(_json);
			sendInviteList_ = ReadGuildNotifySendInvites(_json);
			sendChangeMasterList_ = ReadGuildNotifySendChangeMasters(_json);
			receiveInviteList_ = ReadGuildNotifyReceiveInvites(_json);
			receiveChangeMasterList_ = ReadGuildNotifyReceiveChangeMasters(_json);
        }

        /// <summary>
        /// Returns null when _json is null or send_join_list yields no array. Otherwise there is
        /// one entry per JSON item, in the same order.
        /// </summary>
        public GuildNotifySendJoin[] ReadGuildNotifySendJoins(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("send_join_list");
                if (json_list != null)
                {
                    GuildNotifySendJoin[] columns = new GuildNotifySendJoin[json_list.Length];

                    for (int i = 0; i < json_list.Length; i++)
                    {
                        // The element constructor reads its argument without a null check, so each
                        // item must be a JSON object.
                        columns[i] = new GuildNotifySendJoin(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}

		/// <summary>
		/// Returns null when _json is null or send_invite_list yields no array. Otherwise items map
		/// one to one, in order.
		/// </summary>
		public GuildNotifySendInvite[] ReadGuildNotifySendInvites(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("send_invite_list");
                if (json_list != null)
                {
                    GuildNotifySendInvite[] columns = new GuildNotifySendInvite[json_list.Length];

                    for(int i = 0;i < json_list.Length;i++)
                    {
                        columns[i] = new GuildNotifySendInvite(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}

		/// <summary>
		/// Returns null when _json is null or send_changemaster_list yields no array. Otherwise
		/// items map one to one, in order.
		/// </summary>
		public GuildNotifySendChangeMaster[] ReadGuildNotifySendChangeMasters(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("send_changemaster_list");
                if (json_list != null)
                {
                    GuildNotifySendChangeMaster[] columns = new GuildNotifySendChangeMaster[json_list.Length];

                    for (int i = 0; i < json_list.Length; i++)
                    {
                        columns[i] = new GuildNotifySendChangeMaster(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}

		/// <summary>
		/// Returns null when _json is null or receive_invite_list yields no array. Otherwise items
		/// map one to one, in order.
		/// </summary>
		public GuildNotifyReceiveInvite[] ReadGuildNotifyReceiveInvites(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("receive_invite_list");
                if (json_list != null)
                {
                    GuildNotifyReceiveInvite[] columns = new GuildNotifyReceiveInvite[json_list.Length];

                    for (int i = 0; i < json_list.Length; i++)
                    {
                        columns[i] = new GuildNotifyReceiveInvite(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}

		/// <summary>
		/// Returns null when _json is null or receive_changemaster_list yields no array. Otherwise
		/// items map one to one, in order.
		/// </summary>
		public GuildNotifyReceiveChangeMaster[] ReadGuildNotifyReceiveChangeMasters(JsonData _json)
        {
            if (_json != null)
            {
                JsonData[] json_list = _json.GetJsonArray("receive_changemaster_list");
                if (json_list != null)
                {
                    GuildNotifyReceiveChangeMaster[] columns = new GuildNotifyReceiveChangeMaster[json_list.Length];

                    for (int i = 0; i < json_list.Length; i++)
                    {
                        columns[i] = new GuildNotifyReceiveChangeMaster(json_list[i]);
                    }
                    return columns;
                }
            }
            return null;
		}
    }
}
