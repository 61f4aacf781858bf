/*
 * Lets the player choose how many units of one owned material to sell; the count runs from 0 up to
 * the smaller of the material's stock and a caller-given limit. OpenWindow stores the material,
 * starting count and limit. OpenSetup shows the name, icon and stock and sets which of plus and
 * minus are visible. The tap and long-press handlers wired in Start step the count and refresh the
 * buttons, while Update mirrors the count into its label. The OK button passes the material and
 * final count to selectNumDelegate_ from the close delegate; no price is shown.
 */
using UnityEngine;

/// <summary>
/// Window(鍛冶屋_素材売却個数選択) を操作します.
/// </summary>
public class CmpUISelectSellMaterialNumWindow : CmpUIWindow
{
	// 数値選択更新時のデリゲート.
	public delegate void OnSelectNumDelegate(AllInOneMaterialData _materialData, int _selectNum);
	
	//============================================================
	// メンバ変数.
	//============================================================
	/// <summary>labelItemName.</summary>
	public UILabel labelMaterialName_;
	
	/// <summary>spriteItemIcon.</summary>
	public UISprite spriteMaterialIcon_;
	
	/// <summary>labelHaveValueName(所持数値名ラベル).</summary>
	public UILabel labelHaveValueName_;
	
	/// <summary>labelSelectValueName(選択数値名ラベル).</summary>
	public UILabel labelSelectValueName_;
	
	/// <summary>objPlusButton(+ボタンオブジェクト).</summary>
	public GameObject objPlusButton_;
	
	/// <summary>objMinusButton(-ボタンオブジェクト).</summary>
	public GameObject objMinusButton_;
	
	/// <summary>tapMgrPlusButton(+ボタンの長押し判定機能).</summary>
	public CmpLongTapManager tapMgrPlusButton_;
	
	/// <summary>tapMgrMinusButton(-ボタンの長押し判定機能).</summary>
	public CmpLongTapManager tapMgrMinusButton_;
	
	//============================================================
	// 固定値.
	//============================================================
	/// <summary>prefabへのパス.</summary>
	public static readonly string PrefabPath = "Prefabs/Smithy/SelectSellMaterialNumWindow";
	
	/// <summary>非表示時の座標.</summary>
	static readonly Vector3 InvisibleAnchor = new Vector3(0.0f, 1000.0f, 0.0f);
	
	/// <summary>表示時の座標.</summary>
	static readonly Vector3 VisibleAnchor = new Vector3(0.0f, 0.0f, 0.0f);
	
	//============================================================
	// メンバ変数.
	//============================================================
	
	/// <summary>押下制御判定フラグ.</summary>
	bool isOverlap_ = false;
	
	/// <summary>素材データ.</summary>
	public AllInOneMaterialData materialData_ = null;
	
	/// <summary>選択素材個数.</summary>
	int selectNum_ = 0;
	
	/// <summary>最大数.</summary>
	int maxGoldSelectNum_ = 0;
	
	/// <summary>数値選択更新時のデリゲート.</summary>
	public OnSelectNumDelegate	selectNumDelegate_ = null;
	
	/// <summary>鍛冶屋メインシーンクラス</summary>
	public CmpSmithyScene scene_;
	
	/// <summary>デストロイ時のコンポーネント破棄処理.</summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		labelMaterialName_ = null;
		spriteMaterialIcon_ = null;
		labelHaveValueName_ = null;
		labelSelectValueName_ = null;
		objPlusButton_ = null;
		objMinusButton_ = null;
		tapMgrPlusButton_ = null;
		tapMgrMinusButton_ = null;
		materialData_ = null;
		selectNumDelegate_ = null;
		scene_ = null;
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
		// isOverlap_ is cleared after the base setup, which undoes the flag that the close and OK
		// handlers leave set.
		base.OpenSetup();
		
		// 状態フラグ初期化.
		isOverlap_ = false;
		
		// 素材アイコン画像切り替え.
		spriteMaterialIcon_.atlas = scene_.materialAtlas_;
		labelMaterialName_.text = materialData_.master_.name_;
		spriteMaterialIcon_.spriteName = materialData_.master_.iconName_;
		
		// 所持数表示.
		labelHaveValueName_.text = "" + materialData_.volume_;
		
		// Only the button visibility is set for the starting count; this window computes no gold
		// amount.
		UpdateButtons();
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
		
		// A short tap goes to the click handlers, which play a sound effect, and a long press goes
		// to the long-tapping handlers, which do not. Missing managers are skipped.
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
		// The count label is refreshed every frame, so the handlers never write it themselves.
		labelSelectValueName_.text = "" + selectNum_;
	}
	
	/// <summary>リソースの読み込み.</summary>
	public void Load()
	{
		// Do nothing.
	}
	
	/// <summary>ウィンドウ表示タスク.</summary>
	public void OpenWindow(AllInOneMaterialData _materialData, int _selectNum, int _maxSelectNum)
	{
		materialData_ = _materialData;
		selectNum_ = _selectNum;
		// The limit is kept separately from the stock, and both cap the count in the handlers.
		maxGoldSelectNum_ = _maxSelectNum;
		
		// ウィンドウを表示.
		transform.localPosition = VisibleAnchor;
		
		// UIの開封.
		Open();
	}
	
	/// <summary>非表示設定.</summary>
	public void SetHide()
	{
		// ウィンドウを非表示.
		transform.localPosition = InvisibleAnchor;
	}
	
	/// <summary>
	/// The plus button is shown only while the count is below both the stock and maxGoldSelectNum_;
	/// the minus button is shown while the count is above 0.
	/// </summary>
	void UpdateButtons()
	{
		// 最大数になってたら表示しない.
		if (selectNum_ < materialData_.volume_ && selectNum_ < maxGoldSelectNum_)
		{
			objPlusButton_.SetActive(true);
		}
		else
		{
			objPlusButton_.SetActive(false);
		}
		
		// 最小数になってたら表示しない.
		if (selectNum_ > 0)
		{
			objMinusButton_.SetActive(true);
		}
		else
		{
			objMinusButton_.SetActive(false);
		}
	}
	
	//============================================================
	// UIイベント.
	//============================================================
	
	/// <summary>数値ウィンドウ選択終了.</summary>
	public void OnClickCloseButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		// The flag is left set after Close, so further presses are ignored until the next
		// OpenSetup.
		isOverlap_ = true;

		// A no-op delegate discards any earlier one, so closing this way reports nothing.
		closeFinishDelegate_ = delegate()
		{
			// Do nothing.
			return;
		};
			
		Close();
	}
	
	/// <summary>数値ウィンドウ選択終了処理 => 数値を反映.</summary>
	public void OnClickOKButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// The delegate reads materialData_ and selectNum_ when it runs after close. With no
		// delegate assigned, OK just closes the window.
		closeFinishDelegate_ = delegate()
		{
			// コールバックを呼ぶ.
			if (selectNumDelegate_ != null)
			{
				// 売却か否かは呼出元でやる.
				selectNumDelegate_(materialData_, selectNum_);
			}
			return;
		};
		
		Close();
	}
	
	//============================================================
	// UIイベント.
	//============================================================

	/// <summary>売却個数の増加.</summary>
	public void OnClickPlusButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// When the next step would reach maxGoldSelectNum_, the long press is cancelled; for
		// example, with a limit of 4 at count 3, the press is cancelled and the count then becomes
		// 4.
		if (selectNum_ < maxGoldSelectNum_)
		{
			// 最大到達前に止める.
			if(selectNum_ + 1 >= maxGoldSelectNum_)
			{
				tapMgrPlusButton_.CancelLongTap();
			}
		}

		// 売却できる品数より選択数が少なかった場合増やす.
		if (selectNum_ < materialData_.volume_ && selectNum_ < maxGoldSelectNum_)
		{
			// The count steps up only while it is below both the stock and the limit.
			selectNum_ ++;
		}
		
		// ボタン表示の更新.
		UpdateButtons();	
		
		// タップSE再生.
		Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT));
		
		isOverlap_ = false;	
	}
	
	/// <summary>
	/// This is the long-press version of OnClickPlusButton: same cancel check and bounds, no sound
	/// effect.
	/// </summary>
	public void OnLongTappingPlusButton()
	{	
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		if (selectNum_ < maxGoldSelectNum_)
		{
			// 最大到達前に止める.
			if(selectNum_ + 1 >= maxGoldSelectNum_)
			{
				tapMgrPlusButton_.CancelLongTap();
			}
		}
		
		// 売却できる品数より選択数が少なかった場合増やす.
		if (selectNum_ < materialData_.volume_ && selectNum_ < maxGoldSelectNum_)
		{
			selectNum_ ++;
		}
		
		// ボタン表示の更新.
		UpdateButtons();	
		
		isOverlap_ = false;
	}
	
	/// <summary>売却個数の減少.</summary>
	public void OnClickMinusButton()
	{
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// 選択数が残っている場合減らす.
		if (selectNum_ > 0)
		{
			// The count never drops below 0.
			selectNum_ --; 
		}
		
		// ボタン表示の更新.
		UpdateButtons();	
		
		// タップSE再生.
		Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT));
		
		isOverlap_ = false;
	}
	
	/// <summary>
	/// This is the long-press version of OnClickMinusButton: same floor of 0, no sound effect.
	/// </summary>
	public void OnLongTappingMinusButton()
	{	
		// 押下中はなにもしない.
		if (isOverlap_)
		{
			return;
		}
		isOverlap_ = true;
		
		// 選択数が残っている場合減らす.
		if (selectNum_ > 0)
		{
			selectNum_ --; 
		}
		
		// ボタン表示の更新.
		UpdateButtons();	
		
		isOverlap_ = false;
	}
}
