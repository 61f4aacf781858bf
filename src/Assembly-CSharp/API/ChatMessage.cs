/*
 * Builds one chat message from JSON: its ID, sender name, message number and send time. The send
 * time arrives as a Unix value and is converted with CommonUtility.UnixToDate.
 */
namespace API
{
	public class ChatMessage
	{
		/// <summary>
		/// チャットID
		/// </summary>
		public int id_;
		
		/// <summary>
		/// 送信者名
		/// </summary>
		public string fromUserName_;
		
		/// <summary>
		/// 送信メッセージ番号
		/// </summary>
		public int messageNumber_;
		
		/// <summary>
		/// 送信日時
		/// </summary>
        public System.DateTime sendDate_;

        public ChatMessage(JsonData _json)
        {
            // With null JSON, every field keeps its default.
            if (_json != null)
            {
                id_ = _json.GetInt("id");
                fromUserName_ = _json.GetString("from_user_name");

				messageNumber_ = _json.GetInt("msg_num");

                sendDate_ = CommonUtility.UnixToDate(_json.GetLong("send_datetime"));
            }
        }
    }
}
