/*
 * Turns the server's answer to a hunt start into the HuntingNeedData that the hunting scene uses.
 * After waiting one frame, it finds the stage by id across every stage type and then the area
 * within that stage. It then copies party, friend, abilities and waves from the JSON before
 * calling _finish.
 */
using System;
using System.Collections;
using System.Linq;

/// <summary>
/// 狩り(バトル)のシーン. ステージ選択がIntent(CmpHuntingStageSelectScene.INTENT_TAG_NEED_DATA)でHuntingNeedDataを渡す.
/// </summary>
public partial class CmpHuntingScene : CmpBaseScene
{
	/// <summary>
	/// 狩り開始(StartHunting・EndlessDungeonStart)の答えを読み、_finish(読めたか, 先に流すストーリー(無ければnull), 狩りに渡すデータ)を呼ぶ.
	/// 無限ダンジョンのコード("code")はHuntingGameManagerに置く.
	/// </summary>
	public static IEnumerator StartConnectResult(API.Response _res, Action<bool, StoryData, HuntingNeedData> _finish)
	{
		yield return 0;

		JsonData json = _res.json_;
		HuntingNeedData needData = new HuntingNeedData();
		HuntStageData huntData = HuntStageData.GetInstance();
		// Stage types whose hunt data list is null count as empty, and the first stage with a
		// matching id wins.
		needData.stageData_ = Enum.GetValues(typeof(HuntingStage.STAGE_TYPE)).Cast<HuntingStage.STAGE_TYPE>()
			.SelectMany(type => huntData.GetHuntDataAll(type) ?? new System.Collections.Generic.List<HuntingStage.SubHuntStage>())
			.FirstOrDefault(stage => stage.id_ == json.GetInt("stage_id"));
		if (needData.stageData_ != null)
		{
			needData.areaData_ = needData.stageData_.area_.FirstOrDefault(area => area.id_ == json.GetInt("area_id"));
		}
		needData.partyIndex_ = json.GetInt("party_index");
		needData.abilityIndex_ = json.GetInt("ability_index");
		needData.deck_ = new API.DeckData(json.GetJson("deck"), _res.ReadUnits(false).Select(unit => AllInOneUnitData.Parse(unit)).ToArray());
		JsonData friend = json.GetJson("friend");
		needData.friend_ = friend == null ? null : new HuntingStage.SubMercenaryItem(friend);
		needData.abilityList_ = AllInOnePartyAbilityData.Parse(json.GetIntArray("ability"));
		needData.waveList_ = json.GetJsonArray("wave");
		if (json.IsKey("code"))
		{
			HuntingGameManager.instance.EndlessDungeonCode = json.GetString("code");
		}

		StoryData story = null;
		if (json.IsKey("story"))
		{
			story = new StoryData();
			story.storyName_ = json.GetString("story");
		}
		// Success means an area was found, which needs both the stage and the area to match.
		// _finish still receives the partly filled data when the flag is false.
		_finish(needData.areaData_ != null, story, needData);
	}
}
