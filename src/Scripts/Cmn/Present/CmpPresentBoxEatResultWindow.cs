/*
 * Shows the reward after eating in one of two layouts, chosen by which SetData overload is called:
 * a unit card animating the experience gained, or a list of power changes plus the abilities
 * gained. Each SetData sets the state to End and installs an open callback that starts the
 * animation. Update then steps a small state machine each frame, and a tap or click skips the
 * experience animation. Power items report back through EndPowerProduction, and the touch blocker
 * lifts when all have finished. TapYesButton closes, switches from the card to the ability panel,
 * or shows the ability learning result before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// 食べる : 報酬ウィンドウ
/// </summary>
public class CmpPresentBoxEatResultWindow : CmpUIWindow
{
	
	//// ===========================================
	//// ##### MonoBehaviour variables #####
	//// ===========================================

	public GameObject prePowerItem_;

	/// <summary>
	/// Touch blocker, on while the power items animate and again after the ability result finishes.
	/// </summary>
	public GameObject objNotTouch_;

	public CmpAbilityLearningResultWindow cmpResultWindow_;

	public GameObject objErrorText_;
	public UILabel label_NonePowerText_;

	public GameObject objGetAbility_;
	public GameObject objUnitCard_;

	private CmpExpCard cmpExpCard_;
	private ExpCard unitCard_;

	//// ===========================================
	//// ##### private variables #####
	//// ===========================================

	private WindowState windowState_;

	/// <summary>
	/// Power items whose value changed; EndPowerProduction compares its count against this length.
	/// </summary>
	private CmpMaterialPowerItem[] itemList_;

	private MasterPartyAbilityData[] getAbilities_;

	/// <summary>
	/// Counts finished power animations; it is reset in the power SetData.
	/// </summary>
	private int endProductionCount_;

	//// ===========================================
	//// ##### public variables #####
	//// ===========================================
	
	public SpriteAsset abilityIconAsset_;
	
	// ===========================================
	// ##### Enum #####
	// ===========================================

	private enum WindowState {
		/// <summary>演出</summary>
		BonusSetup,
		Bonus,
		ExpSetup,
		Exp,
		ExpSkipSetup,
		ExpSkip,
		EndSetup,
		End,
		PowerStart,
		Power,
		PowerEnd,
		AbilityResult
	}

	/// <summary>
	/// Set once the experience animation has been skipped, so later taps do nothing.
	/// </summary>
	private bool skip_;

	//// ===========================================
	//// ##### MonoBehaviour functions #####
	//// ===========================================

	//==============================
	// <summary>
	// スタート
	// </summary>
	//==============================
	void Start () {
	}

	void Update () {
		// The experience steps run only when a unit card exists; each Setup state calls into the
		// card once and moves on, and the state after it waits on the card's own state.
		if (cmpExpCard_ != null) {
			switch (windowState_) {
			case WindowState.BonusSetup:
				cmpExpCard_.StartBonusUpdate();
				windowState_ = WindowState.Bonus;
				break;
			case WindowState.Bonus:
				if (cmpExpCard_.state_ == CmpExpCard.State.BonusEnd) {
					windowState_ = WindowState.ExpSetup;
				}
				break;
			case WindowState.ExpSetup:
				cmpExpCard_.StartExpUpdate();
				windowState_ = WindowState.Exp;
				break;
			case WindowState.Exp:
				if (cmpExpCard_.state_ == CmpExpCard.State.End) {
					windowState_ = WindowState.EndSetup;
				}
				break;
			case WindowState.ExpSkipSetup:
				cmpExpCard_.SetExpSkip();
				windowState_ = WindowState.ExpSkip;
				skip_ = true;
				break;
			case WindowState.ExpSkip:
				if (cmpExpCard_.state_ == CmpExpCard.State.End) {
					windowState_ = WindowState.EndSetup;
				}
				break;
			case WindowState.EndSetup:
				windowState_ = WindowState.End;
				break;
			}
		}

		switch (windowState_) {
		case WindowState.End:
			break;
		// Runs once: blocks touches, starts each item's animation and registers EndPowerProduction
		// as its finish callback.
		case WindowState.PowerStart:
			objNotTouch_.SetActive(true);
			foreach (CmpMaterialPowerItem item in itemList_) {
				item.StartProduction();
				item.productionEndDelegate_ = EndPowerProduction;
			}
			windowState_ = WindowState.Power;
			break;
		case WindowState.Power:
			break;
		case WindowState.PowerEnd:
			objNotTouch_.SetActive(false);
			windowState_ = WindowState.AbilityResult;
			break;
		case WindowState.AbilityResult:
			break;
		}
		// タッチ確認
		if (Input.touchCount > 0) {
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Began) {
				Skip();
			}
		}else if (Input.GetMouseButtonDown(0)) {
			Skip();
		}
	}


	//// ===========================================
	//// ##### public functions #####
	//// ===========================================

	/// <summary>
	/// ユニット画像
	/// </summary>
	/// <param name="_bifer">0:Before.</param>
	/// <param name="_after">1:After.</param>
	/// <param name="_sprite">2:Sprite.</param>
	public void SetData(AllInOneUnitData _bifer, AllInOneUnitData _after, MasterPartyAbilityData[] _getAbilities, Sprite _sprite, SpriteAsset _abilityIconAsset) {
		windowState_ = WindowState.End;

		windowUISprite_.SetDimensions(800, 580);
		objErrorText_.transform.localPosition = new Vector3(0, 133);

		objGetAbility_.SetActive(false);
		objUnitCard_.SetActive(true);
		// Experience gained is the after value minus the before value, e.g. 1500 − 1200 = 300; the
		// card starts at the before level and experience.
		unitCard_ = new ExpCard(_bifer, _after.exp_ - _bifer.exp_);
		unitCard_.level = _bifer.lv_;
		unitCard_.expTable_ = _bifer.GetExpTable();
		unitCard_.currentExp_ = _bifer.exp_;
		unitCard_.isSurvival_ = true;
		unitCard_.iconSprite_ = _sprite;
		cmpExpCard_ = objUnitCard_.GetComponentInChildren<CmpExpCard>();
		cmpExpCard_.SetAcquisition(unitCard_, false);

		abilityIconAsset_ = _abilityIconAsset;
		getAbilities_ = _getAbilities;

		openFinishDelegate_ = () => {
			// The animation starts only after the window has finished opening.
			windowState_ = WindowState.BonusSetup;
		};
	}

	/// <summary>
	/// パワーアイテム画像 + アビリティ獲得
	/// </summary>
	public void SetData(MasterPartyAbilityData _getAbililty, SpriteAsset _abilityIconAsset,
		Dictionary<int, int> _beforPower, Dictionary<int, int> _afterPower) {

		SetData(new MasterPartyAbilityData[]{_getAbililty}, _abilityIconAsset, _beforPower, _afterPower);
	}

	public void SetData(MasterPartyAbilityData[] _getAbilities, SpriteAsset _abilityIconAsset,
		Dictionary<int, int> _beforPower, Dictionary<int, int> _afterPower) {
		windowState_ = WindowState.End;

		windowUISprite_.SetDimensions(1230, 670);
		objErrorText_.transform.localPosition = new Vector3(0, 280);

		objGetAbility_.SetActive(true);
		objUnitCard_.SetActive(false);

		endProductionCount_ = 0;

		// アビリティIcon
		abilityIconAsset_ = _abilityIconAsset;

		// アビリティ
		getAbilities_ = _getAbilities;

		UIGrid grid = objGetAbility_.transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>();

		// パワーアイテム
		ArrayList itemArray = new ArrayList();
		// A key missing from the before values counts as 0 and is written into that dictionary,
		// and an unchanged key gets no item. After an item is made, the before entry is set to the
		// after value, so the caller's dictionary ends up holding the new totals. Example: before
		// {3:10}, after {3:25, 5:4} gives items +15 and +4 and leaves before as {3:25, 5:4}.
		foreach (int key in _afterPower.Keys) {
			if (!_beforPower.ContainsKey(key)) {
				_beforPower[key] = 0;
			}
			if (_beforPower[key] == _afterPower[key]) {
				continue;
			}
			
			// アイテムのプレビュー生成
			GameObject go = NGUITools.AddChild(grid.gameObject, prePowerItem_);
			CmpMaterialPowerItem item = go.GetComponent<CmpMaterialPowerItem>();
			item.SetData(key, _beforPower[key]);
			item.Renewal(_afterPower[key] - _beforPower[key]);
			item.SetButtonActive(false);
			itemArray.Add(item);
			_beforPower[key] = _afterPower[key];
		}
		itemList_ = CommonUtility.ListToArray<CmpMaterialPowerItem>(itemArray);
		if (itemList_.Length == 0) {
			label_NonePowerText_.gameObject.SetActive(true);
		} else {
			label_NonePowerText_.gameObject.SetActive(false);
		}

		objGetAbility_.transform.FindChild("Scroll View").GetComponent<UIScrollView>().ResetPosition();
		grid.Reposition();

		openFinishDelegate_ = () => {
			windowUISprite_.transform.localScale = new Vector3(1, 1, 1);

			grid.Reposition();
			objGetAbility_.transform.FindChild("Scroll View").GetComponent<UIScrollView>().ResetPosition();

			// With no power changes, the animation goes straight to PowerEnd.
			if (itemList_.Length == 0) {
				windowState_ = WindowState.PowerEnd;
			}else {
				// 変化演出 開始
				windowState_ = WindowState.PowerStart;
			}
		};
	}

	// ===========================================
	//// ##### private functions #####
	//// ===========================================

	/// <summary>
	/// パワー変動演出の終了通知
	/// </summary>
	public void EndPowerProduction() {
		endProductionCount_ ++;
		// Because this tests equality, the state moves to PowerEnd once, when the last item
		// reports.
		if (endProductionCount_ == itemList_.Length) {
			windowState_ = WindowState.PowerEnd;
		}
	}

	// スキップ
	private void Skip() {
		if (!skip_) {
			// Only states up to EndSetup in enum order, which are the experience steps, accept a
			// skip; the power states are left alone.
			if (windowState_ <= WindowState.EndSetup) {
				windowState_ = WindowState.ExpSkipSetup;
			}
		}
	}

	//==============================
	// <summary>
	// Yesボタン 
	// </summary>
	//==============================
	public void TapYesButton() {
		// The unit card is active only in the experience layout.
		if (objUnitCard_.activeSelf) {
			if (getAbilities_ == null || getAbilities_.Length == 0) {
				closeFinishDelegate_ = () => 
				{
					CmpPresentBoxSceneMain CmpMain = GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>();
					if(CmpMain != null)
					{
						CmpMain.SetTouchMainScrollIcon(true);
					}
					Destroy(gameObject);
				};
				
				Close();
			}else {
				// アビリティ抽選
				closeFinishDelegate_ = () => {
					objUnitCard_.SetActive(false);
					objGetAbility_.SetActive(true);
					Open();
				};
				Close();
			}
		}else {
			if (getAbilities_ != null && getAbilities_.Length != 0) {
				int[] ids = new int[getAbilities_.Length];
				for (int i = 0; i < getAbilities_.Length; i++) {
					ids[i] = getAbilities_[i].id_;
				}
				// The learning result window runs first; its finish callback blocks touches, then
				// closes and destroys this window.
				cmpResultWindow_.SetData(AllInOnePartyAbilityData.Parse(ids), false);
				cmpResultWindow_.finishedDelegate_ = () => {
					objNotTouch_.SetActive(true);
					closeFinishDelegate_ = () => {
						Destroy(gameObject);
					};

					Close();
				};
			}else {
				closeFinishDelegate_ = () => {
					Destroy(gameObject);
				};

				Close();
			}
		}
	}
}
