/*
 * Shows a reward's icon and its "name×count" label. SetRewardItem fetches the material icon atlas
 * or the unit's image asset, as the reward type needs. It then fills the sprites through the
 * static SetRewardIcon, which CmpMissionItem also uses for its rows.
 */
using UnityEngine;

/// <summary>
/// 報酬獲得ダイアログ. シーンに置き、Dialog.DialogManager.CustomDialogで出す.
/// SetRewardItemで報酬のアイコンを読み込んでから表示する.
/// </summary>
public class CmpRewardDialog : CmpUIDialog
{
	// ユニットの報酬のアイコン
	public UI2DSprite sp_unit_;
	// 素材・装備・その他の報酬のアイコン
	public UISprite sp_item_;
	// 報酬名×数
	public UILabel label_reward_;

	/// <summary>
	/// 報酬のアイコンを読み込んで設定する. _callbackには設定できたか.
	/// </summary>
	public void SetRewardItem(RewardData _reward, System.Action<bool> _callback)
	{
		MasterUnitData master;
		if (_reward.type_ != RewardData.TYPE.Unit) {
			Singleton<MaterialIconManager>.instance.GetIconAtlas((_atlas) => {
				SetRewardIcon(_reward, null, _atlas, sp_unit_, sp_item_, label_reward_);
				_callback(true);
			});
		}else if (MasterUnitData.Load().TryGetValue(_reward.id_, out master)) {
			UnitAsset.Load(master.imgName_, (_asset) => {
				bool ret = (_asset != null && _asset.isSuccess());
				if (ret) {
					_asset.ReadIconSprite();
					SetRewardIcon(_reward, _asset.GetIconSprite(), null, sp_unit_, sp_item_, label_reward_);
				}
				_callback(ret);
			});
		}else{
			_callback(false);
		}
	}

	public void SetRewardText(string _text)
	{
		messageLabel_.text = _text;
	}

	/// <summary>
	/// 報酬のアイコン(ユニットは_unitIcon、素材・装備は_atlasのスプライト、その他はUIのアイコン)と「名前×数」.
	/// </summary>
	public static void SetRewardIcon(RewardData _reward, Sprite _unitIcon, UIAtlas _atlas, UI2DSprite _spUnit, UISprite _spItem, UILabel _label)
	{
		string spriteName = string.Empty;
		string rewardName = string.Empty;
		RewardData.GetIconName(_reward, ref spriteName, ref rewardName);
		bool unit = (_reward.type_ == RewardData.TYPE.Unit);
		_spUnit.gameObject.SetActive(unit);
		_spItem.gameObject.SetActive(!unit);
		_spUnit.sprite2D = _unitIcon;
		// Other types keep the sprite's current atlas, and their spriteName refers to it.
		if (_reward.type_ == RewardData.TYPE.Material || _reward.type_ == RewardData.TYPE.Fitment) {
			_spItem.atlas = _atlas;
		}
		_spItem.spriteName = spriteName;
		// A reward named Gold with volume 100 shows "Gold×100".
		_label.text = rewardName + "×" + _reward.volume_;
	}

	// 閉じ終わったら隠す
	public override void OnAnimationFinish(CmpUITweenControl _uiControl)
	{
		base.OnAnimationFinish(_uiControl);
		// Only the close animation hides the dialog; the open animation finishing leaves it
		// active.
		if (state_ == State.Close) {
			gameObject.SetActive(false);
		}
	}
}
