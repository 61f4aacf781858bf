/*
 * Builds one present from server JSON, converting its reward, its unit attributes and its receive
 * deadline.
 */
using System;

namespace API
{
	/// <summary>
	/// プレゼント一件(プレゼントボックス、ガシャの結果).
	/// サーバーのJSONは {"id":プレゼントID, "reward":報酬(RewardData), "color":[ユニットの属性], "limit":受取期限(Unix時間)}.
	/// </summary>
	public class PresentData
	{
		public int id_;
		public RewardData reward_;
		/// <summary>ユニットの属性(ユニット以外は空)</summary>
		public UnitParam.ATTRIBUTE[] color_;
		/// <summary>受取期限</summary>
		public DateTime dateTime_limit_;

		public PresentData(JsonData _json)
		{
			id_ = _json.GetInt("id");
			reward_ = new RewardData(_json.GetJson("reward"));
			// A missing color list gives an empty array; MasterUnitData.IntToAttribute maps each
			// int to an attribute.
			color_ = Array.ConvertAll(_json.GetIntArray("color") ?? new int[0], MasterUnitData.IntToAttribute);
			// Without a limit the deadline is DateTime.MaxValue, which is later than any other
			// date.
			dateTime_limit_ = _json.IsKey("limit") ? CommonUtility.UnixToDate(_json.GetLong("limit")) : DateTime.MaxValue;
		}
	}
}
