/*
 * Fetches the notice list and the home screen's new-item notices; neither request sends
 * parameters.
 */
using System;

namespace API
{
	public partial class Connector
	{
		/// <summary>お知らせ一覧(notice_list)と、その版(revision). 答えはResponse.ReadNotices.</summary>
		public void GetNoticeList(Action<Response> _callback)
		{
			Request("GetNoticeList", null, _callback);
		}

		/// <summary>ホーム画面の新着(プレゼント、ミッション、フレンド)と簡易お知らせ. 答えはResponse.ReadHomeNotice.</summary>
		public void GetHomeNotice(Action<Response> _callback)
		{
			Request("GetHomeNotice", null, _callback);
		}
	}
}
