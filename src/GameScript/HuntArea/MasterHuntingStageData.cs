/*
 * Caches hunting stage rows keyed by id. It follows the same Load and ReLoad pattern as the
 * hunting areas. GetHuntingStage filters the cached rows by stage type. The IntTo helpers convert
 * stored numbers to enums, falling back to a default when a number is not declared.
 */
using UnityEngine;
using System.Collections.Generic;

public class MasterHuntingStageData
{
	public enum MasterParam
	{
		id,
		order_num,
		name,
		description,
		stage_type,
		start_date,
		end_date,
		open,
		image,
		unlock_type,
	}

	public enum StageType
	{
		Story = 1,
		Limited,
		Monday,
		Tuesday,
		Wednesday,
		Thursday,
		Friday,
		Saturday,
		Sunday,
		Tutorial,
		EndlessDungeon
	};

	public enum UnlockType
	{
		None = 0,			// 未実装
		HuntClear,			// 依存する狩りエリアがクリア
		WarClear			// 増大級がクリア
	}

	public int id_;//ステージID
	public int sort_;//
	public string name_;//ステージ名
	public string description_;//ステージの情報
	public StageType stageType_;//ステージのタイプ
	public int startDate_;//開始日
	public int endDate_;//終了日
	public bool open_;//配信フラグ
	public string image_;//背景画像のファイル名
	public UnlockType unlockType_;//開放されてるかどうか

	private MasterHuntingStageData()
	{
	}
	public MasterHuntingStageData(JsonData _json)
	{
		if(_json != null)
		{
			id_ = _json.GetInt("id");
			name_ = _json.GetString("name");
			description_ = _json.GetString("description");
			stageType_ = IntToStageType(_json.GetInt("stage_type"));
			startDate_ = _json.GetInt("start_date");
			endDate_ = _json.GetInt("end_date");
			// Read without a key check. Only the value 1 marks the stage as open.
			open_ = (_json.GetInt("open") == 1);
			image_ = _json.GetString("image");
			sort_ = _json.GetInt("order_num");
			unlockType_ = IntToUnlockType(_json.GetInt("unlock_type"));
		}
	}

	static Dictionary<int, MasterHuntingStageData> master_ = null;

	public static Dictionary<int, MasterHuntingStageData> Load()
	{
		if (master_ == null)
		{
			// ロード処理
			master_ = new Dictionary<int, MasterHuntingStageData>();
			List<ContentValues> masterList = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_hunt_stage);
			JsonData[] dataList = new JsonData[masterList.Count];
			for(int i = 0; i < masterList.Count; ++i){
				dataList[i] = new JsonData(masterList[i].Values);
			}
			for (int i = 0; i < dataList.Length; ++i)
			{
				MasterHuntingStageData data = new MasterHuntingStageData(dataList[i]);
				master_[data.id_] = data;
			}
		}
		return master_;
	}
	public static Dictionary<int, MasterHuntingStageData> ReLoad(){
		if(master_ != null){
			master_.Clear();
		}
		master_ = null;
		return Load();
	}

	/// <summary>
	/// Returns a new list, which may be empty, holding every cached stage of the given type. The
	/// order follows the dictionary's enumeration, not sort_.
	/// </summary>
	public static List<MasterHuntingStageData> GetHuntingStage(StageType _type)
	{
		List<MasterHuntingStageData> retList = new List<MasterHuntingStageData>();
		Dictionary<int, MasterHuntingStageData> table = Load();
		if(table != null){
			foreach(KeyValuePair<int, MasterHuntingStageData> data in table){
				if(data.Value == null){
					continue;
				}
				if(data.Value.stageType_ == _type){
					retList.Add(data.Value);
				}
			}
		}
		return retList;
	}

	public static StageType IntToStageType(int _stageType)
	{
		// An undeclared number such as 0 or 12 returns Story.
		foreach (StageType _type in System.Enum.GetValues(typeof(StageType)))
		{
			if (_stageType == (int)_type)
			{
				return _type;
			}
		}
		return StageType.Story;
	}

	public static UnlockType IntToUnlockType(int _unlockType)
	{
		// An undeclared number returns None.
		foreach (UnlockType _type in System.Enum.GetValues(typeof(UnlockType)))
		{
			if (_unlockType == (int)_type)
			{
				return _type;
			}
		}
		return UnlockType.None;
	}
}
