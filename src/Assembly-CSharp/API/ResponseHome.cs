/*
 * Reads home-screen data: one NoticeData per "notice_list" entry, and a HomeNotice built from the
 * whole response JSON.
 */
using System.Linq;

namespace API
{
	public partial class Response
	{
		public NoticeData[] ReadNotices()
		{
			return ReadList("notice_list", false).Select(json => new NoticeData(json)).ToArray();
		}

		public HomeNotice ReadHomeNotice()
		{
			return new HomeNotice(json_);
		}
	}
}
