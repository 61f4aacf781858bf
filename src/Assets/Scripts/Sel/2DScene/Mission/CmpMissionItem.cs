/*
 * Fills one mission row: name, description, clamped progress, a deadline for all but Normal
 * missions, and the reward icon and label through CmpRewardDialog.SetRewardIcon. Unit reward icons
 * come from assets the scene has already loaded. The claim button is enabled only for status 2 and
 * reports the mission and its list position through clickDelegate_.
 */
using UnityEngine;
using Mission;

/// <summary>
/// ミッション一件. 達成済み(status 2)なら受取ボタンで報酬を受け取る.
/// </summary>
public class CmpMissionItem : MonoBehaviour
{
	public static readonly string PrefabPath = "Prefabs/Mission/MissionItem";

	public delegate void OnItemClickDelegate(API.MissionStatusList _missionData, int _listPos);
	public delegate void ChangeItemtMovingDelegate(bool _isMoving);

	public OnItemClickDelegate clickDelegate_ = null;
	public ChangeItemtMovingDelegate movingDelegate_ = null;

	public UILabel label_name_;
	public UILabel label_description_;
	// 現在値/目標
	public UILabel label_progress_;
	// 期限(通常ミッション以外)
	public UILabel label_limit_;
	// 報酬名×数
	public UILabel label_reward_;
	// ユニットの報酬のアイコン
	public UI2DSprite sp_unit_;
	// 素材・装備・その他の報酬のアイコン
	public UISprite sp_item_;
	// 受取ボタン(達成済みのみ押せる)
	public UIButton buttonGet_;

	private API.MissionStatusList missionData_ = null;
	private int listPos_ = 0;

	/// <param name="_scene">ユニットのアイコンはシーンが読み込んだunitAssetList_から</param>
	/// <param name="_atlas">素材アイコンのアトラス</param>
	public void SetData(CmpMissionScene _scene, API.MissionStatusList _data, MissionType _type, UIAtlas _atlas)
	{
		missionData_ = _data;
		API.MissionInfo info = _data.missionInfo_;
		label_name_.text = info.name_;
		label_description_.text = info.description_;
		// Progress is capped at the target, so 12 of 10 shows "10/10".
		label_progress_.text = Mathf.Min(_data.currentNum_, info.ruleNum_) + "/" + info.ruleNum_;
		label_limit_.text = (_type == MissionType.Normal) ? string.Empty : _data.limitDate_.ToString("MM/dd HH:mm") + "まで";

		RewardData reward = new RewardData(info.rewardType_, info.rewardId_, info.rewardVolume_);
		MasterUnitData master;
		UnitAsset asset = null;
		// An unknown unit id, or an image the scene hasn't loaded, leaves asset null, and the unit
		// icon's sprite is set to null.
		if (reward.type_ == RewardData.TYPE.Unit && MasterUnitData.Load().TryGetValue(reward.id_, out master)) {
			_scene.unitAssetList_.TryGetValue(master.imgName_, out asset);
		}
		CmpRewardDialog.SetRewardIcon(reward, (asset != null) ? asset.GetIconSprite() : null, _atlas, sp_unit_, sp_item_, label_reward_);
		buttonGet_.isEnabled = (_data.status_ == 2);
	}

	public void SetListPos(int _listPos)
	{
		listPos_ = _listPos;
	}

	// 受取ボタン
	public void OnClickGetButton()
	{
		// The status is checked again here, so a press reaches the delegate only for a completed
		// mission.
		if (missionData_ != null && missionData_.status_ == 2 && clickDelegate_ != null) {
			clickDelegate_(missionData_, listPos_);
		}
	}
}
