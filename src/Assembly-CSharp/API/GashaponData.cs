using System;

namespace API
{
    /// <summary>
    /// Gacha definition parsed from the server. A null payload leaves every field at its default.
    /// </summary>
    public class GashaponData
    {
		public int id_;
		public TYPE type_;
		public int sort_;
		public string name_;
		public string description_;
		/// <summary>
		/// ガチャ画面バナー
		/// </summary>
		public string bannerName_;
		/// <summary>
		/// 期間限定文言テキスト
		/// </summary>
		public string limitText_;
		/// <summary>
		/// ガチャ利用可能日（開始）
		/// </summary>
		public DateTime? available_start_;
		/// <summary>
		/// ガチャ利用可能日（終了）
		/// </summary>
		public DateTime? available_end_;
		/// <summary>
		/// Gachaponのデフォルト消費タイプ
		/// </summary>
		public COSTTYPE cost_type_;
		/// <summary>
		/// 消費コスト単発
		/// </summary>
		public int cost_one_;
		/// <summary>
		/// 消費コスト10連
		/// </summary>
		public int cost_ten_;
		/// <summary>
		/// 消費コスト単発 初回利用
		/// </summary>
		public int cost_first_one_;
		/// <summary>
		/// 消費コスト10連 初回
		/// </summary>
		public int cost_first_ten_;
		/// <summary>
		/// 消費コスト単発 初回1日1回
		/// </summary>
		public int cost_dayFirst_one_;
		/// <summary>
		/// ガチャお知らせID
		/// </summary>
		public int noticeId_;
		/// <summary>
		/// ピックアップブースト
		/// </summary>
		public bool bonus_;
		/// <summary>
		/// ピックアップブーストタイプ
		/// </summary>
		public BONUSTYPE bonus_type_;
		/// <summary>
		/// 単発初回利用可否
		/// </summary>
		public bool first_one_;
		/// <summary>
		/// 10連（フリーク）初回利用可否
		/// </summary>
		public bool first_ten_;
		/// <summary>
		/// 単発（ガチ）1日初回利用可否
		/// </summary>
		public bool dayFirst_one_;
		/// <summary>
		/// 優先表示
		/// </summary>
		public int priority_;
		
		/// <summary>
		/// ピックアップブースト種類
		/// </summary>
		public enum BONUSTYPE
		{
			/// <summary>
			/// IntToBonusType also returns NONE for any number not declared here.
			/// </summary>
			NONE = 0,
			/// <summary>SRピックアップブースト</summary>
			SR = 1,
			/// <summary>SSRピックアップブースト</summary>
			SSR = 2,
			/// <summary> LEピックアップブースト</summary>
			LE = 3
		}
		
		/// <summary>
		/// 消費タイプ
		/// </summary>
		public enum COSTTYPE
		{
			/// <summary>
			/// FP
			/// </summary>
			FriendPoint = 1,
			/// <summary>
			/// スタミナの石
			/// </summary>
			Stone,
		}

		/// <summary>
		/// ガチャの種類
		/// </summary>
		public enum TYPE
		{
			/// <summary>ノーマルガチャ</summary>
			Normal = 1,
			/// <summary>期間限定ガチャ</summary>
			Limited,
			/// <summary>イベント限定ガチャ</summary>
			Event
		}
        public GashaponData(JsonData _json)
        {
            if (_json != null)
            {
				id_ = _json.GetInt("gashapon_id");
				type_ = IntToType(_json.GetInt("type"));
				sort_ = _json.GetInt("sort_id");
				name_ = _json.GetString("name");
				description_ = _json.GetString("description");
				bannerName_ = _json.GetString("banner_name");
				limitText_ = _json.GetString("period");
				long available_start_long = _json.GetLong("start_date");
				// A start_date of 0 means no start bound, so available_start_ stays null instead
				// of holding the date for 0.
				if(available_start_long != 0){
					available_start_ = CommonUtility.UnixToDate(available_start_long);
				}
				long available_end_long = _json.GetLong("end_date");
				// An end_date of 0 likewise leaves available_end_ null, meaning no end bound.
				if(available_end_long != 0){
					available_end_ = CommonUtility.UnixToDate(available_end_long);
				}
				// cost_type is cast directly, so an undeclared number is kept as an unnamed
				// COSTTYPE value. type and bonus_type fall back to a declared value instead.
				cost_type_ = (COSTTYPE)_json.GetInt("cost_type");
				cost_one_ = _json.GetInt("cost_one");
				cost_ten_ = _json.GetInt("cost_ten");
				cost_first_one_ = _json.GetInt("cost_first_one");
				cost_first_ten_ = _json.GetInt("cost_first_ten");
		        cost_dayFirst_one_ = _json.GetInt("cost_dayfirst_one");
				noticeId_ = _json.GetInt("notice");
				bonus_ = _json.GetBool("bonus");
				bonus_type_ = IntToBonusType(_json.GetInt("bonus_type"));
				first_one_ = _json.GetBool("first_one");
				first_ten_ = _json.GetBool("first_ten");
				dayFirst_one_ = _json.GetBool("dayfirst_one");
				// priority is optional. Without the key, priority_ stays 0.
				if(_json.IsKey("priority")){
					priority_ = _json.GetInt("priority");
				}
            }
        }
		
		/// <summary>
		/// Returns the declared BONUSTYPE whose value equals _type. Any other number, for example
		/// 7, yields NONE.
		/// </summary>
		private static BONUSTYPE IntToBonusType(int _type)
		{
			foreach (BONUSTYPE type in Enum.GetValues(typeof(BONUSTYPE)))
			{
				if(_type == (int)type)
				{
					return type;
				}
			}

			return BONUSTYPE.NONE;
		}
		
		/// <summary>
		/// Returns the declared TYPE whose value equals _type. Any other number, for example 0 or
		/// 4, yields Normal.
		/// </summary>
		private static TYPE IntToType(int _type)
		{
			foreach (TYPE type in Enum.GetValues(typeof(TYPE)))
			{
				if(_type == (int)type)
				{
					return type;
				}
			}
			
			return TYPE.Normal;
		}
    }
}
