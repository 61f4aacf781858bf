/*
 * Lists gashapons and runs a pull, sending the gashapon id, the pull count and the first-pull
 * type. The list reply is read into GashaponData objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>ガチャ一覧. 答えはResponse.ReadGashapons.</summary>
		public void GetGashapons(Action<Response> _callback)
		{
			Request("GetGashapons", null, _callback);
		}

		/// <summary>
		/// ガチャを_count回引く. 引いたユニットはプレゼントで届く.
		/// 答えは引いたプレゼント(present_list)と引いた後のuser_status.
		/// </summary>
		/// <param name="_firstType">0:通常 1:初回 2:1日1回目</param>
		public void ExeGashapon(Action<Response> _callback, int _gashaId, int _count, int _firstType)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["gashapon_id"] = _gashaId;
			param["count"] = _count;
			param["first_type"] = _firstType;
			Request("ExeGashapon", param, _callback);
		}
	}

	public partial class Response
	{
		/// <summary>
		/// Each gashapon_list entry becomes a GashaponData; a reply without the list gives an empty
		/// array.
		/// </summary>
		public GashaponData[] ReadGashapons()
		{
			return ReadList("gashapon_list", false).Select(json => new GashaponData(json)).ToArray();
		}
	}
}
