/*
 * Shows the endless-dungeon record and stamina cost, and forwards the challenge and back buttons
 * to delegates the owner assigns. SetSubHuntingData must run before SetCostText, because
 * SetCostText reads the first area of the stored stage. SetEndlessData fills the three record
 * labels and sets isSetHistory_, so the owner can tell that the record has arrived.
 */
using System;
using UnityEngine;

/// <summary>
/// 無限ダンジョン: これまでの記録(挑戦回数・撃破数・最深階)と消費スタミナ. 挑戦でchallengeDelegate_.
/// </summary>
public class CmpEndlessDungeonWindow : MonoBehaviour
{
	public UI2DSprite returnGateSprite_;
	public UILabel topicLabel_;
	public UILabel playCountLabel_;
	public UILabel scoreLabel_;
	public UILabel maxFloorLabel_;
	public UILabel costLabel_;

	public Action challengeDelegate_ = null;
	public Action closeBackDelegate_ = null;

	/// <summary>ダンジョン名</summary>
	public string baseTopicText_ = string.Empty;
	/// <summary>記録を受け取ったか</summary>
	public bool isSetHistory_ = false;
	public HuntingStage.SubHuntStage stageData_ = null;

	public void SetVisible(bool _visible)
	{
		gameObject.SetActive(_visible);
	}

	public void SetSubHuntingData(HuntingStage.SubHuntStage _stage)
	{
		stageData_ = _stage;
	}

	public void SetEndlessData(int _playCount, int _score, int _maxFloor)
	{
		isSetHistory_ = true;
		playCountLabel_.text = string.Format("挑戦回数 {0}回", _playCount);
		scoreLabel_.text = string.Format("最多撃破数 {0}体", _score);
		maxFloorLabel_.text = string.Format("最深 地下{0}階", _maxFloor);
	}

	/// <summary>消費スタミナ(ダンジョンのエリアのもの)</summary>
	public void SetCostText()
	{
		// Cost comes from area_[0] only, so the stage needs at least one area; an area whose
		// stamina is 10 shows "スタミナ 10".
		costLabel_.text = "スタミナ " + CmpContentWindow.GetStamina(stageData_.area_[0]);
	}

	public void SetTopic(string _stage, string _area)
	{
		baseTopicText_ = CmpFriendWindow.TopicText(_stage, _area);
		topicLabel_.text = baseTopicText_;
	}

	/// <summary>挑戦する</summary>
	public void OnClickChallenge()
	{
		challengeDelegate_();
	}

	/// <summary>戻る</summary>
	public void OnClickBack()
	{
		closeBackDelegate_();
	}
}
