/*
 * Builds the smithy's material-scrap list from the scene's owned materials, skipping null, unowned
 * or not-for-sale entries, and creates one selectable row per remaining material. Row selection
 * changes call UpdateScrapUI, which totals the gold cost and food gain of the selected units,
 * enables the scrap button, and pushes food-based and selection-count caps back to the rows.
 * Scrapping opens the scene's confirmation window, whose success callback scraps each id through
 * the scene and rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CmpSmithySceneMaterialScrap : MonoBehaviour
{
	//-- Field --
	// スミス画面.
	public CmpSmithyScene scene_;

	// 現在所持している素材のリスト.
	public GameObject objMaterialListParent_;
	public UIGrid gridMaterialList_;
	public UIScrollView scrollMaterialList_;
	public UIScrollBar scrollBarMaterialList_;

	// 売却ボタン.
	public UIButton buttonScrap_;
	// スクラップ時消費.
	public UILabel labelCostGold_;
	// スクラップ時ゲット食料.
	public UILabel labelGetFood_;

	// 素材がない場合.
	public UILabel labelNone_;

	// 上限.
	private readonly int SELECT_MAX_NUM = 10;

	// 消費ゴールドと取得食料.
	private int costGoldNum_ = 0;
	private int getFoodNum_ = 0;

	// マテリアルアイテムのリスト.
	private List<CmpSelectMaterialItem> materialItems_ = new List<CmpSelectMaterialItem>();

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
		scrollMaterialList_.onDragStarted = onDragStarted;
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

		objMaterialListParent_ = null;
		gridMaterialList_ = null;
		scrollMaterialList_ = null;
		scrollBarMaterialList_ = null;

		buttonScrap_ = null;

		labelCostGold_ = null;
		labelGetFood_ = null;

		labelNone_ = null;

		// This must run before materialItems_ is nulled, because ClearMaterialItems does nothing
		// with a null list.
		ClearMaterialItems();

		materialItems_ = null;
	}


	/// <summary>
	/// シーンを初期化
	/// </summary>
	public void InitScene()
	{
		// The first UpdateScrapUI labels the totals from the current rows; the list build calls it
		// again after the new rows are in place.
		UpdateScrapUI();
		CreateMaterialList();
	}

	/// <summary>
	/// クリアMaterialItem
	/// </summary>
	public void ClearMaterialItems()
	{
		if (materialItems_ != null) {
			foreach (CmpSelectMaterialItem item in materialItems_) {
				if (item != null) {
					GameObject.Destroy(item.gameObject);
				}
			}

			materialItems_.Clear();
		}
	}

	/// <summary>
	/// 戻るとき
	/// </summary>
	public void ExeBackButton()
	{
		// リセット
		ClearMaterialItems();
		scrollBarMaterialList_.value = 0.0f;
		gridMaterialList_.enabled = true;
		gridMaterialList_.Reposition();
	}

	/// <summary>
	/// 素材のリスト.
	/// </summary>
	public void CreateMaterialList()
	{
		// The coroutine reaches its wait loop with res already true, so the list is built before
		// StartCoroutine returns.
		StartCoroutine(_CreateMaterialList());
	}
	private IEnumerator _CreateMaterialList()
	{
		bool res = false;

		if (scene_.myMaterial_ != null) {
			foreach (AllInOneMaterialData material in scene_.myMaterial_) {

				// Skips entries that are null, have no master, are owned in a quantity of zero or
				// less, or whose type is marked not for sale.
				if (material == null 
				||	material.master_ == null
				||	material.volume_ <= 0
				||	material.master_.type_.notForSale_==true) {
					continue;
				}

				GameObject materialItem = (GameObject)GameObject.Instantiate( Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpSelectMaterialItem.PrefabPath) ,Vector3.zero ,Quaternion.identity);
				materialItem.transform.parent = objMaterialListParent_.transform;
				materialItem.transform.localPosition = Vector3.zero;
				materialItem.transform.localScale = new Vector3 (1.0f,1.0f,1.0f);
				// Row names carry the creation index padded to four digits, e.g.
				// SelectMaterialItem_0002.
				materialItem.transform.name = "SelectMaterialItem_" + string.Format("{0:0000}", materialItems_.Count);
				CmpSelectMaterialItem itemData = materialItem.GetComponent<CmpSelectMaterialItem>();
				if(itemData) {
					// 表示モードを変更.
					itemData.SetMode(CmpSelectMaterialItem.Mode.Scrap);
					// データを設定.
					itemData.SetData(material, scene_);
					// Rows here use the scrap count window, and their selection changes re-run the
					// scrap totals.
					itemData.scrapMaterialNumWindow_ = scene_.scrapMaterialNumWindow_;	// スクラップのほうに変更
					itemData.changeSelectDelegate_ = UpdateScrapUI;
					itemData.changeLockDelegate_ = OnChangeLockState;
				}

				// If the component is missing this adds null; the clear and cap loops skip null
				// entries.
				materialItems_.Add(itemData);
			}
			res = true;
		} else {
			res = true;
		}

		// リセット
		scrollBarMaterialList_.value = 0.0f;
		gridMaterialList_.enabled = true;
		gridMaterialList_.Reposition();

		// なければNoneのラベル
		if(materialItems_.Count>0) {
			// Shows the "none" label and hides the scroll bar when no material qualified.
			labelNone_.gameObject.SetActive(false);
			scrollBarMaterialList_.gameObject.SetActive(true);
		} else {
			labelNone_.gameObject.SetActive(true);
			scrollBarMaterialList_.gameObject.SetActive(false);
		}

		UpdateScrapUI();

		while(!res ) {
			yield return 0;
		}
	}


	/// <summary>
	/// ロック状態が変更
	/// </summary>
	private void OnChangeLockState(int _id, bool _lock)
	{
		scene_.ChangeLockStateMyMaterial(_id, _lock);
	}

	/// <summary>
	/// スクラップ関連のUI更新
	/// </summary>
	private void UpdateScrapUI()
	{
		buttonScrap_.isEnabled = false;

		// リセットしてから再度数
		costGoldNum_ = 0;
		getFoodNum_ = 0;

		// 選択しているやつでゴールドを求める
		if (materialItems_ != null || materialItems_.Count > 0) {
			
			float scrapRateGold = scene_.masterGameParameter_[901].paramter_;
			// The gold rate falls back to 2.0 only when negative, so a rate of zero makes
			// scrapping free. The food rate falls back to 10.0 when it is zero or below.
			if(scrapRateGold <0.0f) {
				scrapRateGold = 2.0f;
			}
			float scrapRateFood = scene_.masterGameParameter_[(int)GameParameter.CA_material_fee_food].paramter_;
			if(scrapRateFood<=0.0f) {
				scrapRateFood = 10.0f;
			}

			foreach (CmpSelectMaterialItem item in materialItems_) {
				if(item.isSelect_ == true && item.selectNum_>0) {
					buttonScrap_.isEnabled = true;
					// Each unit's price is truncated before it is multiplied by the count. For
					// example, price 30 with 2 units costs 60×2=120 gold and yields 300×2=600 food
					// at the fallback rates.
					costGoldNum_ += (int)(item.materialData_.master_.price_ * scrapRateGold) * item.selectNum_;
					getFoodNum_ += (int)(item.materialData_.master_.price_ * scrapRateFood) * item.selectNum_;
				}
			}

			// 上限チェック
			UpdateGetFoodPossible();

			// 選択上限チェック
			UpdateSelectMaxNum();
		}

		// 文字
		labelCostGold_.text = "" + costGoldNum_;
		labelGetFood_.text = "" + getFoodNum_;
	}

	/// <summary>
	/// 選択解除.
	/// </summary>
	private void AllCancelSelect()
	{
		// Deselects every row, then recomputes so that the cost, the food and the button reflect
		// the empty selection.
		if (materialItems_ != null || materialItems_.Count > 0) {
			foreach (CmpSelectMaterialItem item in materialItems_) {
				item.SetSelect(false, false);
			}

			UpdateScrapUI();
		}
	}

	/// <summary>
	/// スクラップ成功
	/// </summary>
	private void OnSuccessScrap(int[] _ids,int[] _nums)
	{
		UpdateScrapMaterials(_ids,_nums);
	}
	private void UpdateScrapMaterials(int[] _ids,int[] _nums)
	{
		StartCoroutine(_UpdateScrapMaterials(_ids,_nums));
	}
	private IEnumerator _UpdateScrapMaterials(int[] _ids,int[] _nums)
	{
		if (scene_ != null) {
			scene_.ShowLoadingDialog();
		}

		// スクラップ.
		for(int i=0;i<_ids.Length;i++) {
			// _ids and _nums are paired by index; each pair is scrapped through the scene before
			// the list is rebuilt from the scene's updated materials.
			scene_.ScrapMyMaterial(_ids[i],_nums[i]);
		}
		ClearMaterialItems();
		CreateMaterialList();

		if (scene_ != null) {
			scene_.DismissLoadingDialgog( null );
		}

		yield return 0;
	}




	/// <summary>
	/// 選択ボタン変更やで.
	/// </summary>
	public void UpdateGetFoodPossible()
	{
		if (materialItems_ == null) {
			return;
		}

		if (materialItems_.Count == 0) {
			return;
		}

		foreach (CmpSelectMaterialItem item in materialItems_) {
			if (item == null) {
				continue;
			}

			// 食料売却の場合の上限を求める
			int max = scene_.GetMaxFoodMaterialNum(item.materialData_.master_.id_, getFoodNum_);

			// 上限を適応.
			item.SetMaxSelectNum(max);
		}
	}

	/// <summary>
	/// Selecた上限
	/// </summary>
	public void UpdateSelectMaxNum()
	{
		if (materialItems_ == null) {
			return;
		}

		if (materialItems_.Count == 0) {
			return;
		}

		// Counts selected rows, not units; once 10 or more rows are selected, every row is told
		// the cap is reached.
		int selectNum = 0;
		foreach (CmpSelectMaterialItem material in materialItems_) {
			if (material == null) {
				continue;
			}

			// 選択しているやつをカウント
			if (material.isSelect_) {
				selectNum += 1;
			}
		}

		foreach (CmpSelectMaterialItem material in materialItems_) {
			if (material != null) {
				material.SetMaxMaterialSelect(selectNum >= SELECT_MAX_NUM);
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
	/// Raises the click button all cancel event.
	/// </summary>
	public void OnClickButtonAllCancel()
	{
		AllCancelSelect();
	}

	/// <summary>
	/// スクラップ
	/// </summary>
	public void OnClickButtonScrap()
	{
		if (materialItems_ != null || materialItems_.Count > 0) {
			// Collects the rows with a selection and a count above zero, and passes them with the
			// current gold cost and food gain to the confirmation window. That window's answer
			// comes back through OnSuccessScrap.
			List<CmpSelectMaterialItem> selectItems = new List<CmpSelectMaterialItem>();
			foreach (CmpSelectMaterialItem item in materialItems_) {
				if (item.isSelect_ == true && item.selectNum_>0) {
					selectItems.Add(item);
				}
			}
			
			// 選択数チェック
			if (scene_.checkScrapMaterialNumWindow_ != null && selectItems.Count > 0) {
				scene_.checkScrapMaterialNumWindow_.respondDelegate_ = OnSuccessScrap;
				scene_.checkScrapMaterialNumWindow_.OpenWindow(selectItems,costGoldNum_,getFoodNum_);
			}
		}
	}
}
