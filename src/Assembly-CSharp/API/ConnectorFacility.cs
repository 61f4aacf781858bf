/*
 * Lists owned facilities and starts, completes, cancels or harvests a facility. The four facility
 * actions differ only by endpoint and share FacilityRequest, which sends the facility type.
 */
using System;
using System.Collections.Generic;

namespace API
{
	public partial class Connector
	{
		/// <summary>所持している施設一覧. 答えは"facility_list"(Response.ReadFacilityList).</summary>
		public void GetFacilityList(Action<Response> _callback)
		{
			Request("GetFacilityList", null, _callback);
		}

		/// <summary>施設を建てる・レベルアップを始める. 答えは"facility"(Response.ReadFacility)と"user_status".</summary>
		public void FacilityUpGrade(Action<Response> _callback, MasterFacilityData.TYPE _type)
		{
			FacilityRequest("FacilityUpGrade", _callback, _type);
		}

		/// <summary>精霊石で今すぐ完成させる.</summary>
		public void FacilityCompletion(Action<Response> _callback, MasterFacilityData.TYPE _type)
		{
			FacilityRequest("FacilityCompletion", _callback, _type);
		}

		/// <summary>建設・レベルアップを中止する(資源は半分戻る).</summary>
		public void FacilityDiscontinuation(Action<Response> _callback, MasterFacilityData.TYPE _type)
		{
			FacilityRequest("FacilityDiscontinuation", _callback, _type);
		}

		/// <summary>生産物を収穫する. 答えは収穫量"get"も.</summary>
		public void FacilityHarvest(Action<Response> _callback, MasterFacilityData.TYPE _type)
		{
			FacilityRequest("FacilityHarvest", _callback, _type);
		}

		/// <summary>
		/// The enum is sent as its integer value, so renumbering MasterFacilityData.TYPE changes
		/// which facility the server acts on. For example, a type whose value is 3 sends {"type":3}
		/// to the chosen endpoint.
		/// </summary>
		private void FacilityRequest(string _endpoint, Action<Response> _callback, MasterFacilityData.TYPE _type)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["type"] = (int)_type;
			Request(_endpoint, param, _callback);
		}
	}
}
