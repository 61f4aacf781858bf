/*
 * Shows one present in the present box. SetData keeps the present and its sprites and fills the
 * name, count, deadline and icon. ChangeData shows the over-cap mark on the Get sub-tab only.
 * TapCheckBox flips the check and reports the present's id and new state through the delegate. The
 * unit getters look up the unit's master data and the scene's option asset.
 */
using System;
using UnityEngine;

/// <summary>
/// プレゼント一件. チェックボックスで選ぶ.
/// </summary>
public class CmpPresentItem : MonoBehaviour
{
	/// <summary>
	/// Called with the present's id_ and whether it is now checked.
	/// </summary>
	public delegate void CheckStateChange(int _id, bool _check);
	public CheckStateChange checkStateChangeDelegate_;

	// チェックマーク
	public GameObject check_;
	// 受け取ると所持上限を超える印
	public UILabel label_overCap_;
	public UILabel label_name_;
	public UILabel label_num_;
	public UILabel label_limit_;
	// ユニットの顔
	public UI2DSprite sp_unit_;
	// 素材・装備・その他のアイコン
	public UISprite sp_item_;

	private API.PresentData presentData_;
	private Sprite icoSprite_;
	private Sprite frontSprite_;

	public void SetData(API.PresentData _present, Sprite _icon, Sprite _front, UIAtlas _atlas)
	{
		presentData_ = _present;
		icoSprite_ = _icon;
		frontSprite_ = _front;

		string spriteName = string.Empty;
		string rewardName = string.Empty;
		RewardData.GetIconName(_present.reward_, ref spriteName, ref rewardName);
		label_name_.text = rewardName;
		label_num_.text = "×" + _present.reward_.volume_;
		// timeLimit reads presentData_, so this line must stay after the assignment above.
		// DateTime.MaxValue means no limit and leaves the label empty.
		label_limit_.text = timeLimit == DateTime.MaxValue ? string.Empty : timeLimit.ToString("yyyy/MM/dd HH:mm") + "まで";

		bool unit = _present.reward_.type_ == RewardData.TYPE.Unit;
		// Exactly one of the unit face and the item icon is shown, chosen by the reward type.
		sp_unit_.gameObject.SetActive(unit);
		sp_item_.gameObject.SetActive(!unit);
		sp_unit_.sprite2D = _icon;
		// The atlas is replaced only for Material and Fitment. Other item types keep the atlas the
		// sprite already had.
		if (_present.reward_.type_ == RewardData.TYPE.Material || _present.reward_.type_ == RewardData.TYPE.Fitment)
		{
			sp_item_.atlas = _atlas;
		}
		sp_item_.spriteName = spriteName;
		// The mark starts hidden here. ChangeData decides it afterwards.
		label_overCap_.gameObject.SetActive(false);
	}

	/// <summary>受け取るタブでは所持上限を超えるものに印を出す.</summary>
	public void ChangeData(PresentBoxData.SubTab _subTab, bool _overCap)
	{
		label_overCap_.gameObject.SetActive(_subTab == PresentBoxData.SubTab.Get && _overCap);
		label_overCap_.text = "所持上限を超えます";
	}

	public void TapCheckBox(bool _se)
	{
		if (_se)
		{
			Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.BUTTON), 1f);
		}
		// The check object's active state is the only record of selection. For example, toggling
		// an unchecked row sends (id, true).
		check_.SetActive(!check_.activeSelf);
		if (checkStateChangeDelegate_ != null)
		{
			// This uses the present set by SetData, so SetData must have run first.
			checkStateChangeDelegate_(presentData_.id_, check_.activeSelf);
		}
	}

	/// <summary>ユニットでなければnull.</summary>
	public MasterUnitData masterUnitData()
	{
		MasterUnitData master = null;
		if (presentData_.reward_.type_ == RewardData.TYPE.Unit)
		{
			// TryGetValue leaves master null when the unit id is not in the table.
			MasterUnitData.Load().TryGetValue(presentData_.reward_.id_, out master);
		}
		return master;
	}

	public API.PresentData presentData
	{
		get { return presentData_; }
	}

	public Sprite icoSprite
	{
		get { return icoSprite_; }
	}

	public Sprite frontSprite
	{
		get { return frontSprite_; }
	}

	// ユニットタイプのアイコンとレア度の枠(コマ)
	public Sprite typeSprite
	{
		// Valid only for unit presents, since masterUnitData() returns null for other types. The
		// same holds for pieceSprite.
		get { return OptionAsset().GetIcon(masterUnitData().unitType_); }
	}

	public Sprite pieceSprite
	{
		get { return OptionAsset().GetUnitKoma(masterUnitData().rarity_); }
	}

	public DateTime timeLimit
	{
		get { return presentData_.dateTime_limit_; }
	}

	private UnitOptionAsset OptionAsset()
	{
		// Looks up the scene object by path on every call, so that object must exist in the loaded
		// scene.
		return GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>().unitOptionAsset_;
	}
}
