/*
 * Turns the server's hunt stage list into per-tab lists, using a lazily created single instance.
 * Parse clears the previous result and drops stages the master lacks, closed stages, stages
 * outside their date window and tutorial stages. It files the rest under the tab derived from the
 * master stage type, in response order. GetHuntDataAll returns one tab's list.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 遊べる狩りステージをタブごとに持つ(GetHuntingStageの答えから).
/// </summary>
public class HuntStageData
{
	static HuntStageData instance_ = null;

	Dictionary<HuntingStage.STAGE_TYPE, List<HuntingStage.SubHuntStage>> stages_ = new Dictionary<HuntingStage.STAGE_TYPE, List<HuntingStage.SubHuntStage>>();

	public static HuntStageData GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new HuntStageData();
		}
		return instance_;
	}

	/// <summary>
	/// {"hunt_stage":[{"id":ステージID, "area":[{"id":エリアID, "status":STATUS}]}]} をマスターと合わせる.
	/// マスターに無いもの、配信していないもの(open)、期間(start_date〜end_date)の外のものは外す.
	/// </summary>
	/// <param name="_nowTime">サーバーの時刻(Unix時間). 0なら端末の時刻</param>
	public void Parse(JsonData _json, long _nowTime = 0)
	{
		// Zero falls back to the device clock converted through CommonUtility.DateToTime; passing
		// the server time avoids depending on the device clock.
		long now = _nowTime != 0 ? _nowTime : CommonUtility.DateToTime(DateTime.Now);
		Dictionary<int, MasterHuntingStageData> master = MasterHuntingStageData.Load();
		stages_.Clear();
		foreach (JsonData stageJson in _json.GetJsonArray("hunt_stage"))
		{
			MasterHuntingStageData data;
			// A start or end date of 0 means no limit on that side. Example: with start 100 and
			// end 200, now 200 is kept, while now 201 and now 99 are dropped.
			if (!master.TryGetValue(stageJson.GetInt("id"), out data) || !data.open_
				|| (data.startDate_ != 0 && now < data.startDate_) || (data.endDate_ != 0 && data.endDate_ < now)
				|| data.stageType_ == MasterHuntingStageData.StageType.Tutorial)
			{
				continue;
			}
			HuntingStage.STAGE_TYPE type = GetStageType(data.stageType_);
			// Tab lists are created on first use, so a tab with no surviving stages has no key and
			// returns null rather than an empty list.
			if (!stages_.ContainsKey(type))
			{
				stages_[type] = new List<HuntingStage.SubHuntStage>();
			}
			stages_[type].Add(new HuntingStage.SubHuntStage(stageJson, data));
		}
	}

	/// <summary>そのタブのステージ. 一つも無ければnull.</summary>
	public List<HuntingStage.SubHuntStage> GetHuntDataAll(HuntingStage.STAGE_TYPE _type)
	{
		List<HuntingStage.SubHuntStage> list;
		return stages_.TryGetValue(_type, out list) ? list : null;
	}

	// マスターのステージタイプのタブ(曜日のステージは曜日タブ)
	static HuntingStage.STAGE_TYPE GetStageType(MasterHuntingStageData.StageType _type)
	{
		switch (_type)
		{
		case MasterHuntingStageData.StageType.Story: return HuntingStage.STAGE_TYPE.Story;
		case MasterHuntingStageData.StageType.Limited: return HuntingStage.STAGE_TYPE.Limited;
		case MasterHuntingStageData.StageType.EndlessDungeon: return HuntingStage.STAGE_TYPE.Dungeon;
		}
		// Any master type other than Story, Limited and EndlessDungeon lands in the Weekly tab.
		return HuntingStage.STAGE_TYPE.Weekly;
	}
}
