/*
 * Reads one notice's id, type, title, body, banner kind and display window from server JSON.
 */
using System;

namespace API
{
	/// <summary>
	/// お知らせ一件.
	/// </summary>
	public class NoticeData
	{
		public int id_;
		/// <summary>1:ニュース 2:ガチャ 3:バナー 6:期間限定ガチャ</summary>
		public int type_;
		public string title_;
		public string body_;
		/// <summary>バナーの種類</summary>
		public int info_flag_;
		/// <summary>掲載期間</summary>
		public DateTime available_start_;
		public DateTime available_end_;

		public NoticeData(JsonData _json)
		{
			// A null JSON leaves every field at its default: zero, null and DateTime.MinValue.
			if (_json != null)
			{
				id_ = _json.GetInt("id");
				type_ = _json.GetInt("type");
				title_ = _json.GetString("title");
				body_ = _json.GetString("body");
				info_flag_ = _json.GetInt("info_flag");
				// Both times are read as longs and converted with CommonUtility.UnixToDate.
				available_start_ = CommonUtility.UnixToDate(_json.GetLong("available_start"));
				available_end_ = CommonUtility.UnixToDate(_json.GetLong("available_end"));
			}
		}
	}
}
