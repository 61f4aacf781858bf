/*
 * Material sell screen. It builds one selectable row per sellable material, keeps the total gold
 * and the selection limits up to date whenever a row changes, opens the confirmation window, and
 * rebuilds the list after a successful sale. UpdateSellUI is the single place that recomputes the
 * total and pushes the caps back to every row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 素材売却画面: 売る素材と数を選び、確認ウィンドウへ.
/// </summary>
public class CmpSmithySceneMaterialSell : MonoBehaviour
{
	//-- Field --
	// スミス画面.
	public CmpSmithyScene scene_;

	// 現在所持している素材のリスト.
	public GameObject objMaterialListParent_;
	public UIGrid gridMaterialList_;

	// 売却ボタン.
	public UIButton buttonSell_;
	// 売却時ゲットゴールド.
	public UILabel labelGetGold_;

	// 素材がない場合.
	public UILabel labelNone_;

	// 上限.
	private readonly int SELECT_MAX_NUM = 10;

	// 取得ゴールド.
	private int getGoldNum_ = 0;

	// マテリアルアイテムのリスト.
	private List<CmpSelectMaterialItem> materialItems_ = new List<CmpSelectMaterialItem>();

	//-- Method --
	/// <summary>
	/// シーンを初期化
	/// </summary>
	public void InitScene()
	{
		CreateMaterialList();
	}

	/// <summary>
	/// 戻るとき
	/// </summary>
	public void ExeBackButton()
	{
		foreach (CmpSelectMaterialItem item in materialItems_) {
			// The row objects are destroyed as well as removed from the list, so rebuilding never
			// leaves old rows in the grid.
			Destroy(item.gameObject);
		}
		materialItems_.Clear();
	}

	/// <summary>
	/// 売れる素材(所持していて売却不可でないもの)のリスト.
	/// </summary>
	private void CreateMaterialList()
	{
		// Clearing first makes this safe to call again for a rebuild.
		ExeBackButton();
		foreach (AllInOneMaterialData material in scene_.myMaterial_) {
			// Materials without master data, with no stock, or marked not for sale get no row.
			if (material.master_ == null || material.volume_ <= 0 || material.master_.type_.notForSale_) {
				continue;
			}
			GameObject materialItem = NGUITools.AddChild(objMaterialListParent_, Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpSelectMaterialItem.PrefabPath));
			// The name carries a zero-padded index, so the fourth row is
			// "SelectMaterialItem_0003".
			materialItem.name = "SelectMaterialItem_" + string.Format("{0:0000}", materialItems_.Count);
			CmpSelectMaterialItem itemData = materialItem.GetComponent<CmpSelectMaterialItem>();
			itemData.SetMode(CmpSelectMaterialItem.Mode.Sell);
			itemData.SetData(material, scene_);
			itemData.sellMaterialNumWindow_ = scene_.sellMaterialNumWindow_;
			// Any change of selection in a row calls back into UpdateSellUI.
			itemData.changeSelectDelegate_ = UpdateSellUI;
			itemData.changeLockDelegate_ = scene_.ChangeLockStateMyMaterial;
			materialItems_.Add(itemData);
		}
		gridMaterialList_.Reposition();

		// なければNoneのラベル
		labelNone_.gameObject.SetActive(materialItems_.Count == 0);

		// Recomputes the total and the limits for the rows just built.
		UpdateSellUI();
	}

	/// <summary>
	/// 1個の売値(売却専用素材は別の係数).
	/// </summary>
	private int GetSellGold(MasterMaterialData _master)
	{
		float rate = _master.type_.sellOnly_ ? MasterGameParameter.GetParameter(GameParameter.CA_material_sale_only) : MasterGameParameter.GetParameter(GameParameter.CA_material_fee);
		// The product is truncated: price 10 with a rate of 0.25 gives 2, not 2.5.
		return (int)(_master.price_ * rate);
	}

	/// <summary>
	/// 売却関連のUI更新: 取得ゴールド、ゴールド上限と種類上限による選択の制限.
	/// </summary>
	private void UpdateSellUI()
	{
		getGoldNum_ = 0;
		int selectNum = 0;
		foreach (CmpSelectMaterialItem item in materialItems_) {
			// A row counts only when it is selected and its count is above 0.
			if (item.isSelect_ && item.selectNum_ > 0) {
				getGoldNum_ += GetSellGold(item.materialData_.master_) * item.selectNum_;
				selectNum++;
			}
		}
		// A second pass is needed, because each row's cap depends on the total gold from the first
		// pass and the kind limit depends on the final count.
		foreach (CmpSelectMaterialItem item in materialItems_) {
			item.SetMaxSelectNum(scene_.GetMaxGoldMaterialNum(item.materialData_.master_.id_, getGoldNum_));
			item.SetMaxMaterialSelect(selectNum >= SELECT_MAX_NUM);
		}
		// Sell is enabled only when at least one kind is selected.
		buttonSell_.isEnabled = selectNum > 0;
		labelGetGold_.text = "" + getGoldNum_;
	}

	//-- Button Delegate.
	/// <summary>
	/// 選択解除.
	/// </summary>
	public void OnClickButtonAllCancel()
	{
		foreach (CmpSelectMaterialItem item in materialItems_) {
			item.SetSelect(false, false);
		}
		UpdateSellUI();
	}

	/// <summary>
	/// 売却
	/// </summary>
	public void OnClickButtonSell()
	{
		List<CmpSelectMaterialItem> selectItems = materialItems_.FindAll(item => item.isSelect_ && item.selectNum_ > 0);
		if (selectItems.Count > 0) {
			// The success callback is set before opening, so the reply from this window goes to
			// this screen.
			scene_.checkMaterialNumWindow_.respondDelegate_ = OnSuccessSell;
			scene_.checkMaterialNumWindow_.OpenWindow(selectItems, getGoldNum_);
		}
	}

	/// <summary>
	/// 売却成功
	/// </summary>
	private void OnSuccessSell(int[] _ids, int[] _nums)
	{
		// _ids and _nums are paired by index, in the order of the selected rows.
		for (int i = 0; i < _ids.Length; i++) {
			scene_.SellMyMaterial(_ids[i], _nums[i]);
		}
		// Rebuilding clears all selections and applies the stock filter again.
		CreateMaterialList();
	}
}
