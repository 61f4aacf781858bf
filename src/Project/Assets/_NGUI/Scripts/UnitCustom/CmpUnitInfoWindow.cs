/*
 * Fills and opens a unit detail window. The caller picks a Mode, may set delegate_ and
 * friendRemoveDelegate_, then calls SetData, which assigns sprites and labels and opens the
 * window. Mode.FRIEND shows the owner's name, and shows the remove button only when
 * friendRemoveDelegate_ is set. OnTap_Close sets a finish action that clears isActive_ and runs
 * delegate_, then calls Close; the remove button closes first and then runs the remove delegate.
 */
using UnityEngine;

/// <summary>
/// ユニットの詳細ウィンドウ. 名前・レベル・種族・画像(正面・枠・タイプ)・進化段階を出す.
/// FRIENDモードではプレイヤー名と、friendRemoveDelegate_がある時はフレンド解除ボタンも出す.
/// </summary>
public class CmpUnitInfoWindow : CmpUIWindow
{
	public enum Mode
	{
		GATSHA_RESULT,		// ガチャの結果
		FRIEND,				// フレンド・傭兵
	}

	public static readonly string prefabPath = "Prefabs/UnitCustom/UnitInfoWindow";

	public UILabel nameLabel_;
	public UILabel levelLabel_;
	public UILabel speciesLabel_;
	public UILabel userNameLabel_;
	public UI2DSprite frontSprite_;
	public UI2DSprite komaSprite_;
	public UI2DSprite iconSprite_;
	public CmpUnitIconEvolution evolution_;
	public GameObject friendRemoveButton_;

	public OnFinishDelegate delegate_ = null;				// 閉じ終わり
	public OnFinishDelegate friendRemoveDelegate_ = null;	// フレンド解除ボタン
	public bool isActive_ = false;

	private Mode mode_ = Mode.GATSHA_RESULT;

	public void SetMode(Mode _mode)
	{
		mode_ = _mode;
	}

	public void SetActive(bool _active)
	{
		isActive_ = _active;
		gameObject.SetActive(_active);
	}

	/// <summary>
	/// パネルの重なり順
	/// </summary>
	/// <param name="_stack">子のパネルを一つずつ上に重ねる</param>
	public void SetPanelsDepth(int _depth, bool _stack)
	{
		// Passing true also returns inactive panels, so hidden child panels get depths too.
		UIPanel[] panels = GetComponentsInChildren<UIPanel>(true);
		for (int i = 0; i < panels.Length; i++)
		{
			// With _stack and depth 10 over three panels the depths are 10, 11, 12; without it all
			// three get 10.
			panels[i].depth = _depth + (_stack ? i : 0);
		}
	}

	public void SetInfoDepth(int _depth)
	{
		SetPanelsDepth(_depth, true);
	}

	public void SetData(AllInOneUnitData _unit, Sprite _front, Sprite _koma, Sprite _icon)
	{
		SetData(_unit, _front, _koma, _icon, null);
	}

	/// <summary>
	/// 表示して開く. _unitがnullなら表示を消す.
	/// </summary>
	public void SetData(AllInOneUnitData _unit, Sprite _front, Sprite _koma, Sprite _icon, API.FriendData _friend)
	{
		frontSprite_.sprite2D = _front;
		komaSprite_.sprite2D = _koma;
		iconSprite_.sprite2D = _icon;
		// The friend widgets are set before the null check, so they update even when the unit is
		// cleared.
		userNameLabel_.gameObject.SetActive(mode_ == Mode.FRIEND);
		userNameLabel_.text = (_friend != null) ? _friend.userName_ : string.Empty;
		friendRemoveButton_.SetActive(mode_ == Mode.FRIEND && friendRemoveDelegate_ != null);
		// A null unit blanks the labels and returns without calling Open.
		if (_unit == null)
		{
			nameLabel_.text = levelLabel_.text = speciesLabel_.text = string.Empty;
			evolution_.SetEvolution(null);
			return;
		}
		nameLabel_.text = _unit.master_.name_;
		levelLabel_.text = "Lv " + _unit.lv_ + "/" + _unit.lvCap_;
		speciesLabel_.text = MasterUnitData.GetLabel(_unit.master_.species_) + "・" + _unit.master_.subSpecies_.name_;
		evolution_.SetEvolution(_unit.master_);
		Open();
	}

	public void OnTap_Close()
	{
		closeFinishDelegate_ = delegate()
		{
			isActive_ = false;
			if (delegate_ != null)
			{
				delegate_();
			}
		};
		Close();
	}

	public void OnTap_FriendRemove()
	{
		// Taken into a local before closing, so the remove call uses the delegate held at tap time
		// even if the field changes during the close.
		OnFinishDelegate remove = friendRemoveDelegate_;
		OnTap_Close();
		if (remove != null)
		{
			remove();
		}
	}
}
