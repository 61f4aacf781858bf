/*
 * Caches the facility master table as a two-level map from facility type to level to row data.
 * Load fills the cache once from the facility table, creating an empty inner map for every TYPE
 * value before SetTableItem inserts the rows. ReLoad empties the cache and rebuilds it.
 * GetFacilityTable and GetFacilityData call Load themselves, so callers need no separate load
 * step, and all of them share the one static cache.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MasterFacilityData
{
	public enum MasterParam
	{
		id,
		type,
		level,
		req_money,
		req_stuff,
		req_time,
		req_home_level,
		food_max_plus,
		money_max_plus,
		ownunit_max_plus,
		production_volume,
		production_limit,
		shortcut_cost,
		friend_max_plus,
	}

	public enum TYPE {
		HOME = 1,		// 自分の家
		SAFE,			// 貴重品保管庫
		FOOD_STORAGE,	// 食糧貯蔵庫
		LOAD_MASTER,	// 公民
		SAWMILL,		// 製材所
		FARM,			// 農場
		HOT_SPRING,		// 温泉地帯
		TRAINING,		// 訓練場
		SMITHY,			// 鍛冶屋
		GUILD,			// 冒険者ギルド
	};

	/// <summary>
	/// Null until the first Load; afterwards holds one inner map per TYPE value, keyed by level.
	/// </summary>
	static Dictionary<TYPE, Dictionary<int, MasterFacilityData>> master_ = null;

	public TYPE type_;//施設タイプ

	public int level_; 
	public int reqMoney_;
	public int reqStuff_; 
	public int reqTime_; 
	public int reqHomeLevel_; 
	public int maxFood_;
	public int maxGold_; 
	public int maxUnit_; 
	public int productionVolume_; 
	public int productionLimit_; 
	public int shortcutCost_; 
	public int maxFriendPlus_;
	//----------------------------------
	public MasterFacilityData(ContentValues values){
		if(values == null || values.Values == null){
			return;
		}
		// The stored number is cast to int and then to TYPE, so a stored 6 becomes FARM.
		type_	= (TYPE)(int)values.Values[MasterParam.type.ToString()];
		level_	= (int)values.Values[MasterParam.level.ToString()];
		reqMoney_ = (int)values.Values[MasterParam.req_money.ToString()];
		reqStuff_ = (int)values.Values[MasterParam.req_stuff.ToString()];
		reqTime_  = (int)values.Values[MasterParam.req_time.ToString()];
		reqHomeLevel_ = (int)values.Values[MasterParam.req_home_level.ToString()];
		maxFood_	= (int)values.Values[MasterParam.food_max_plus.ToString()];
		maxGold_	= (int)values.Values[MasterParam.money_max_plus.ToString()];
		maxUnit_	= (int)values.Values[MasterParam.ownunit_max_plus.ToString()];
		productionVolume_ = (int)values.Values[MasterParam.production_volume.ToString()];
		productionLimit_  = (int)values.Values[MasterParam.production_limit.ToString()];
		shortcutCost_	= (int)values.Values[MasterParam.shortcut_cost.ToString()];
		// Only this column is read inside a try, so a failed lookup or cast sets the bonus to 0
		// instead of aborting the whole row.
		try{
			maxFriendPlus_	= (int)values.Values[MasterParam.friend_max_plus.ToString()];//メッセージボックス増加量
		}catch{
			maxFriendPlus_ = 0;//メッセージボックス増加量
		}
	}
	//施設リストをロードする
	public static Dictionary<TYPE, Dictionary<int, MasterFacilityData>> Load()
	{
		if(master_ == null){
			master_ = new Dictionary<TYPE, Dictionary<int, MasterFacilityData>>();

			// Creating every inner map up front lets SetTableItem index master_ by type without a
			// check, and a type with no rows still returns an empty table.
			foreach(TYPE _type in Enum.GetValues(typeof(TYPE))){
				master_[_type] = new Dictionary<int, MasterFacilityData>();
			}
			//テーブルACCESSORから施設テーブルを全て取得
			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_facility);

			for(int i=0; i<masterList.Count; ++i){
				if(masterList[i] == null){
					continue;
				}
				MasterFacilityData insert = new MasterFacilityData(masterList[i]);
				SetTableItem(insert);
			}
		}
		return master_;
	}
	//施設リストを再作成する
	public static Dictionary<TYPE, Dictionary<int, MasterFacilityData>> ReLoad()
	{
		// Inner maps are cleared in place, so a table returned earlier by Load or GetFacilityTable
		// becomes empty rather than keeping the old rows.
		if(master_ != null){
			foreach(KeyValuePair<TYPE, Dictionary<int, MasterFacilityData>> data in master_){
				if(data.Value == null){
					continue;
				}
				data.Value.Clear();
			}
			master_.Clear();
		}
		master_ = null;
		return Load();
	}
	//ロードされたリストに挿入する
	private static void SetTableItem(MasterFacilityData _data)
	{
		TYPE _type = _data.type_;
		Dictionary<int, MasterFacilityData> innerMaster = master_[_type];

		// Within a type, a later row with the same level replaces the earlier one.
		innerMaster[_data.level_] = _data;
	}
	//施設の種類データを取得する
	public static Dictionary<int, MasterFacilityData> GetFacilityTable(TYPE _type)
	{
		Dictionary<TYPE, Dictionary<int, MasterFacilityData>> master = Load();
		// Every declared type is pre-created, so this branch fails only for a TYPE cast from an
		// undeclared number; that case is logged with the cache size and returns null.
		if(master.ContainsKey(_type)){
			return master[_type];
		}
		TraceLogUtility.Log(_type.ToString() + " " + master.Count.ToString());
		return null;
	}
	//施設のデータを取得する
	public static MasterFacilityData GetFacilityData(TYPE _type, int _level)
	{
		// For example, FARM at level 3 returns that row if the table has one; a missing level
		// returns null.
		Dictionary<int, MasterFacilityData> table = GetFacilityTable(_type);
		if(table != null && table.ContainsKey(_level)){
			return table[_level];
		}
		return null;
	}
}
