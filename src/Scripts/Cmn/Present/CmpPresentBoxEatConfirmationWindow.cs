/*
 * Shows a confirmation dialog before a batch of gift-box units is either eaten (power mode) or
 * dismantled, and then runs the chosen action. SetData builds the unit icons and totals the gold
 * cost from master prices and a game-parameter rate. It lists either the power types or the
 * materials the units can yield, turns on warnings for rare units or too little gold, and keeps
 * the items. TapYesButton reads which grid SetData left active to pick the action and hands the
 * present IDs to the scene's coroutine. The coroutine's callback opens a result window and closes
 * or destroys this one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 食べる・解体 : 確認ウィンドウ
/// </summary>
public class CmpPresentBoxEatConfirmationWindow : CmpUIDialog
{

	// ===========================================
	// ##### MonoBehaviour variables #####
	// ===========================================

	public GameObject objErrorText1_;

	public UILabel label_ErrorText1_;

	public GameObject objErrorText2_;

	public UILabel label_ErrorText2_;

	public GameObject objErrorText3_;

	public UILabel label_ErrorText3_;

	public GameObject objYesButton_;

	public UIScrollView unitScrollView_;

	public UIScrollView itemScrollView_;

	/// <summary>
	/// アイコンのプレハブ
	/// </summary>
	public GameObject prePresentIcon_;

	public GameObject prePresentPower_;

	public CmpPresentBoxSceneMain cmpSceneMain_;

	// ===========================================
	// ##### private variables #####
	// ===========================================

	private int cost_;

	/// <summary>
	/// Items passed to the last SetData call; TapYesButton turns them into present IDs, and the
	/// result callbacks match failed IDs back to them for time-limit checks.
	/// </summary>
	private CmpPresentItem[] cmpItem_;

	/// <summary>
	/// One entry per distinct material the selected units can dismantle into, with how many
	/// dismantle entries named it.
	/// </summary>
	private List<EatGetItem> eatItem_;

	/// <summary>
	/// Blocks a second Yes tap from sending the request again; it is reset on each SetData.
	/// </summary>
	private bool isTapButton_ = false;

	// ===========================================
	// ##### private class variables #####
	// ===========================================

	private class EatGetItem {

		public EatGetItem(MasterMaterialData _material, int _num) {
			material_ = _material;
			eatNum_ = _num;
		}

		public MasterMaterialData material_
		{
			get;
			set;
		}

		public int eatNum_
		{
			get;
			set;
		}
	}

	// ===========================================
	// ##### private static variables #####
	// ===========================================

	// エラーテキスト
	private readonly string Rarity_Error_String = "※「{0}」のユニットが含まれています";

	// パワー表示
	private readonly string MyPower_String = "({0}/{1})";

	// ===========================================
	// ##### MonoBehaviour functions #####
	// ===========================================

	//==============================
	// <summary>
	// スタート
	// </summary>
	//==============================
	void Start() {
	}

	// ===========================================
	// ##### public functions #####
	// ===========================================

	public void SetData(CmpPresentItem _item, bool _power, UnitOptionAsset _unitOptionAsset, UIAtlas _atlas) {
		CmpPresentItem[] item = { _item };
		SetData(item, _power, _unitOptionAsset, _atlas);
	}

	public void SetData(CmpPresentItem[] _items, bool _power, UnitOptionAsset _unitOptionAsset, UIAtlas _atlas) {
		isTapButton_ = false;
		// Looks up the scene controller by hierarchy path; the power counts and the money checks
		// below read from it.
		cmpSceneMain_ = GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>();

		// Tracks the highest rarity among the items by enum order, starting from N so an all-N
		// selection raises no rarity warning.
		UnitParam.UNIT_RARITY rarest = UnitParam.UNIT_RARITY.N;

		// プレビュー生成
		for (int i = 0; i < _items.Length; i++) {

			// アイコン生成
			MasterUnitData md = _items[i].masterUnitData();
			GameObject go = NGUITools.AddChild(unitScrollView_.transform.FindChild("Grid").gameObject, prePresentIcon_);
			CmpPresentItemIcon icon = go.GetComponent<CmpPresentItemIcon>();
			icon.SetUnitData(md, _items[i].typeSprite, _items[i].frontSprite, _items[i].pieceSprite);
			go.GetComponent<CmpPresentItemIcon>().SetData(_items[i].icoSprite, md.name_, 113, _items[i].presentData.color_);

			if (md.rarity_ > rarest) {
				rarest = md.rarity_;
			}
		}

		unitScrollView_.ResetPosition();

		UIGrid grid = null;

		// Only the grid for the chosen mode stays active; TapYesButton later checks MaterialGrid's
		// active state to choose between dismantling and eating, so this choice also fixes the
		// action.
		if (_power) {
			grid = itemScrollView_.transform.FindChild("PowerGrid").GetComponent<UIGrid>();

			itemScrollView_.transform.FindChild("MaterialGrid").gameObject.SetActive(false);
		} else {
			grid = itemScrollView_.transform.FindChild("MaterialGrid").GetComponent<UIGrid>();

			itemScrollView_.transform.FindChild("PowerGrid").gameObject.SetActive(false);

			// In dismantle mode the prompt and list title are rewritten for dismantling; power
			// mode keeps the texts already in the prefab.
			windowUISprite_.transform.FindChild("Text").GetComponent<UILabel>().text = "これらのユニットを解体しますか?";
			windowUISprite_.transform.FindChild("ItemScrollView/GetItemWindow/TitleBG/Text").GetComponent<UILabel>().text = "獲得の可能性がある素材";

		}

		cost_ = 0;
		eatItem_ = new List<EatGetItem>();

		// The rate multiplies each unit's master price; eating and dismantling read separate game
		// parameters.
		float resultCost = 1;
		if (_power) {
			resultCost = MasterGameParameter.GetParameter(GameParameter.CA_eating_cost);
		} else {
			resultCost = MasterGameParameter.GetParameter(GameParameter.CA_unit_dismantling_cost);
		}
		for (int i = 0; i < _items.Length; i++) {
			MasterUnitData m = _items[i].masterUnitData();
			// Each unit's share is truncated to int before it is added, e.g. price 150 at rate 0.5
			// adds 75, and price 3 at 0.5 adds 1 rather than 1.5.
			cost_ += (int)(m.price_ * resultCost);

			// Units with no dismantle data add cost but no materials.
			if (m.dismantleData_ != null) {
				for (int j = 0; j < m.dismantleData_.Length; j++) {
					bool addFlag = false;
					for (int k = 0; k < eatItem_.Count; k++) {
						// Materials are compared with ==; a match bumps the count instead of
						// adding an entry, so two units that both list the same material give one
						// entry with eatNum_ 2.
						if (m.dismantleData_[j].material_ == eatItem_[k].material_) {
							addFlag = true;
							eatItem_[k].eatNum_ ++;
						}
					}

					if (!addFlag) {
						eatItem_.Add(new EatGetItem(m.dismantleData_[j].material_, 1));
					}
				}
			}
		}

		if (_power) {
			MasterMaterialData.LoadTable();
			// Marks each power type that already has a label, so a power type carried by several
			// materials is listed once.
			Dictionary<int, bool> powerTypeFlag = new Dictionary<int, bool>();
			foreach(int key in MasterMaterialData.TABLE_POWER.Keys) {
				powerTypeFlag[key] = false;
			}

			for (int i = 0; i < eatItem_.Count; i++) {
				foreach (int key in MasterMaterialData.TABLE_POWER.Keys) {
					// Materials without this power key are skipped, and only a positive value
					// produces a label.
					if (!eatItem_[i].material_.power_.ContainsKey(key)) {
						continue;
					}
					if (eatItem_[i].material_.power_[key] > 0 && !powerTypeFlag[key]) {
						GameObject go = NGUITools.AddChild(grid.gameObject, prePresentPower_);
						UILabel powerLabel = go.GetComponent<UILabel>();
						powerLabel.text = MasterMaterialData.TABLE_POWER[key];

						// 所持Power
						if (cmpSceneMain_ != null) {
							UILabel powerNum = go.transform.FindChild("PowerNum").GetComponent<UILabel>();
							int maxPower = CmpMaterialPowerInfoWindow.GetMaxMaterialPower(key);
							int myPower = 0;
							if (cmpSceneMain_.myPower.ContainsKey(key)) {
								myPower = cmpSceneMain_.myPower[key];
							}
							// Shows held/maximum, with a dash in place of the maximum once the
							// holding reaches it, e.g. 40 of 100 gives (40/100) and 100 of 100
							// gives (100/-).
							powerNum.text = string.Format(MyPower_String, myPower,
								myPower >= maxPower ? "-" : maxPower + string.Empty);
						}
						go.transform.localPosition = new Vector3(0, -eatItem_.Count, 0);
						powerTypeFlag[key] = true;
					}
				}
			}
		} else {
			for (int i = 0; i < eatItem_.Count; i++) {
				GameObject go = NGUITools.AddChild(grid.gameObject, prePresentIcon_);
				CmpPresentItemIcon icon = go.GetComponent<CmpPresentItemIcon>();
				// Dismantle mode shows one icon per distinct material, drawn from the given atlas,
				// with 0 as the last value.
				icon.SetItemData(_atlas, eatItem_[i].material_.iconPartsName_);
				icon.SetData(null, eatItem_[i].material_.name_, 113, 0);
			}
		}

		grid.Reposition();
		itemScrollView_.ResetPosition();

		windowUISprite_.transform.FindChild("Cost/Value").GetComponent<UILabel>().text = cost_.ToString();

		// エラー
		if (rarest >= UnitParam.UNIT_RARITY.R) {
			objErrorText1_.SetActive(true);
			if (label_ErrorText1_) {
				string rarestText = string.Empty;
				switch (rarest) {
				case UnitParam.UNIT_RARITY.R:
					rarestText = "R";
					break;
				case UnitParam.UNIT_RARITY.R_PLUS:
					rarestText = "R+";
					break;
				case UnitParam.UNIT_RARITY.SR:
					rarestText = "SR";
					break;
				case UnitParam.UNIT_RARITY.SSR:
					rarestText = "SSR";
					break;
				case UnitParam.UNIT_RARITY.LE:
					rarestText = "LE";
					break;
				}
				label_ErrorText1_.text = string.Format(Rarity_Error_String, rarestText);
			}
		}
		// This only shows a warning; TapYesButton repeats the same money check and opens the
		// scene's gold-lack window instead of sending the request.
		if(cost_ > cmpSceneMain_.userData.money_) {
			objErrorText3_.SetActive(true);
			label_ErrorText3_.text = "※" + (_power ? "食べる" : "解体する") + "のに必要なゴルドが不足しています";
		}

		// Once the window has finished opening, the scale is set to 1 and the grid and both scroll
		// views are laid out again.
		openFinishDelegate_ = () => {
			windowUISprite_.transform.localScale = new Vector3(1, 1, 1);

			grid.Reposition();
			unitScrollView_.ResetPosition();
			itemScrollView_.ResetPosition();
		};

		cmpItem_ = _items;

	}

	// ===========================================
	// ##### ButtonUI functions #####
	// ===========================================

	public void TapCloseButton() {
		// Destruction waits for the close callback, so the object is removed only after Close
		// finishes.
		closeFinishDelegate_ = () => {
			Destroy(gameObject);
		};

		Close();
	}

	public void TapYesButton() {
		if (!isTapButton_) {
			isTapButton_ = true;
			// Gold is checked against the cost computed in SetData; on a shortage the dialog
			// closes without sending any IDs.
			if (cost_ > cmpSceneMain_.userData.money_) {
				cmpSceneMain_.OpenGoldLackWindow(cost_);
				TapCloseButton();
			} else {
				int[] ids = new int[cmpItem_.Length];
				for (int i = 0; i < ids.Length; i++) {
					ids[i] = cmpItem_[i].presentData.id_;
				}
				// MaterialGrid is left active only in dismantle mode, so this picks the same
				// action SetData set up.
				if (itemScrollView_.transform.FindChild("MaterialGrid").gameObject.activeSelf) {
					DismantlePresents(ids);
				} else {
					EatPresents(ids);
				}
			}
		}
	}

	// ===========================================
	// ##### private functions #####
	// ===========================================

	// 解体処理
	private void DismantlePresents(int[] _ids) {

		// The scene coroutine performs the dismantle request and calls back with the success and
		// failure IDs, the gained power amounts and an atlas; the other arguments are not used
		// here.
		StartCoroutine(cmpSceneMain_._DismantlePresents((int[] _successIds, int[] _failureIds, Dictionary<int, int> _power, int _cost,
				AllInOneUnitData _playerUnit, UnitAsset _asset, int[] _abilityIds, UIAtlas _atlas) => {

			// An empty success list opens a plain result window; a null list falls to the else
			// branch.
			if (_successIds != null && _successIds.Length == 0) {
				GameObject windowObject = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/PresentBox/PresentBoxResultWindow"));
				CmpPresentBoxResultWindow window = windowObject.GetComponent<CmpPresentBoxResultWindow>();
				window.SetText("リザルト", "解体できるユニットは\nいませんでした", string.Empty, string.Empty);
				window.Open();
			} else {
				Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.UNIT_EAT), 1f);

				// 失敗処理
				bool dismantleCheck = false;
				bool getOver = false;
				// Each failed ID matching an item whose timeLimit has passed sets getOver, and any
				// other failure sets dismantleCheck; both flags may end up true.
				for (int i = 0; i < _failureIds.Length; i++) {
					for (int j = 0; j < cmpItem_.Length; j++) {
						if (_failureIds[i] == cmpItem_[j].presentData.id_) {
							if (cmpItem_[j].timeLimit < DateTime.Now) {
								getOver = true;
							}else {
								dismantleCheck = true;
							}
						}
					}
				}

				// 報酬の表示
				GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/PresentBox/GetMaterialResultWindow"));
				CmpPresentBoxMaterialResultWindow cmpResultWindow = go.GetComponent<CmpPresentBoxMaterialResultWindow>();
				// dismantleCheck goes in the first flag slot and getOver in the second, and the
				// result window shows its first and second error texts from those slots.
				cmpResultWindow.SetData(_power, dismantleCheck, getOver, _atlas);
				cmpResultWindow.Open();
			}
			// Runs in both branches, so the dialog closes whatever the outcome.
			TapCloseButton();
		}, _ids));
	}

	// 食べる処理
	private void EatPresents(int[] _ids) {

		StartCoroutine(cmpSceneMain_._EatPresents((int[] _successIds, int[] _failureIds, Dictionary<int, int> _power, int _cost,
				AllInOneUnitData _playerUnit, UnitAsset _asset, int[] _abilityIds, UIAtlas _atlas) => {

			// アビリティのID
			MasterPartyAbilityData[] abilities = new MasterPartyAbilityData[_abilityIds.Length];
			Dictionary<int, MasterPartyAbilityData> atTable = MasterPartyAbilityData.Load();
			for (int i = 0; i < abilities.Length; i++) {
				if (atTable.ContainsKey(_abilityIds[i])) {
					abilities[i] = atTable[_abilityIds[i]];
				}
			}

			// With nothing eaten, the dialog is destroyed at once instead of being closed.
			if (_successIds.Length == 0) {
				GameObject windowObject = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/PresentBox/PresentBoxResultWindow"));
				CmpPresentBoxResultWindow window = windowObject.GetComponent<CmpPresentBoxResultWindow>();
				window.SetText("リザルト", "食べられるユニットは\nいませんでした", string.Empty, string.Empty);
				window.Open();
				Destroy(gameObject);

			} else {
				// SE
				Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.UNIT_EAT), 1f);

				// 失敗処理
				bool timeFlag = false;
				// Only failures whose present time limit has passed raise the expired warning;
				// other failures are not reported.
				for (int i = 0; i < _failureIds.Length; i++) {
					for (int j = 0; j < cmpItem_.Length; j++) {
						if (_failureIds[i] == cmpItem_[j].presentData.id_) {
							if (cmpItem_[j].presentData.dateTime_limit_ < DateTime.Now) {
								timeFlag = true;
							}
						}
					}
				}


				// The result window is built after this dialog finishes closing. The scene's
				// myPower dictionary goes in as the before values, and the result window's SetData
				// writes the after values into it, so the scene's stored power is updated too.
				closeFinishDelegate_ = () => {
					GameObject go = NGUITools.AddChild(GameObject.Find("UI Root"), Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/PresentBox/EatResultWindow"));
					CmpPresentBoxEatResultWindow cmpResultWindow = go.GetComponent<CmpPresentBoxEatResultWindow>();
					cmpResultWindow.SetData(abilities, cmpSceneMain_.abilityIconAsset, cmpSceneMain_.myPower, _power);
					cmpResultWindow.Open();
					if (timeFlag) {
						cmpResultWindow.objErrorText_.SetActive(true);
					}
					Destroy(gameObject);
				};

				Close();
			}

		}, _ids));
	}
}
