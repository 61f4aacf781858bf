/*
 * Reads one purchasable item from JSON: ID, name, description, quantity, sale period, display
 * order, sold-out flag, icon, store key and price. Null JSON leaves every field at its default.
 */
using System;

namespace API
{
	public class PurchaseData
	{
		public int id_;
		public string name_;
		public string description_;
		public int num_;
		public DateTime startDate_;
		public DateTime endDate_;
		public int orderNum_;
		/// <summary>
		/// 0 販売中　1 売り切れ
		/// </summary>
		public int saleFlag_;
		public string icon_;
		/// <summary>
		/// iOSで使用
		/// </summary>
		public string keyPurchase_;
		public int price_;

		public PurchaseData(JsonData _json)
		{
			if (_json != null)
			{
				id_ = _json.GetInt("id");
				name_ = _json.GetString("name");
				description_ = _json.GetString("description");
				num_ = _json.GetInt("num");
				// The sale start and end arrive as Unix times and are converted with UnixToDate.
				startDate_ = CommonUtility.UnixToDate(_json.GetLong("start_date"));
				endDate_ = CommonUtility.UnixToDate(_json.GetLong("end_date"));
				orderNum_ = _json.GetInt("order_num");
				saleFlag_ = _json.GetInt("sale_flag");
				icon_ = _json.GetString("icon");
				keyPurchase_ = _json.GetString("key_purchase");
				price_ = _json.GetInt("price");
			}
		}
	}
}
