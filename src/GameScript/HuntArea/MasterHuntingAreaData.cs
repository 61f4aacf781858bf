/*
 * Caches hunting area rows keyed by id. Each row is built from JsonData converted from a table
 * row. It also converts stored numbers to the UnlockType and CompleteType enums, with a fallback
 * when a number is not declared. Load fills the cache once; ReLoad clears it and loads again.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterHuntingAreaData
{
	public enum MasterParam
	{
		id,
		order_num,
		name,
		stamina,
		complete_description,
		wave,
		stage_id_,
		unlock_type,
		open,
	}

	public enum CompleteType
	{
		TimeAttack = 1,
		UnitHP,
		UnitType,
		UnitVolume,
		AbilityType,
		AbilityVolume,
	}

	public enum UnlockType
	{
		None = 0,			// 未実装
		HuntClear,			// 依存する狩りエリアがクリア
		WarClear,			// 増大級がクリア
	}

	public int id_;//狩場ID
	public int sort_;//並び順
	public string name_;//狩りエリア名
	public int stamina_;//スタミナ消費量
	public string completeDescription_;//出撃条件の説明
	public int wave_;//ウェーブ数
	public int sgate_id_;//親ステージID
	/// <summary>
	/// True by default, so rows without an "open" column are shown. When the column exists, only
	/// the value 1 means true.
	/// </summary>
	public bool open_ = true;//追加された狩猟エリアを表示するかどうか
	public UnlockType unlockType_;

	private MasterHuntingAreaData()
	{
	}
	public MasterHuntingAreaData(JsonData _json)
	{
		if(_json != null){
			id_ = _json.GetInt("id");
			sort_ = _json.GetInt("order_num");
			// The stage_id_ column is stored in sgate_id_.
			sgate_id_ = _json.GetInt("stage_id_");
			name_ = _json.GetString("name");
			stamina_ = _json.GetInt("stamina");
			wave_ = _json.GetInt("wave");
			completeDescription_ = _json.GetString("complete_description");
			unlockType_ = IntToUnlockType(_json.GetInt("unlock_type"));
			if( _json.IsKey("open") ) {
				open_ = (_json.GetInt("open") == 1);
			}
		}
	}

	static Dictionary<int, MasterHuntingAreaData> master_ = null;

	//情報をロード
	public static Dictionary<int, MasterHuntingAreaData> Load()
	{
		if (master_ == null)
		{
			// ロード処理
			master_ = new Dictionary<int, MasterHuntingAreaData>();

			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_hunt_area);
			JsonData[] dataList = new JsonData[masterList.Count];
			for(int i = 0; i < masterList.Count; ++i){
				dataList[i] = new JsonData(masterList[i].Values);
			}
			for (int i = 0; i < dataList.Length; ++i)
			{
				MasterHuntingAreaData data = new MasterHuntingAreaData(dataList[i]);
				// A later row with the same id overwrites the earlier one.
				master_[data.id_] = data;
			}
		}
		return master_;
	}
	public static Dictionary<int, MasterHuntingAreaData> ReLoad(){
		if(master_ != null){
			master_.Clear();
		}
		master_ = null;
		return Load();
	}
	/// <summary>
	/// 数値からUnlockTypeに変換
	/// </summary>
	/// <param name="_unlockType"></param>
	/// <returns></returns>
	public static UnlockType IntToUnlockType(int _unlockType)
	{
		// The declared values are searched one by one; an undeclared number such as 5 returns
		// None.
		foreach (UnlockType _type in System.Enum.GetValues(typeof(UnlockType)))
		{
			if (_unlockType == (int)_type)
			{
				return _type;
			}
		}
		return UnlockType.None;
	}
	/// <summary>
	/// 数値からCompleteTypeに変換
	/// </summary>
	/// <param name="_completeType"></param>
	/// <returns></returns>
	public static CompleteType IntToCompleteType(int _completeType)
	{
		// An undeclared number, including 0, returns TimeAttack.
		foreach (CompleteType _type in System.Enum.GetValues(typeof(CompleteType)))
		{
			if (_completeType == (int)_type)
			{
				return _type;
			}
		}
		return CompleteType.TimeAttack;
	}
}
