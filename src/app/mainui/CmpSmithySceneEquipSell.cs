/*
 * Builds and refreshes the smithy's equipment-selling list. It filters the scene's owned equipment
 * by the sort window's type, rarity and attribute switches, orders the rest, and creates one
 * selectable row per owned item under the grid. Each row calls UpdateSellUI when its selection
 * changes; that method re-totals the gold, enables the sell button and pushes per-item and overall
 * selection caps back to the rows. Selling opens the scene's confirmation window, whose success
 * callback sells through the scene and rebuilds the list. Before a rebuild, selections can be
 * saved as id/count/flag records and restored by id, so closing the sort window keeps them while a
 * successful sale clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using SmithyData;

public class CmpSmithySceneEquipSell : MonoBehaviour
{
	//-- Field --
	// スミス画面.
	public CmpSmithyScene scene_;

	// 現在所持している装備品のリスト.
	public GameObject objEquipListParent_;
	public UIGrid gridEquipList_;
	public UIScrollView scrollEquipList_;
	public UIScrollBar scrollBarEquipList_;

	// ソートのラベル.
	public UILabel labelSort_;
	// 「表示」のボタンと各文字オブジェクト.
	public GameObject[] labelButtonChange_ = new GameObject[3];

	// 売却ボタン.
	public UIButton buttonSell_;
	// ゴールド取得.
	public UILabel labelGetGold_;

	// 装備品がない場合.
	public UILabel labelNone_;

	// 上限.
	private readonly int SELECT_MAX_NUM = 10;

	// 装備品の表示モード.
	private int itemDrawMode_ = 0;

	// 可能ゴールド.
	private int getGoldNum_ = 0;

	// 装備品アイテムのリスト.
	private List<CmpSelectSellEquipItem> equipItems_ = new List<CmpSelectSellEquipItem>();

	// 数値リセット防止と記憶用.
	private List<SelectState> selectEquipNum_ = new List<SelectState>();

	//-- Method --
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{

	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		scrollEquipList_.onDragStarted = onDragStarted;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{

	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		scene_ = null;

		objEquipListParent_ = null;
		gridEquipList_ = null;
		scrollEquipList_ = null;
		scrollBarEquipList_ = null;

		labelSort_ = null;
		for (int i = 0; i < labelButtonChange_.Length; ++i) {
			labelButtonChange_[i] = null;
		}
		labelButtonChange_ = null;
		
		buttonSell_ = null;
		labelGetGold_ = null;

		labelNone_ = null;

		// This must run before equipItems_ is nulled below, because ClearEquipItems does nothing
		// with a null list and the row objects would be left undestroyed.
		ClearEquipItems();

		if (selectEquipNum_ != null) {
			selectEquipNum_.Clear();
			selectEquipNum_ = null;
		}

		equipItems_ = null;
	}


	/// <summary>
	/// シーンを初期化
	/// </summary>
	public void InitScene()
	{
		// UpdateSellUI first labels the gold from whatever rows exist; the list build then calls
		// it again once the new rows and their restored selections are in place.
		UpdateSellUI();
		CreateEquipList();
		UpdateButtonChange();
		UpdateLabelSort();
	}

	/// <summary>
	/// クリアEquipItem
	/// </summary>
	public void ClearEquipItems()
	{
		if(equipItems_!=null) {
			foreach(CmpSelectSellEquipItem item in equipItems_) {
				if(item!=null) {
					GameObject.Destroy(item.gameObject);
				}
			}
			// The list is emptied so that the rows created next are the only entries that totals
			// and caps iterate over.
			equipItems_.Clear();
		}
	}

	/// <summary>
	/// 選択しているやつを記憶
	/// </summary>
	private void SaveSelectEquipNum()
	{
		if(equipItems_==null || selectEquipNum_==null) {
			return;
		}

		// The snapshot replaces any earlier one and holds one record per current row, keyed by the
		// equipment master id.
		selectEquipNum_.Clear();
		foreach(CmpSelectSellEquipItem item in equipItems_) {
			if(item==null) {
				continue;
			}
			selectEquipNum_.Add( new SelectState(item.equipData_.master_.id_, item.selectNum_, item.isSelect_) );
		}
	}

	/// <summary>
	/// 指定idの数と選択状況を返す
	/// </summary>
	private SelectState GetSelectEquipNum(int _id)
	{
		// Linear search that returns the first record with a matching id. When the list is null or
		// has no match, a fresh record with count 0 and not selected is returned, so new items
		// start unselected.
		if(selectEquipNum_!=null) {
			foreach(SelectState state in selectEquipNum_) {
				if(state==null) {
					continue;
				}
				if(state.id_!=_id) {
					continue;
				}
				return state;
			}
		}
		return new SelectState(_id, 0, false);
	}

	/// <summary>
	/// 戻るとき
	/// </summary>
	public void ExeBackButton()
	{
		// リセット
		ClearEquipItems();
		// Scrolls back to the top and re-lays out the grid once the rows have been removed.
		scrollBarEquipList_.value = 0.0f;
		gridEquipList_.enabled = true;
		gridEquipList_.Reposition();
	}

	/// <summary>
	/// 装備品のリスト.
	/// </summary>
	public void CreateEquipList()
	{
		// The coroutine body reaches its wait loop with res already true, so the whole list is
		// built before StartCoroutine returns.
		StartCoroutine(_CreateEquipList());
	}
	private IEnumerator _CreateEquipList()
	{
		bool res = false;

		if(scene_!=null) {
			scene_.ShowLoadingDialog();
		}

		// 装備品の数でテキストを変更
		int fitmentHavesNum = 0;
		// Sums the volume of all owned equipment, ignoring the filters, to choose the empty-list
		// message: a total of 0 means nothing is owned, anything else means nothing matches the
		// filters.
		if (scene_.myFitment_ != null) {
			foreach (AllInOneFitmentData fitment in scene_.myFitment_) {
				fitmentHavesNum += fitment.volume_;
			}
		}
		if (fitmentHavesNum <= 0) {
			labelNone_.text = "所持している装備品がありません";
		} else {
			labelNone_.text = "該当する装備品がありません";
		}

		if (scene_.myFitment_ != null) {
			ArrayList fitmentArray	= new ArrayList();

			foreach (AllInOneFitmentData fitment in scene_.myFitment_) {
				bool hitAttribute = false;
				// hitAttribute is true when an enabled attribute switch matches a colour whose
				// defence value is above 100. For example, with the fire switch on and RED at 120,
				// the item is a hit.
				if ( (scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_fire] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.RED]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_water] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.BLUE]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_holy] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.PURPLE]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_wind] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.GREEN]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_earth] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.ORANGE]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_lightning] && fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.YELLOW]>100)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_shadow] 	&& fitment.master_.attribute_def_[UnitParam.ATTRIBUTE.BLACK]>100)
				) {
					hitAttribute = true;
				}
				// Drops the item if its type id (1–8) or rank (0–6) has its switch turned off. One
				// disabled match is enough to exclude it. Type ids or ranks outside these values
				// are never excluded here.
				if( (scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.HEAD]==false && fitment.master_.type_.id_==1)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.UPPER]==false && fitment.master_.type_.id_==2)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.UNDER]==false && fitment.master_.type_.id_==3)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.BOOTS]==false && fitment.master_.type_.id_==4)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.ACC]==false && fitment.master_.type_.id_==5)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.RING]==false && fitment.master_.type_.id_==6)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.BREAST]==false && fitment.master_.type_.id_==7)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.ORNAMENT]==false && fitment.master_.type_.id_==8)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_n]==false && fitment.master_.rank_==0)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_r]==false && fitment.master_.rank_==1)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_sr]==false && fitment.master_.rank_==2)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_ssr]==false && fitment.master_.rank_==3)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_ur]==false && fitment.master_.rank_==4)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_lr]==false && fitment.master_.rank_==5)
				||	(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.rarity_ler]==false && fitment.master_.rank_==6)
				) {	
					continue;
				}

				// Adds up each defence value minus 100. A total of 0 counts as "no attribute" and
				// is shown only with the attr_non switch on; any other total needs hitAttribute.
				// Example: values 120 and 80 give a total of 0, so the item is treated as having
				// no attribute.
				int total = 0;
				foreach (int def in fitment.master_.attribute_def_.Values) {
					total += def - 100;
				}
				if(total==0) {
					if(scene_.sortEquipWindow_.sortSwitch_[(int)Statics.LABEL_SORT_MODE.attr_non]==false) {
						continue;
					}
				} else {
					if(hitAttribute==false) {
						continue;
					}
				}

				fitmentArray.Add(fitment);
			}

			AllInOneFitmentData[] fitmentList = CommonUtility.ListToArray<AllInOneFitmentData>(fitmentArray);


			// レアリティでソート
			Array.Sort(fitmentList, new SortEquip.Sort_Rarity());

			// ソートターゲットでソート
			foreach(Statics.LABEL_SORT_TARGET target in Enum.GetValues(typeof(Statics.LABEL_SORT_TARGET))) {
				// Only the first enabled target in enum order is applied; the break after the
				// switch leaves the loop.
				if(scene_.sortEquipWindow_.sortTarget_[(int)target]==true) {
					switch(target) {
					case Statics.LABEL_SORT_TARGET.target_atk:
						Array.Sort(fitmentList, new SortEquip.Sort_Atk());
						break;
					case Statics.LABEL_SORT_TARGET.target_def:
						Array.Sort(fitmentList, new SortEquip.Sort_Def());
						break;
					case Statics.LABEL_SORT_TARGET.target_eva:
						Array.Sort(fitmentList, new SortEquip.Sort_Eva());
						break;
					case Statics.LABEL_SORT_TARGET.target_hit:
						Array.Sort(fitmentList, new SortEquip.Sort_Hit());
						break;
					case Statics.LABEL_SORT_TARGET.target_hp:
						Array.Sort(fitmentList, new SortEquip.Sort_HP());
						break;
					case Statics.LABEL_SORT_TARGET.target_int:
						Array.Sort(fitmentList, new SortEquip.Sort_Int());
						break;
					case Statics.LABEL_SORT_TARGET.target_kana:
						// Builds the keys "kana_id", sorts them with a case-insensitive
						// Japanese-culture comparer, then maps each key back to its item by id.
						// fitmentList is replaced only at the end, so any exception here leaves
						// the rarity order in place.
						try {
							string[] kana = new string[fitmentList.Length];
							for(int n=0;n<fitmentList.Length;n++) kana[n] = fitmentList[n].master_.name_kana_ + "_" + fitmentList[n].master_.id_;
							System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("ja-JP");
							System.StringComparer cmp = StringComparer.Create(ci, true);
							System.Array.Sort(kana, cmp);
							AllInOneFitmentData[] sort = new AllInOneFitmentData[fitmentList.Length];
							for(int n=0;n<kana.Length;n++) {
								// Takes the text after the first underscore as the master id. For
								// example, a key ending in "_12" resolves to the item whose id is
								// 12.
								int id = int.Parse(kana[n].Split('_')[1]);
								foreach(AllInOneFitmentData fitment in fitmentList) {
									if( id== fitment.master_.id_ ) {
										sort[n] = fitment;
										break;
									}
								}
							}
							fitmentList = sort;
						} catch {}
						break;
					case Statics.LABEL_SORT_TARGET.target_rare:
						Array.Sort(fitmentList, new SortEquip.Sort_Rarity());
						break;
					case Statics.LABEL_SORT_TARGET.target_type:
						Array.Sort(fitmentList, new SortEquip.Sort_Type());
						break;
					}
					break;
				}
			}


			if (fitmentList != null) {
				for (int i = 0; i < fitmentList.Length; ++i) {
					AllInOneFitmentData fitment = null;
					// sortSort_[0] true walks the array forward (ascending); otherwise it walks
					// backward. For example, with length 5, i=0 reads index 4.
					if( scene_.sortEquipWindow_.sortSort_[0]==true ) {
						fitment = fitmentList[i];
					} else {
						fitment = fitmentList[(fitmentList.Length-1)-i];
					}

					// 所持していないものはリストに出さない
					if(fitment.volume_>0) {

					// The prefab row is parented under the list object and its local transform is
					// reset so that the grid alone positions it. Its name carries the creation
					// index zero-padded to four digits, e.g. SelectSellEquipItem_0003.
					GameObject materialItem = (GameObject)GameObject.Instantiate( Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpSelectSellEquipItem.PrefabPath) ,Vector3.zero ,Quaternion.identity);
					materialItem.transform.parent = objEquipListParent_.transform;
					materialItem.transform.localPosition = Vector3.zero;
					materialItem.transform.localScale = new Vector3 (1.0f,1.0f,1.0f);
					materialItem.transform.name = "SelectSellEquipItem_" + string.Format("{0:0000}", equipItems_.Count);
					CmpSelectSellEquipItem itemData = materialItem.GetComponent<CmpSelectSellEquipItem>();
					if(itemData) {
						// Restores the count saved for this master id before the rebuild, or 0 and
						// unselected if none was saved.
						SelectState state = GetSelectEquipNum(fitment.master_.id_);
						itemData.SetData(fitment, (CmpSelectSellEquipItem.DrawMode)itemDrawMode_, scene_, state.selectNum_);
						itemData.sellEquipNumWindow_ = scene_.sellEquipNumWindow_;
						// Any selection change on a row re-runs the gold total and caps; lock
						// toggles are forwarded to the scene by id.
						itemData.changeSelectDelegate_ = UpdateSellUI;
						itemData.changeLockDelegate_ = OnChangeLockState;

						// 所持数によって選択上限を決定
						int maxSelect = scene_.GetMaxGoldFitmentNum(fitment.master_.id_,0);
						itemData.SetMaxSelectNum(maxSelect);

						// 状態復帰
						itemData.SetSelect(state.isSelect_, false);
					}

					// If the component is missing this adds null; ClearEquipItems and the cap
					// loops skip null entries.
					equipItems_.Add(itemData);
					}
				}
			}
			res = true;
		} else {
			res = true;
		}

		// リセット
		scrollBarEquipList_.value = 0.0f;
		gridEquipList_.enabled = true;
		gridEquipList_.Reposition();

		// なければNoneのラベル
		if(equipItems_.Count>0) {
			// Shows the "none" label with the text chosen above and hides the scroll bar when no
			// row was created.
			labelNone_.gameObject.SetActive(false);
			scrollBarEquipList_.gameObject.SetActive(true);
		} else {
			labelNone_.gameObject.SetActive(true);
			scrollBarEquipList_.gameObject.SetActive(false);
		}

		// Recomputes the totals so that restored selections are reflected in the gold label and
		// the sell button.
		UpdateSellUI();

		while(!res ) {
			yield return 0;
		}

		if( scene_!=null) {
			scene_.DismissLoadingDialgog( null );
		}
	}


	/// <summary>
	/// ロック状態が変更
	/// </summary>
	private void OnChangeLockState(int _id, bool _lock)
	{
		scene_.ChangeLockStateMyFitment(_id, _lock);
	}

	/// <summary>
	/// 売却関連のUI更新
	/// </summary>
	private void UpdateSellUI()
	{
		// The button stays disabled unless some selected row has a count above zero.
		buttonSell_.isEnabled = false;

		// リセットしてから再度数
		getGoldNum_ = 0;

		// 選択しているやつでゴールドを求める
		if (equipItems_ != null || equipItems_.Count > 0) {
			// 元の価格に乗算する値
			float sellRate = scene_.masterGameParameter_[(int)GameParameter.CA_fitment_fee].paramter_;
			// A rate of zero or below falls back to 0.5.
			if(sellRate<=0.0f) {
				sellRate = 0.5f;
			}

			foreach (CmpSelectSellEquipItem item in equipItems_) {
				if(item.isSelect_ == true && item.selectNum_>0) {
					buttonSell_.isEnabled = true;
					// Each unit's price is truncated before it is multiplied by the count. For
					// example, price 15 at rate 0.5 gives 7 per unit, so 3 units yield 21.
					getGoldNum_ += (int)(item.equipData_.master_.price_ * sellRate) * item.selectNum_;
				}
			}

			// 上限チェック
			UpdateGetGoldPossible();

			// 選択上限チェック
			UpdateSelectMaxNum();
		}

		// 文字
		labelGetGold_.text = ""+getGoldNum_;
	}

	/// <summary>
	/// 選択解除.
	/// </summary>
	private void AllCancelSelect()
	{
		// Deselects every row, then recomputes so that the gold label and the button reflect the
		// empty selection.
		if (equipItems_ != null || equipItems_.Count > 0) {
			foreach (CmpSelectSellEquipItem item in equipItems_) {
				item.SetSelect(false, false);
			}

			UpdateSellUI();
		}
	}

	/// <summary>
	/// 売却成功
	/// </summary>
	public void OnSuccessSell(int[] _ids, int[] _nums)
	{
		// Passing false clears the saved selections instead of snapshotting them, so the rebuilt
		// list starts unselected after a sale.
		UpdateSellEquip(_ids, _nums, false);	// 個数リセット
	}
	private void UpdateSellEquip(int[] _ids, int[] _nums, bool _saveSelect=true)
	{
		StartCoroutine(_UpdateSellEquip(_ids, _nums, _saveSelect));
	}
	private IEnumerator _UpdateSellEquip(int[] _ids, int[] _nums, bool _saveSelect=true)
	{
		if(scene_!=null) {
			scene_.ShowLoadingDialog();
		}

		// 売却.
		for(int i=0;i<_ids.Length;i++) {
			scene_.SellMyFitment(_ids[i], _nums[i]);
		}

		// 個別の選択状態を記憶するかどうか
		if(_saveSelect==true) {
			// The snapshot must come before ClearEquipItems, which removes the rows it reads.
			SaveSelectEquipNum();
		} else {
			if(selectEquipNum_!=null) {
				selectEquipNum_.Clear();
			}
		}
		ClearEquipItems();
		// The rebuild finishes synchronously, before this coroutine dismisses its loading dialog.
		CreateEquipList();

		if (scene_ != null) {
			scene_.DismissLoadingDialgog( null );
		}

		yield return 0;
	}

	/// <summary>
	/// 表示ボタンの文字更新
	/// </summary>
	private void UpdateButtonChange()
	{
		// Hides every label and then shows the one for the current mode; itemDrawMode_ must be a
		// valid index into labelButtonChange_.
		for (int i = 0; i < labelButtonChange_.Length; ++i) {
			labelButtonChange_[i].SetActive(false);
		}

		labelButtonChange_[itemDrawMode_].SetActive(true);
	}

	/// <summary>
	/// ソートを閉じた時
	/// </summary>
	private void OnCloseSortWindow()
	{
		UpdateLabelSort();

		// ソートすればスクロールを最上段に
		SaveSelectEquipNum();
		ClearEquipItems();
		CreateEquipList();
	}

	/// <summary>
	/// ソートラベル更新
	/// </summary>
	private void UpdateLabelSort()
	{
		// ターゲットだけ文字更新
		string text = string.Empty;
		// Uses the same first-enabled-target rule as the sort, so the label names the order
		// actually applied. With no target enabled, the label holds only the direction text with a
		// leading space.
		foreach(Statics.LABEL_SORT_TARGET target in Enum.GetValues(typeof(Statics.LABEL_SORT_TARGET))) {
			if(scene_.sortEquipWindow_.sortTarget_[(int)target]==true) {
				switch(target) {
				case Statics.LABEL_SORT_TARGET.target_atk:		text = "攻撃";		break;
				case Statics.LABEL_SORT_TARGET.target_def:		text = "防御";		break;
				case Statics.LABEL_SORT_TARGET.target_eva:		text = "回避";		break;
				case Statics.LABEL_SORT_TARGET.target_hit:		text = "命中";		break;
				case Statics.LABEL_SORT_TARGET.target_hp:		text = "体力";		break;
				case Statics.LABEL_SORT_TARGET.target_int:		text = "魔力";		break;
				case Statics.LABEL_SORT_TARGET.target_kana:		text = "名前";		break;
				case Statics.LABEL_SORT_TARGET.target_rare:		text = "レアリティ";	break;
				case Statics.LABEL_SORT_TARGET.target_type:		text = "タイプ";		break;
				}
				break;
			}
		}
		// 昇降
		if(scene_.sortEquipWindow_.sortSort_[0]==true) {
			text += " 昇順";
		} else {
			text += " 降順";
		}
		// ラベルに反映
		labelSort_.text = text;
	}

	/// <summary>
	/// 選択ボタン変更やで.
	/// </summary>
	public void UpdateGetGoldPossible()
	{
		if (equipItems_ == null) {
			return;
		}

		if (equipItems_.Count == 0) {
			return;
		}

		foreach (CmpSelectSellEquipItem item in equipItems_) {
			if (item == null) {
				continue;
			}

			// ゴールド売却の場合の上限を求める
			int max = scene_.GetMaxGoldFitmentNum(item.equipData_.master_.id_, getGoldNum_);

			// 上限を適応.
			item.SetMaxSelectNum(max);
		}
	}

	/// <summary>
	/// Selecた上限
	/// </summary>
	public void UpdateSelectMaxNum()
	{
		if (equipItems_ == null) {
			return;
		}

		if (equipItems_.Count == 0) {
			return;
		}

		// Counts selected rows, not units. Once 10 or more rows are selected, every row is told
		// the cap is reached.
		int selectNum = 0;
		foreach (CmpSelectSellEquipItem equip in equipItems_) {
			if (equip == null) {
				continue;
			}

			// 選択しているやつをカウント
			if (equip.isSelect_) {
				selectNum += 1;
			}
		}

		foreach (CmpSelectSellEquipItem equip in equipItems_) {
			if (equip != null) {
				equip.SetMaxEquipSelect(selectNum >= SELECT_MAX_NUM);
			}
		}
	}
	//-- Delegate --
	/// <summary>
	/// Ondrags the started.
	/// </summary>
	private void	onDragStarted()
	{

	}


	//-- Button Delegate.
	/// <summary>
	/// ソートのスイッチ.
	/// </summary>
	public void OnClickButtonSort()
	{
		// The close callback is set again on each open, so closing the window rebuilds this list.
		scene_.sortEquipWindow_.closeSortDelegate_ = OnCloseSortWindow;
		scene_.sortEquipWindow_.OpenWindow();
	}

	/// <summary>
	/// ボタン表示を切り替える
	/// </summary>
	public void OnClickButtonChange()
	{
		// 別のmodeに切り替え
		++(itemDrawMode_);

		// オーバー用
		if (itemDrawMode_ >= (int)CmpSelectSellEquipItem.DrawMode.NUM) {
			// Wraps back to the first mode after the last one, cycling through all draw modes.
			itemDrawMode_ = 0;
		}

		// 全てのアイテムの表示をを変更.
		if (equipItems_ != null) {
			// Changes existing rows in place instead of rebuilding the list.
			foreach (CmpSelectSellEquipItem item in equipItems_) {
				if (item != null) {
					item.SetMode((CmpSelectSellEquipItem.DrawMode)itemDrawMode_);
				}
			}
		}

		UpdateButtonChange();
	}

	/// <summary>
	/// Raises the click button all cancel event.
	/// </summary>
	public void OnClickButtonAllCancel()
	{
		// ボタン閉じる
		buttonSell_.isEnabled = false;

		// UpdateSellUI inside this call recomputes the button state and the totals from the
		// cleared selection.
		AllCancelSelect();
	}

	/// <summary>
	/// 売却
	/// </summary>
	public void OnClickButtonSell()
	{
		if (equipItems_ != null || equipItems_.Count > 0) {
			// Collects the rows with a selection and a count above zero, and passes them with the
			// current gold total to the confirmation window. That window's answer comes back
			// through OnSuccessSell.
			List<CmpSelectSellEquipItem> selectItems = new List<CmpSelectSellEquipItem>();
			foreach (CmpSelectSellEquipItem item in equipItems_) {
				if (item.isSelect_ == true && item.selectNum_>0) {
					selectItems.Add(item);
				}
			}

			// 選択数チェック
			if (scene_.checkMaterialNumWindow_ != null && selectItems.Count > 0) {
				scene_.checkSellEquipNumWindow_.respondDelegate_ = OnSuccessSell;
				scene_.checkSellEquipNumWindow_.OpenWindow(selectItems, getGoldNum_);
			}
		}
	}

	/// <summary>
	/// One saved selection per equipment master id: the chosen count and whether the row was
	/// selected.
	/// </summary>
	private class SelectState {
		public SelectState(int _id, int _selectNum, bool _isSelect) {
			id_ = _id;
			selectNum_ = _selectNum;
			isSelect_ = _isSelect;
		}
		public int id_;
		public int selectNum_;
		public bool isSelect_;
	}
}
