/*
 * Lets the player pick how many of one piece of equipment to craft at the smithy, showing each
 * required material's stock and need and the total gold cost. OpenWindow stores the fitment data
 * and stock count, sets the count to 1, builds one material row per recipe entry and sets
 * makeMaxNum_ to the smallest stock-to-need quotient. OpenSetup fills the header, icon, name and
 * stock labels and then calls UpdateCreateCost. The plus and minus handlers, reached by button or
 * through the long-tap managers wired in Start, keep selectNum_ between 1 and makeMaxNum_ and
 * re-run UpdateCreateCost; Update copies selectNum_ into its label every frame. The create button
 * passes the fitment and count to the scene's check window through the close delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window(鍛冶屋_装備作成個数選択) を操作します.
/// </summary>
public class CmpUISelectCreateEquipNumWindow : CmpUIWindow
{
	//============================================================
	// メンバ変数.
	//============================================================
	/// <summary>鍛冶屋シーン管理クラス.</summary>
	public CmpSmithyScene scene_;

	/// <summary>labelHeaderTitle(ヘッダータイトルラベル).</summary>
	public UILabel labelHeaderTitle_;

	/// <summary>iconEquip(表示装備アイコン画像).</summary>
	public UISprite iconEquip_;

	/// <summary>labelEquipName(表示装備名ラベル).</summary>
	public UILabel labelEquipName_;

	/// <summary>labelHaveValueName(所持数値名ラベル).</summary>
	public UILabel labelHaveValueName_;

	/// <summary>labelSelectValueName(選択数値名ラベル).</summary>
	public UILabel labelSelectValueName_;

	/// <summary>objNecessaryMaterialListParent(必要素材一覧親オブジェクト).</summary>
	public GameObject objNecessaryMaterialListParent_;

	/// <summary>gridNecessaryMaterialList(必要素材一覧グリッド).</summary>
	public UIGrid gridNecessaryMaterialList_;

	/// <summary>scrollNecessaryMaterialList(必要素材一覧スクロールビュー).</summary>
	public UIScrollView scrollNecessaryMaterialList_;

	/// <summary>labelCostGold(必要ゴールドラベル).</summary>
	public UILabel labelCostGold_;

	/// <summary>buttonDone(装備作成確認ウィンドウへ切り替え).</summary>
	public UIButton buttonDone_;

	/// <summary>objPlusButton(+ボタンオブジェクト).</summary>
	public GameObject objPlusButton_;

	/// <summary>objMinusButton(-ボタンオブジェクト).</summary>
	public GameObject objMinusButton_;

	/// <summary>必要素材アイテム.</summary>
	List<CmpCreateEquipMaterialItem> necessaryMaterialItems_ = new List<CmpCreateEquipMaterialItem>();

	/// <summary>tapMgrPlusButton(+ボタンの長押し判定機能).</summary>
	public CmpLongTapManager tapMgrPlusButton_;

	/// <summary>tapMgrMinusButton(-ボタンの長押し判定機能).</summary>
	public CmpLongTapManager tapMgrMinusButton_;

	//============================================================
	// 固定値.
	//============================================================
	/// <summary>prefabへのパス.</summary>
	public static readonly string PrefabPath = "Prefabs/Smithy/SelectCreateEquipNumWindow";

	/// <summary>非表示時の座標.</summary>
	static readonly Vector3 InvisibleAnchor = new Vector3(0.0f, 1000.0f, 0.0f);

	/// <summary>表示時の座標.</summary>
	static readonly Vector3 VisibleAnchor = new Vector3(0.0f, 0.0f, 0.0f);

	/// <summary>装備名最大文字数.</summary>
	static readonly int EquipNameLineMaxLength = 12;

	//============================================================
	// メンバ変数.
	//============================================================
	/// <summary>押下制御判定フラグ.</summary>
	bool isOverlap_ = false;

	/// <summary>装備データ.</summary>
	public MasterFitmentData fitmentData_ = null;

	/// <summary>選択装備個数.</summary>
	int selectNum_ = 0;

	/// <summary>所持装備数.</summary>
	int stockNum_ = 0;

	/// <summary>所持素材数.</summary>
	private int[] materialStockNum_;

	/// <summary>作成に必要な素材数.</summary>
	private int[] materialNeedNum_;

	/// <summary>最大作成数.</summary>
	int makeMaxNum_ = 0;

	/// <summary>デストロイ時のコンポーネント破棄処理.</summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		scene_ = null;
		labelHeaderTitle_ = null;
		iconEquip_ = null;
		labelEquipName_ = null;
		labelHaveValueName_ = null;
		labelSelectValueName_ = null;
		// ClearNecessaryMaterialItems must run before the list is nulled, because it does nothing
		// on a null list and the spawned row objects would then stay alive.
		ClearNecessaryMaterialItems();
		necessaryMaterialItems_ = null;
		objNecessaryMaterialListParent_ = null;
		gridNecessaryMaterialList_ = null;
		scrollNecessaryMaterialList_ = null;
		labelCostGold_ = null;
		buttonDone_ = null;
		objPlusButton_ = null;
		objMinusButton_ = null;
		tapMgrPlusButton_ = null;
		tapMgrMinusButton_ = null;
		fitmentData_ = null;
	}

	/// <summary>起動時の初期設定処理.</summary>
	protected override void Awake()
	{
		base.Awake();

		// Do nothing.
	}

	/// <summary>開封前の初期設定.</summary>
	protected override void OpenSetup()
	{
		// isOverlap_ is reset after the base setup. The close handlers set it and never clear it,
		// so this reset is what lets a reopened window accept presses again.
		base.OpenSetup();

		// 状態フラグ初期化.
		isOverlap_ = false;

		// ウィンドウのヘッダータイトルを作成品名に変更.
		labelHeaderTitle_.text = fitmentData_.name_ + "をいくつ作りますか？";

		// 装備アイコンを変更.
		iconEquip_.atlas = scene_.materialAtlas_;
		// The sprite name comes from the fitment's imgName_ and is looked up in the scene's
		// material atlas assigned just above.
		iconEquip_.spriteName = fitmentData_.imgName_;

		// 装備名ラベルを変更.
		SetEquipName(fitmentData_.name_);

		// 所持数を数値用のテキストラベルに設定する.
		labelHaveValueName_.text = "" + stockNum_;

		// UpdateCreateCost writes each row's stock/need text and colour and the gold cost for the
		// current count. OpenWindow creates the rows with empty value text, so the real values
		// appear here.
		UpdateCreateCost();
	}

	/// <summary>開始処理.</summary>
	void Start()
	{
		// ウィンドウを非表示.
		transform.localPosition = InvisibleAnchor;

		// 開始直後に必ず一瞬表示される場合があるためアニメーションしない.
		if (tweenControl_)
		{
			tweenControl_.Skip(false);
		}

		// スクロールビュー操作開始時の処理を登録.
		scrollNecessaryMaterialList_.onDragStarted = onDragStarted;

		// A short tap goes to the click handlers, which play a sound effect, and a long press goes
		// to the long-tapping handlers, which do not. The null checks let the window work without
		// tap managers.
		if(tapMgrPlusButton_ != null)
		{
			tapMgrPlusButton_.longTappingDelegate_ = OnLongTappingPlusButton;
			tapMgrPlusButton_.tapDelegate_ = OnClickPlusButton;
		}
		
		if(tapMgrMinusButton_ != null)
		{
			tapMgrMinusButton_.longTappingDelegate_ = OnLongTappingMinusButton;
			tapMgrMinusButton_.tapDelegate_ = OnClickMinusButton;
		}
	}

	/// <summary>毎フレーム処理.</summary>
	void Update()
	{
		// The label is rewritten every frame, so the count handlers only change selectNum_ and
		// never touch this label.
		labelSelectValueName_.text = "" + selectNum_;
	}

	/// <summary>リソースの読み込み.</summary>
	public void Load()
	{
		// Do nothing.
	}

	/// <summary>ウィンドウ表示タスク.</summary>
	public void OpenWindow(MasterFitmentData _fitmentData, int _stockNum)
	{
		// A null fitment makes the call do nothing: the window stays where it is and is not
		// opened.
		if (_fitmentData != null)
		{
			fitmentData_ = _fitmentData;
			stockNum_ = _stockNum;
			// The count starts at 1 on every open, which is also the lower bound the minus
			// handlers keep.
			selectNum_ = 1;
			
			// ウィンドウを表示.
			transform.localPosition = VisibleAnchor;

			// 表示する素材アイテムを削除.
			ClearNecessaryMaterialItems();

			// 作成に必要な素材を生成してリストに設定する.
			if (fitmentData_.makeMaterial_ != null)
			{
				// 所持数、必要数を素材数と同じだけ確保.
				materialStockNum_ = new int[fitmentData_.makeMaterial_.Length];
				materialNeedNum_ = new int[fitmentData_.makeMaterial_.Length];
				// makeMaxNum_ starts at 999 and is lowered to the smallest stock/need quotient,
				// rounded down by integer division. For example, stock 7 need 3 gives 2 and stock
				// 10 need 2 gives 5, so makeMaxNum_ becomes 2. If any material has less than its
				// need, it becomes 0, the plus button stays hidden, and the count stays at 1.
				makeMaxNum_ = 999;

				// 一時保持用.
				string materialName = string.Empty;
				string materialValueName = string.Empty;
				string materialIconName = string.Empty;
				Color materialIconColor = CmpCreateEquipMaterialItem.NormalColor;

				// 必要素材表示アイテムを生成.
				for (int i = 0; i < fitmentData_.makeMaterial_.Length; i++)
				{
					// 素材IDからマスタデータを取得.
					MasterMaterialData materialData = scene_.GetMasterMaterialData(fitmentData_.makeMaterial_[i].id_);
					
					// 素材名設定.
					materialName = "" + materialData.name_;

					// 素材アイコン名.
					materialIconName = "" + materialData.iconName_;

					// 所持数/必要数の文字列設定.
					materialStockNum_[i] = scene_.GetMaterialStockVolume(fitmentData_.makeMaterial_[i].id_);
					// The stock and need arrays use the same index as makeMaterial_, and
					// UpdateCreateCost reads them by that index.
					materialNeedNum_[i] = fitmentData_.makeMaterial_[i].num_;

					// 作成可能個数制限.
					int volume = materialStockNum_[i] / materialNeedNum_[i];
					if (volume < makeMaxNum_)
					{
						makeMaxNum_ = volume;
					}

					// 生成してリソースを読み込む.
					GameObject obj = (GameObject)Instantiate(Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default,CmpCreateEquipMaterialItem.PrefabPath), Vector3.zero, Quaternion.identity);

					// 生成した各オブジェクトを親の下に移動.
					obj.transform.parent = objNecessaryMaterialListParent_.transform;

					// ローカル座標の調整.
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					// Rows are numbered by list position with four digits, so the third row added
					// is named NecessaryMaterialItem_0002.
					obj.transform.name = "NecessaryMaterialItem_" + string.Format("{0:0000}", necessaryMaterialItems_.Count);

					// 素材表示項目オブジェクトの取得.
					CmpCreateEquipMaterialItem materialItem = obj.GetComponent<CmpCreateEquipMaterialItem>();

					// 表示データ更新.
					if (materialItem)
					{
						// At this point the value text is empty and the colour is normal;
						// UpdateCreateCost later sets both through UpdateValueData. Rows are added
						// in recipe order because UpdateCreateCost indexes necessaryMaterialItems_
						// with the material index.
						materialItem.SetData(materialName, materialValueName, materialIconColor, materialIconName, scene_);
						
						// 生成した必要素材オブジェクトをリストに追加する.
						necessaryMaterialItems_.Add(materialItem);
					}
				}

				// 素材一覧は綺麗に移動していないためグリット位置更新.
				gridNecessaryMaterialList_.enabled = true;
				// Enabling the grid and calling Reposition lays out the newly parented rows, which
				// were all placed at the local origin.
				gridNecessaryMaterialList_.Reposition();
			}

			// UIの開封.
			Open();
		}
	}

	/// <summary>非表示設定.</summary>
	public void SetHide()
	{
		// ウィンドウを非表示.
		transform.localPosition = InvisibleAnchor;
	}

	/// <summary>作成ゴールド再表示.</summary>
	void UpdateCreateCost()
	{
		// The plus/minus visibility is refreshed first, then the cost and the material rows are
		// recomputed from selectNum_.
		UpdateButtons();

		// The done button is enabled here and disabled in the loop below if any material is short
		// for the chosen count.
		buttonDone_.isEnabled = true;

		int createCost = 0;
		if (fitmentData_ != null)
		{
			// The gold cost is the unit price times the count; for example, price 150 at count 3
			// gives 450. The cost stays 0 when no fitment is set.
			createCost += fitmentData_.price_ * selectNum_;
		}

		labelCostGold_.text = "" + createCost;
		
		string materialValueName = string.Empty;
		Color materialIconColor = CmpCreateEquipMaterialItem.NormalColor;
		for (int i = 0; fitmentData_.makeMaterial_ != null && i < fitmentData_.makeMaterial_.Length; i++)
		{
			// The need scales with the count. With need 3 and stock 7, count 2 needs 6 and the row
			// stays normal, while count 3 needs 9, so the row turns gray and the done button is
			// disabled.
			int needNum = materialNeedNum_[i] * selectNum_;
			if (materialStockNum_[i] < needNum)
			{
				buttonDone_.isEnabled = false;
				materialIconColor = Color.gray;
			}
			else
			{
				materialIconColor = CmpCreateEquipMaterialItem.NormalColor;
			}
			// The row text combines the stock and the total need through the format string from
			// SmithyData.Statics.
			materialValueName = string.Format(SmithyData.Statics.NECESSARY_MATERIAL_VALUE_ORANGE, materialStockNum_[i], needNum);
			necessaryMaterialItems_[i].UpdateValueData(materialValueName, materialIconColor);
		}
	}
	
	/// <summary>
	/// The plus button is shown only below makeMaxNum_ and the minus button only above 1, matching
	/// the bounds the handlers enforce.
	/// </summary>
	void UpdateButtons()
	{
		// 最大数になってたら表示しない.
		if (selectNum_ < makeMaxNum_)
		{
			objPlusButton_.SetActive(true);
		}
		else
		{
			objPlusButton_.SetActive(false);
		}

		// 最小数になってたら表示しない.
		if (selectNum_ > 1)
		{
			objMinusButton_.SetActive(true);
		}
		else
		{
			objMinusButton_.SetActive(false);
		}
	}

	/// <summary>表示素材アイテムリストの削除.</summary>
	public void ClearNecessaryMaterialItems()
	{
		// Destroys each row's GameObject and empties the list. Null entries are skipped, and a
		// null list is left alone.
		if (necessaryMaterialItems_ != null)
		{
			foreach (var materialItem in necessaryMaterialItems_)
			{
				if (materialItem != null)
				{
					Destroy(materialItem.gameObject);
				}
			}
			necessaryMaterialItems_.Clear();
		}
	}

	/// <summary>装備名ラベルの設定.</summary>
	void SetEquipName(string _name)
	{
		// Names of 12 characters or fewer are used unchanged. Longer names get one line break
		// before the 13th character, so a 20-character name becomes 12 characters, a newline and
		// the remaining 8.
		string setLabelName = _name;

		// 装備名を確認.
		if (EquipNameLineMaxLength < _name.Length)
		{
			setLabelName = string.Empty;
			// ラベルの横幅を超過している装備名の場合.
			for (int i = 0; i < _name.Length; i++)
			{
				// 最大文字数に達したら改行を追加.
				if (i == EquipNameLineMaxLength)
				{
					setLabelName += "\n";
				}
				setLabelName += _name[i];
			}
		}

		// 装備名を設定.
		labelEquipName_.text = setLabelName;
	}

	//============================================================
	//_ CollBacks.
	//============================================================

	/// <summary>スクロールビュー操作開始時の処理.</summary>
	void onDragStarted()
	{
		// Do nothing.
	}

	//============================================================
	// UIイベント.
	//============================================================

	/// <summary>装備作成個数選択終了.</summary>
	public void OnClickCloseButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		// The flag stays set after Close, which blocks every other handler in this window until
		// OpenSetup clears it on the next open.
		isOverlap_ = true;

		// A no-op delegate replaces any delegate set earlier, so closing this way opens nothing
		// afterwards.
		closeFinishDelegate_ = delegate()
		{
			// Do nothing.
			return;
		};
			
		Close();
	}

	/// <summary>装備作成個数選択終了.</summary>
	public void OnClickStopButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// This behaves exactly like OnClickCloseButton: it sets a no-op delegate and closes.
		closeFinishDelegate_ = delegate()
		{
			// Do nothing.
			return;
		};
			
		Close();
	}

	/// <summary>装備作成確認ウィンドウオープン.</summary>
	public void OnClickCreateButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// 装備作成確認ウィンドウオープン.
		closeFinishDelegate_ = delegate()
		{
			// The fitment and count are read when the delegate runs, so the check window gets the
			// values current at that moment.
			scene_.checkCreateEquipNumWindow_.OpenWindow(fitmentData_, selectNum_);
			return;
		};
		
		Close();
	}

	/// <summary>作成品数の増加.</summary>
	public void OnClickPlusButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		// If a close handler has left the flag set, presses are ignored; otherwise the flag is set
		// and cleared within this call.
		isOverlap_ = true;

		// 作成できる品数より選択数が少なかった場合増やす.
		if (selectNum_ < makeMaxNum_)
		{
			// The count is capped at makeMaxNum_. At the cap, the call still recomputes the cost
			// and plays the sound.
			selectNum_ ++;
		}

		// 作成ゴールドの再計算.
		UpdateCreateCost();	

		// タップSE再生.
		Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT));

		isOverlap_ = false;	
	}

	/// <summary>
	/// This is the long-press version of OnClickPlusButton, registered on tapMgrPlusButton_ in
	/// Start. It uses the same step and bound but plays no sound effect.
	/// </summary>
	public void OnLongTappingPlusButton()
	{	
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;

		// 作成できる品数より選択数が少なかった場合増やす.
		if (selectNum_ < makeMaxNum_)
		{
			selectNum_ ++;
		}

		// 作成ゴールドの再計算.
		UpdateCreateCost();	

		isOverlap_ = false;
	}

	/// <summary>作成品数の減少.</summary>
	public void OnClickMinusButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;

		// 作成できる品数より選択数が多かった場合減らす.
		if (selectNum_ > 1)
		{
			// The count never goes below 1, so at least one item is always selected.
			selectNum_ --; 
		}

		// 作成ゴールドの再計算.
		UpdateCreateCost();	

		// タップSE再生.
		Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT));

		isOverlap_ = false;
	}

	/// <summary>
	/// This is the long-press version of OnClickMinusButton, with the same lower bound of 1 and no
	/// sound effect.
	/// </summary>
	public void OnLongTappingMinusButton()
	{	
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;

		// 作成できる品数より選択数が多かった場合減らす.
		if (selectNum_ > 1)
		{
			selectNum_ --; 
		}

		// 作成ゴールドの再計算.
		UpdateCreateCost();	
		
		isOverlap_ = false;
	}
}
