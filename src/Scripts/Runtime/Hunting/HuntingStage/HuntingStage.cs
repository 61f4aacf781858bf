/*
 * Plain data for stage selection: the tab, progress and bonus values as the server sends them, and
 * stage and area entries built from a response plus master data. It also holds mercenary entries
 * and a comparer for ordering stages. SubHuntStage keeps only areas that exist and are open in the
 * area master, sorted by the master sort value.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 狩りのステージ・エリア・傭兵(HuntStageData、MercenaryDataがサーバーの答えとマスターから作る).
/// </summary>
public class HuntingStage
{
	/// <summary>ステージ選択のタブ</summary>
	public enum STAGE_TYPE
	{
		Story,
		Weekly,
		Limited,
		Dungeon,
	}

	/// <summary>エリアの進行状況(サーバーの値). Openより前は未開放、Completeは完全制覇</summary>
	public enum STATUS
	{
		Lock,
		Open,
		Clear,
		Complete,
	}

	/// <summary>エリアのボーナス(サーバーの値)</summary>
	public enum BONUS_TYPE
	{
		None,
		Stamina0_5,		// 消費スタミナ半分
	}

	public class SubHuntStage
	{
		public int id_;
		public string name_;
		/// <summary>マスターの並び順に並んだエリア</summary>
		public SubHuntArea[] area_;
		public MasterHuntingStageData master_;

		public SubHuntStage()
		{
		}

		/// <summary>{"id":ステージID, "area":[エリア]} から. マスターに無いエリア、配信していないエリアは外す.</summary>
		public SubHuntStage(JsonData _json, MasterHuntingStageData _master)
		{
			id_ = _master.id_;
			name_ = _master.name_;
			master_ = _master;
			// Filtering happens after construction because SubHuntArea leaves master_ null for an
			// unknown id, so the null check must come before open_ is read. OrderBy is stable, so
			// areas with equal sort values keep response order.
			area_ = _json.GetJsonArray("area").Select(area => new SubHuntArea(area)).Where(area => area.master_ != null && area.master_.open_)
				.OrderBy(area => area.master_.sort_).ToArray();
		}
	}

	public class SubHuntArea
	{
		public int id_;
		public string name_;
		/// <summary>消費スタミナ</summary>
		public int stamina_;
		public STATUS status_;
		public BONUS_TYPE bonus_type_ = BONUS_TYPE.None;
		public MasterHuntingAreaData master_;

		/// <summary>{"id":エリアID, "status":STATUS} から.</summary>
		public SubHuntArea(JsonData _json)
		{
			id_ = _json.GetInt("id");
			// The integer is cast directly by declaration order: 0 Lock, 1 Open, 2 Clear, 3
			// Complete.
			status_ = (STATUS)_json.GetInt("status");
			// When the id is missing from the master, name_ and stamina_ stay null and 0;
			// SubHuntStage then drops the area.
			if (MasterHuntingAreaData.Load().TryGetValue(id_, out master_))
			{
				name_ = master_.name_;
				stamina_ = master_.stamina_;
			}
		}
	}

	/// <summary>傭兵(一緒に狩りに行くほかのプレイヤーのユニット)</summary>
	public class SubMercenaryItem
	{
		/// <summary>プレイヤーのユーザーID</summary>
		public int id_;
		public string name_;
		public AllInOneUnitData unitData_;

		/// <summary>{"id":ユーザーID, "name":名前, "unit":ユニット(API.UnitData)} から.</summary>
		public SubMercenaryItem(JsonData _json)
		{
			id_ = _json.GetInt("id");
			name_ = _json.GetString("name");
			unitData_ = AllInOneUnitData.Parse(new API.UnitData(_json.GetJson("unit")));
		}
	}

	/// <summary>ステージをマスターの並び順に、同じならID順に.</summary>
	public class Sort_Stage
	{
		/// <summary>
		/// Follows the Comparison&lt;T&gt; sign convention, and a stage without master data sorts
		/// as 0. Example: two stages with sort 2 and ids 5 and 3 order id 3 first.
		/// </summary>
		public int Compare(SubHuntStage _a, SubHuntStage _b)
		{
			int result = SortNum(_a).CompareTo(SortNum(_b));
			return result != 0 ? result : _a.id_.CompareTo(_b.id_);
		}

		static int SortNum(SubHuntStage _stage)
		{
			return _stage.master_ != null ? _stage.master_.sort_ : 0;
		}
	}
}
