/*
 * Holds one unit as the server sends it. It is built either from its JSON or back from an
 * AllInOneUnitData, so the two forms convert both ways.
 */
namespace API
{
	/// <summary>
	/// サーバーが返す可有ユニット一体.
	/// </summary>
	public class UnitData
	{
		/// <summary>可有ユニットID</summary>
		public int id_;
		/// <summary>ユニットマスターID</summary>
		public int unitId_;
		public int lv_;
		public int exp_;
		/// <summary>レベル上限</summary>
		public int lvCap_;
		/// <summary>属性(UnitParam.ATTRIBUTEの値)</summary>
		public int[] color_;

		public UnitData(JsonData _json)
		{
			// A null JSON leaves every field at its default: 0 for the numbers and null for
			// color_.
			if (_json != null)
			{
				id_ = _json.GetInt("id");
				unitId_ = _json.GetInt("unit_id");
				lv_ = _json.GetInt("lv");
				exp_ = _json.GetInt("exp");
				lvCap_ = _json.GetInt("lv_cap");
				color_ = _json.GetIntArray("color");
			}
		}

		public UnitData(AllInOneUnitData _unit)
		{
			id_ = _unit.partyId_;
			// A unit without master data gets unitId_ 0.
			unitId_ = _unit.master_ != null ? _unit.master_.id_ : 0;
			lv_ = _unit.lv_;
			exp_ = _unit.exp_;
			lvCap_ = _unit.lvCap_;
			// Attribute enums are stored as their int values; an ATTRIBUTE whose value is 5
			// becomes 5.
			color_ = _unit.color_ == null ? null : System.Array.ConvertAll(_unit.color_, c => (int)c);
		}
	}
}
