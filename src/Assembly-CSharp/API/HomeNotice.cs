/*
 * Reads the home screen's notification state from JSON: flags for new presents, completed missions
 * and friend notifications, the latest chat send time, and an optional list of home notices. The
 * constructor reads _json without a null check, so it needs a non-null object.
 */
using System;
using UnityEngine;

namespace API
{
    public class HomeNotice
    {
		/// <summary>
		/// プレゼントBOXに新規獲得したアイテム
		/// </summary>
		public bool closedPressent_;
		/// <summary>
		/// 達成済みのミッション
		/// </summary>
		public bool completedMission_;
		/// <summary>
		/// フレンドからの通知(フレンド召使いさん選出,コメント)
		/// </summary>
		public bool friendNotification_;
		/// <summary>
		/// カーゴオーナー宛てのメッセージの送信日時
		/// </summary>
		public DateTime chatLatestDate_;
		/// <summary>
		/// カーゴオーナー宛てのメッセージの送信日時(unixtime)
		/// </summary>
		public int latestDateTime_;
	
		/// <summary>
		/// ホームお知らせリスト
		/// </summary>
		public NoticeData[] noticeList_;

		public HomeNotice(JsonData _json)
		{
			closedPressent_ = _json.GetBool("closed_present");
			completedMission_ = _json.GetBool("completed_mission");
			friendNotification_ = _json.GetBool("friend_notification");
			// A zero chat time means no message. Then latestDateTime_ is 0 and chatLatestDate_
			// keeps DateTime's default. Otherwise the same Unix value is kept both raw and
			// converted through UnixToDate.
			if(_json.GetInt("chat_latest_send_datetime") != 0)
			{
				latestDateTime_ = _json.GetInt("chat_latest_send_datetime");
				long unixTime = latestDateTime_;
				chatLatestDate_ = CommonUtility.UnixToDate(unixTime);
			}
			else
			{
				latestDateTime_ = 0;
			}
			
            // Without notice_list, noticeList_ stays null.
            if (_json.IsKey("notice_list"))
            {
                noticeList_ = ReadNotices(_json);
			}
		}

		private NoticeData[] ReadNotices(JsonData _json)
		{
			if(_json != null)
			{
				JsonData[] notice_list = _json.GetJsonArray("notice_list");
				if(notice_list != null){
					NoticeData[] noticeDatas = new NoticeData[notice_list.Length];
					for (int i = 0; i < notice_list.Length; i++)
					{
						noticeDatas[i] = new NoticeData(notice_list[i]);
					}
					return noticeDatas;
				}
			}
			return null;
		}
    }
}
