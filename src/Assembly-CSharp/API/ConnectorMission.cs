/*
 * Fetches open missions and claims rewards for several missions at once. The list reply becomes
 * MissionStatusList objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>期間中で報酬を受け取っていないミッション. 答えはResponse.ReadMissionStatusList.</summary>
		public void GetValidMissionList(Action<Response> _callback)
		{
			Request("GetValidMissionList", null, _callback);
		}

		/// <summary>達成したミッションの報酬を受け取る(報酬はプレゼントボックスへ).</summary>
		public void AcceptMissionReward(Action<Response> _callback, int[] _missionIds)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			// The id array is serialized as a JSON array, for example [3,7].
			param["mission_ids"] = _missionIds;
			Request("AcceptMissionReward", param, _callback);
		}
	}

	public partial class Response
	{
		public MissionStatusList[] ReadMissionStatusList()
		{
			// A missing mission_status_list gives an empty array.
			return ReadList("mission_status_list", false).Select(json => new MissionStatusList(json)).ToArray();
		}
	}
}
