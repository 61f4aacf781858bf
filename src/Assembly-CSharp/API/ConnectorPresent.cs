/*
 * Pages through the present box and its history, and receives, eats or dismantles presents by id.
 * Those three actions share RequestPresents, which sends the id array. On the Response side,
 * present pages are read, and id and volume lists are turned into dictionaries that other replies,
 * such as element power, also use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>プレゼントボックスの_type(PresentBoxData.TopTab+1)の_pageページ目と総数. 答えはResponse.ReadPresents.</summary>
		public void GetPresents(Action<Response> _callback, int _page, int _type, bool _totalCount)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["page"] = _page;
			param["type"] = _type;
			param["total_count"] = _totalCount;
			Request("GetPresents", param, _callback);
		}

		/// <summary>受け取ったプレゼントの_pageページ目と総数.</summary>
		public void GetPresentsHistory(Action<Response> _callback, int _page, bool _totalCount)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["page"] = _page;
			param["total_count"] = _totalCount;
			Request("GetPresentsHistory", param, _callback);
		}

		/// <summary>プレゼントを受け取る. 答えはsuccess_ids・failure_ids.</summary>
		public void ReceivePresents(Action<Response> _callback, int[] _ids)
		{
			RequestPresents("ReceivePresents", _ids, _callback);
		}

		/// <summary>ユニットのプレゼントを食べて源素にする. 答えはsuccess_ids・failure_ids・源素(ReadMaterialPowers)・cost・learn_ability_id_list.</summary>
		public void EatPresents(Action<Response> _callback, int[] _ids)
		{
			RequestPresents("EatPresents", _ids, _callback);
		}

		/// <summary>ユニットのプレゼントを解体して素材にする. 答えはsuccess_ids・failure_ids・得た素材(ReadVolumes("get_material_list"))・cost.</summary>
		public void DismantlePresents(Action<Response> _callback, int[] _ids)
		{
			RequestPresents("DismantlePresents", _ids, _callback);
		}

		private void RequestPresents(string _endpoint, int[] _ids, Action<Response> _callback)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// Sent as a JSON array such as [101,102].
			param["present_ids"] = _ids;
			Request(_endpoint, param, _callback);
		}
	}

	public partial class Response
	{
		public PresentData[] ReadPresents()
		{
			// A missing present_list gives an empty array.
			return ReadList("present_list", false).Select(json => new PresentData(json)).ToArray();
		}

		/// <summary>[{"id","volume"}]のリストをID → 量にする.</summary>
		public Dictionary<int, int> ReadVolumes(string _key)
		{
			// Example: [{"id":4,"volume":10},{"id":9,"volume":2}] gives {4:10, 9:2}. A missing
			// list gives an empty dictionary, and an id that appears twice makes ToDictionary
			// throw.
			return ReadList(_key, false).ToDictionary(json => json.GetInt("id"), json => json.GetInt("volume"));
		}
	}
}
