/*
 * Drives the gacha top screen. _Start hooks up the scroll arrows and runs _Connection, which
 * fetches the gacha list, loads the banner sprites, builds one CmpGatshaItem per gacha still in
 * its period, and then picks the starting tab and page from the "Gatsha" intent or from item
 * priority. Every item of every tab lives in the single gatshaItems_ list. Switching tabs shows
 * only the matching items and renames them "0", "1", …, and the centering callback and arrow
 * navigation parse those names back as indexes. _ExeGatshaResult runs a draw, saves the current
 * tab and page to the intent, and loads the result scene. Tutorial mode walks through the
 * TutorialScene steps through callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dialog;
using API;

/// <summary>
/// ガチャトップ.
/// _Awake通信→_Start主処理
/// </summary>
public class CmpGatshaSceneMain : CmpBaseScene, DialogCallbackListener
{
	/// <summary>
	/// ページ遷移.
	/// </summary>
	private enum TopTab
	{
		/// <summary>
		/// The int value of each member indexes objTopTabs_ and is compared with
		/// CmpGatshaItem.GathaType (Normal, Event, Limit), so the order must line up with both.
		/// TapTopTab also matches tab GameObject names against these member names.
		/// </summary>
		Normal,
		Rare,
		Limit
	}
	/// <summary>
	/// チュートリアルシーン遷移
	/// </summary>
	private enum TutorialScene
	{
		/// <summary>
		/// Steps advance by incrementing the enum value, so the declaration order is the tutorial
		/// order.
		/// </summary>
		Scenario,
		OnePlayTap,
		YesTap,
		End,
	}
	

	/// <summary>
	/// プロフィールフッター.
	/// </summary>
	public CmpFooterMenu cmpFooter_;
	/// <summary>
	/// ガチャアイテム化Prefab.
	/// </summary>
	public GameObject preGatshaItem_;
	/// <summary>
	/// 中セクション.
	/// </summary>
	public GameObject objMainWindow_;
	/// <summary>
	/// トップセクション.
	/// </summary>
	public GameObject objTopTab_;
	/// <summary>
	/// トップセクションタブ.
	/// </summary>
	public GameObject[] objTopTabs_;
	/// <summary>
	/// 右へ進むマーク.
	/// </summary>
	public CmpHuntingPartyArrow cmpScrollArrow_;
	/// <summary>
	/// 期間限定タブ.
	/// </summary>
	public GameObject[] objTopLimitTabs_;

	private UIScrollView scrollView_;
	private UIDragScrollView dragScrollView_;
	private UIGrid grid_;
	private UICenterOnChild centerOnChild_;
	
	/// <summary>
	/// Holds the items of all tabs in creation order: Normal, then Event, then Limit, each group
	/// sorted by sort_. It stays null until CreateItemList runs, which _Update checks.
	/// </summary>
	private List<CmpGatshaItem> gatshaItems_;

	/// <summary>
	/// Index of the centered item within the current tab, parsed from the item's name.
	/// </summary>
	private int nowDrawGatshaIndex_;
	private TopTab nowTopTab_;
	/// <summary>
	/// 初めの画面位置を固定.
	/// </summary>
	private int firstGatshaId_;
	/// <summary>
	/// Zero-based page within the Limit tab. It is stored in the intent plus one.
	/// </summary>
	private int nowGathaPage_;
	
	/// <summary>
	/// 現在時間.
	/// </summary>
	public long nowTime_{ get; private set;}

	private FadeManager fadeManager_;

	private Dictionary<string, Sprite> bannerSprite_;

	/// <summary>
	/// エラー発生用Dialog
	/// </summary>
	private DialogItem dialogItem_;
	/// <summary>
	/// Chooses the dialog text and, on dismissal, which scene is loaded.
	/// </summary>
	private int errorCode_;
	
	/// <summary>
	/// チュートリアルオブジェクト.
	/// </summary>
	public GameObject objTutorial_;
	/// <summary>
	/// チュートリアルを行っているか.
	/// </summary>
	private bool tutorialFlag_;
	/// <summary>
	/// シナリオ遷移.
	/// </summary>
	private TutorialScene tutorialScene_;
	/// <summary>
	/// 一時保管の精霊の石量.
	/// </summary>
	private int backSetStoneNum_;

	/// <summary>
	/// 初期化処理<通信より前に読み込みが動く処理.
	/// </summary>
	public override void _Awake()
	{
		fadeManager_ = Singleton<FadeManager>.instance;

		// These child paths must exist in the prefab. Later methods use these components without
		// null checks.
		scrollView_ = objMainWindow_.transform.FindChild("Scroll View").GetComponent<UIScrollView>();
		grid_ = scrollView_.transform.FindChild("Grid").GetComponent<UIGrid>();
		dragScrollView_ = objMainWindow_.transform.Find("Panel/draggable").GetComponent<UIDragScrollView>();
		centerOnChild_ = grid_.GetComponent<UICenterOnChild>();
		nowTime_ = 0L;
	}
	public override void _OnDestroy()
	{
		if (gatshaItems_ != null)
		{
			gatshaItems_.Clear();
			gatshaItems_ = null;
		}
		if (bannerSprite_ != null)
		{
			bannerSprite_.Clear();
			bannerSprite_ = null;
		}
		if(objTopTabs_ != null)
		{
			for(int i=0;i<objTopTabs_.Length;i++)
			{
				objTopTabs_[i] = null;
			}
		}
		if(objTopLimitTabs_ != null)
		{
			for(int i=0;i<objTopLimitTabs_.Length;i++)
			{
				objTopLimitTabs_[i] = null;
			}
		}

		fadeManager_ = null;
	}
	/// <summary>
	/// 開始処理<通信後以降の処理.
	/// </summary>
	public override void _Start()
	{
        // The right and left arrows move the centered item by one index within the current tab.
        cmpScrollArrow_.SetTouchDelegate( new CmpHuntingPartyArrow.ArrowTouchDelegate( TapRightArrow ), new CmpHuntingPartyArrow.ArrowTouchDelegate( TapLeftArrow ) );
		StartCoroutine(_Connection());
	}
	/// <summary>
	/// 精霊の石量が変わっていれば表示を更新.
	/// </summary>
	public override void _Update()
	{
		// SetStone walks gatshaItems_, so nothing is refreshed until _Connection has built the
		// list.
		if (gatshaItems_ != null)
		{
			int stone = Singleton<UserDataManager>.instance.SpiritStone;
			if (backSetStoneNum_ != stone)
			{
				SetStone();
			}
		}
	}
	/// <summary>
	/// 通信等読みこみ系
	/// </summary>
	/// <returns>The connection.</returns>
	public IEnumerator _Connection()
	{
		ShowLoadingDialog();
		yield return null;
		
		// Reaches 2 only after both the list has arrived and the banners have loaded. Banner
		// loading starts inside the list callback because it needs the list. If the request fails
		// and is not retried, the counter never rises and the loop keeps waiting.
		int isConnectFin = 0;
		GashaponData[] gashas = null;
		GetGatshaList((GashaponData[] _gashas) => {
			gashas = _gashas;
			isConnectFin++;
			StartCoroutine(_LoadGatshaBanner(() => {isConnectFin++;}, gashas));
		});
		while (isConnectFin < 2)
		{
			yield return null;
		}
		CreateItemList(gashas);
		
		IntentManager intentManager = Singleton<IntentManager>.instance;
		// A missing intent is created and registered, then fetched again from the manager so later
		// writes go to the stored instance.
		IntentManager.Intent intent = intentManager.getIntent("Gatsha");
		if(intent == null)
		{
			intent = new IntentManager.Intent();
			intentManager.putIntent("Gatsha", intent);
			intent = intentManager.getIntent("Gatsha");
		}

		// Reset right after reading so the page request applies only to this visit.
		int firstPage = intent.getInt( "FirstPage", 0 );
		intent.putInt("FirstPage", 0);
		TopTab firstTab = TopTab.Rare;
		// Stored as tab value plus one, so 0 means unset. 1–3 map to Normal, Rare and Limit.
		int firstIndex = intent.getInt("FirstTab", 0);
		if( firstIndex >= 1 && firstIndex <= 3 ) 
		{
			firstTab = (TopTab)(firstIndex - 1 );
		}
		else if (  Singleton<UserDataManager>.instance.IsTutorial() && Singleton<UserDataManager>.instance.tutorial.State == TutorialState.State_19 )
		{
			print( "チュートリアルによるページ固定" );
			firstTab = TopTab.Rare;
		}
		else 
		{
			print( "通常遷移によるpriority準拠のページ設定" );
			// Picks the first item with the strictly highest priority above 0. firstPage becomes
			// its 1-based position among items of the same type. Example: Event items with
			// priorities 5 then 7 give rarePagePos 1 then 2, so firstPage=2 and the tab is Rare.
			// Only the Limit branch below reads firstPage.
			int tempPriority = 0;
			int listPos = -1;
			int normalPagePos = 0;
			int rarePagePos = 0;
			int limitedPagePos = 0;
			for(int i=0; i< gatshaItems_.Count;i++)
			{
				switch(gatshaItems_[i].gatshaData.type_)
				{
				case GashaponData.TYPE.Normal:normalPagePos++;break;
				case GashaponData.TYPE.Limited:limitedPagePos++;break;
				case GashaponData.TYPE.Event:rarePagePos++;break;
				}

				var priority = gatshaItems_[i].gatshaData.priority_;
				if( priority > tempPriority )
				{
					tempPriority = priority;
					listPos = i;
					switch(gatshaItems_[i].gatshaData.type_)
					{
					case GashaponData.TYPE.Normal:firstPage=normalPagePos;break;
					case GashaponData.TYPE.Limited:firstPage=limitedPagePos;break;
					case GashaponData.TYPE.Event:firstPage=rarePagePos;break;
					}
				}
			}
			if (listPos != -1)
			{
				int typePos = (int)TopTab.Rare;
				switch(gatshaItems_[listPos].gatshaData.type_)
				{
				case GashaponData.TYPE.Normal: typePos = (int)TopTab.Normal; break;
				case GashaponData.TYPE.Limited: typePos = (int)TopTab.Limit; break;
				case GashaponData.TYPE.Event: typePos = (int)TopTab.Rare; break;
				}
				firstTab = (TopTab)typePos;
			}
		}
		
		firstGatshaId_ = intent.getInt("FirstId", -1);
		intent.putInt("FirstTab", 0);
		intent.putInt("FirstId", -1);
		nowDrawGatshaIndex_ = 0;

		// If the chosen tab has no items, try Rare, Normal, then Limit. If none is active,
		// firstTab is left unchanged.
		if (objTopTabs_[(int)firstTab].activeSelf == false)
		{
			TopTab[] tabs = {TopTab.Rare, TopTab.Normal, TopTab.Limit};
			foreach (TopTab tab in tabs)
			{
				if (objTopTabs_.Length <= (int)tab) continue;
				if (objTopTabs_[(int)tab].activeSelf)
				{
					firstTab = tab;
					break;
				}
			}
		}
		
		// The Limit tab is entered through one of its page tabs. firstPage is converted from
		// 1-based to 0-based and clamped: 0 or 1 gives 0, and 3 with two page tabs gives 1.
		if (firstTab != TopTab.Limit)
		{
			TapTopTab(objTopTabs_[(int)firstTab], true);
		}
		else
		{
			int pagePos = firstPage;
			if (pagePos > 0) pagePos -= 1;
			if (pagePos >= objTopLimitTabs_.Length) pagePos = objTopLimitTabs_.Length - 1;
			TapTopTab(objTopLimitTabs_[pagePos], true);
		}
		
		// 持ちマートコイン現時点で更新
		SetFriendPoint();
		SetStone();
		
		if ( Singleton<UserDataManager>.instance.IsTutorial() && Singleton<UserDataManager>.instance.tutorial.State == TutorialState.State_19)
		{
			StartTutorial();
		}
		
		// 通信後待ち
		yield return null;
		// Waits a frame before closing the loading dialog.
		DismissLoadingDialgog( null );

		PlaySceneBGM(1.0f);
	}
	/// <summary>
	/// ガチャリスト取得
	/// </summary>
	/// <param name="_load">確定時処理</param>
	void GetGatshaList(System.Action<GashaponData[]> _load)
	{
		// On success the server time is stored before _load runs, so CreateItemList filters with
		// it. On failure an error dialog opens, and only its positive button shows the loading
		// dialog again and retries with the same callback.
		GashaponData[] gashas = null;
		Singleton<Connector>.instance.GetGashapons( _res => {
			if (_res.isSuccess())
			{
				gashas = _res.ReadGashapons();
				nowTime_ = _res.resultInfo_.set_time_;
				_load.Invoke(gashas);
			}else {
				Singleton<Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (DialogButtonType _type) => {
					if (_type == DialogButtonType.Positive) {
						ShowLoadingDialog();
						GetGatshaList(_load);
					}
				}, false);
			}
		});
	}
	/// <summary>
	/// バナーの画像を読み取る関数.
	/// </summary>
	/// <param name="_load">読み込み完了時処理</param>
	/// <param name="_gasha">Gasha.</param>
	IEnumerator _LoadGatshaBanner(System.Action _load, GashaponData[] _gasha)
	{
		// バナーのスプライトを取る.
		bannerSprite_ = new Dictionary<string, Sprite>();
		// Recreated on each call, so earlier sprites are dropped.
		string bundleName = "gacha/";
		for(int i=0; i< _gasha.Length; i++) 
		{
			if (_gasha [i].bannerName_ == null)
			{
				continue;
			}
			// bannerName_ may hold several comma-separated names. The ContainsKey check loads each
			// name only once across all gachas.
			string [] imgNames = GetBannerNames( _gasha[i].bannerName_ );

			foreach( string imgName in imgNames) 
			{
				if (imgName == null)
				{
					continue;
				}
				if (bannerSprite_.ContainsKey( imgName ))
				{
					continue;	
				}
				// Waits for the bundle, takes the sprite, then unloads the bundle. A missing
				// sprite is still stored as null under its key and logged, so CreateItem later
				// passes null for it.
				yield return Singleton<AssetManager>.instance.StartCoroutine(Singleton<AssetManager>.instance.LoadCoroutine(bundleName + imgName));

				bannerSprite_ [imgName] = Singleton<AssetManager>.instance.GetAssetFromBundle<Sprite>(bundleName + imgName, imgName);
				Singleton<AssetManager>.instance.UnloadAssetBundle(bundleName + imgName);
				if (bannerSprite_[imgName] == null)
				{
					TraceLogUtility.Log("[!] null asset: " + bundleName + imgName + "/" + imgName);
				}
			}
		}
		
		_load.Invoke();
	}
	/// <summary>
	/// ガチャ処理
	/// </summary>
	public IEnumerator _ExeGatshaResult()
	{
		ShowLoadingDialog();

		yield return null;
		
		// Set only on success. On an error the coroutine keeps waiting and never loads the result
		// scene, and the error dialog's dismissal changes scene instead.
		bool isConnectFin = false;
		// ガチャ
		StartCoroutine(GameObject.Find("UI Root").GetComponentInChildren<CmpGatshaConfirmationWindow>()._ExeGatshaResult((int _error) =>
		{
			if (_error == -1)
			{
				IntentManager intentManager = Singleton<IntentManager>.instance;
				IntentManager.Intent intent = intentManager.getIntent("Gatsha");
				if(intent == null)
				{
					intent = new IntentManager.Intent();
					intentManager.putIntent("Gatsha", intent);
					intent = intentManager.getIntent("Gatsha");
				}
				// Passed on to the next scene.
				intent.putBool("TutorialFlag", tutorialFlag_);

				if (!tutorialFlag_)
				{
					// Saved plus one so _Connection can treat 0 as unset and restore this tab and
					// page on return.
					intent.putInt( "FirstTab", (int)nowTopTab_ + 1 );
					intent.putInt( "FirstPage", nowGathaPage_ + 1 );
				}

				if(tutorialFlag_)
				{
					TutorialStatusNoApiUpdate();
					// Moves the tutorial to its next step after the draw succeeds.
					tutorialScene_ = tutorialScene_ + 1;
					SetTutorialScene();

				}

				isConnectFin = true; 
			}
			else {
				OpenErrorWindow(_error);
			}
		} ) );



		while (!isConnectFin)
		{
			yield return null;
		}
		
		// データのせめぎ合い対策
		yield return null;

		DismissLoadingDialgog( null );

		yield return null;

		Singleton<SoundManager>.instance.StopBGM(1f);

		Singleton<FadeManager>.instance.sceneFadeOutOptional_ = true;
		Singleton<FadeManager>.instance.LoadLevel("GatshaResultScene");

	}
	/// <summary>
	/// マートコインセット.
	/// </summary>
	void SetFriendPoint()
	{
		// 共通化のため
		int mart = Singleton<UserDataManager>.instance.FriendPoint;
		// Defaults to 200 when no friend-point gacha exists. Otherwise it takes cost_one_ of the
		// last such gacha in the list. mart / cost is the number of single draws affordable, shown
		// as the tab badge count: 450 with cost 200 gives 2. At 0 the sprite name is cleared to
		// hide the badge.
		int cost = 200;
		
		for(int i=0;i<gatshaItems_.Count;i++)
		{
			if (gatshaItems_[i].gatshaData.cost_type_ == GashaponData.COSTTYPE.FriendPoint)
			{
				gatshaItems_[i].SetFriendPoint(mart);
				cost = gatshaItems_[i].gatshaData.cost_one_;
			}
		}
		
		CmpPresentBoxTopTabNotification count = objTopTab_.GetComponentInChildren<CmpPresentBoxTopTabNotification>();
		if (mart / cost == 0)
		{
			count.gameObject.GetComponent<UISprite>().spriteName = string.Empty; // 非表示
		}
		else
		{
			count.gameObject.SetActive(true);
		}
		count.SetData(mart / cost);
	}
	/// <summary>
	/// 精霊の石セット
	/// </summary>
	void SetStone()
	{
		int stone = Singleton<UserDataManager>.instance.SpiritStone;
		for(int i=0;i<gatshaItems_.Count;i++)
		{
			if (gatshaItems_[i].gatshaData.cost_type_ == GashaponData.COSTTYPE.Stone)
			{
				gatshaItems_[i].SetStone(stone);
			}
		}

		// Remembered so _Update refreshes only when the stone count changes.
		backSetStoneNum_ = stone;
	}
	/// <summary>
	/// エラーダイアログ表示.
	/// </summary>
	private void OpenErrorWindow(int _error)
	{
		// 画面起動中のLoadingDialog削除.
		DismissLoadingDialgog(null);
		
		// エラー種類
		errorCode_ = _error;
		// -2 and any unlisted code share the generic message. Each dialog passes this as its
		// listener, so dismissal reaches OnDismissDialog.
		switch (errorCode_)
		{
		case -2:
		default:
			// エラー発生
			dialogItem_ = DialogManager.CreateDialog( "ガチャ", string.Empty, "通信エラーが発生しました。\nタイトルへ戻ります。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
			break;
		case 8003:
			dialogItem_ = DialogManager.CreateDialog( "ガチャ", string.Empty, "現在このガチャの期間外です。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
			break;
		case 8008:
			dialogItem_ = DialogManager.CreateDialog( "ガチャ", string.Empty, "初回状態が不正です。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
			break;
		}
		
		if(dialogItem_ != null)
		{
			dialogItem_.Show();
		}
	}
	/// <summary>
	/// DialogItemボタンリアクション.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_type">Type.</param>
	public bool OnClickDialog(int _id,  DialogButtonType _type)
	{
		if (_type == DialogButtonType.Positive)
		{
			
		}
		// Returns true for every button. Scene changes are handled in OnDismissDialog.
		return true;
	}
	/// <summary>
	/// Raises the dismiss dialog event.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	public void OnDismissDialog(int _id)
	{
		if(dialogItem_ == null)
		{
			return;
		}
		// Reacts only to the positive button of the dialog this class opened. 8003 (out of period)
		// returns home, and every other code returns to the title. The field is cleared so a later
		// dismissal does nothing.
		if( dialogItem_.lastButtonType_ == DialogButtonType.Positive && dialogItem_.id_ == _id) 
		{
			
			if(errorCode_ == 8003)
			{
				Singleton<FadeManager>.instance.LoadLevel("HomeScene");
			}
			else {
				Singleton<FadeManager>.instance.LoadLevel("TitleScene");
			}
			dialogItem_ = null;
		}
	}

	/// <summary>
	/// ガチャアイテム化.
	/// </summary>
	/// <param name="_gasha">Gasha.</param>
	void CreateItemList(GashaponData[] _gasha)
	{
		gatshaItems_ = new List<CmpGatshaItem>();


		ArrayList normal = new ArrayList();
		ArrayList limit = new ArrayList();
		ArrayList rare = new ArrayList();

		// Gachas whose end time has passed at server time, or local time if none was received, are
		// skipped.
		var nowTime = System.DateTime.Now;
		if (nowTime_ != 0) nowTime = CommonUtility.UnixToDate(nowTime_);

		// 表示可能なガチャを取得(期間外のガチャを除外できるなら
		for (int i = 0; i < _gasha.Length; i++)
		{
			if (_gasha[i] == null) continue;
			if (_gasha[i].available_end_ != null)
			{
				if (nowTime > _gasha[i].available_end_) continue;
			}

			// Any type other than Normal or Event goes to the limited group.
			if (_gasha[i].type_ == GashaponData.TYPE.Normal)
			{
				normal.Add(_gasha[i]);
			}
			else if (_gasha[i].type_ == GashaponData.TYPE.Event)
			{
				rare.Add(_gasha[i]);
			}
			else
			{
				limit.Add(_gasha[i]);
			}
		}

		// 配列に変換
		var normalGasha = CommonUtility.ListToArray<GashaponData>( normal );
		var rareGasha = CommonUtility.ListToArray<GashaponData>( rare );
		var limitGasha = CommonUtility.ListToArray<GashaponData>( limit );
		
		// 並び順を修正
		Array.Sort(normalGasha, new Sort_ID());
		Array.Sort(rareGasha, new Sort_ID());
		Array.Sort(limitGasha, new Sort_ID());
		
		// This order sets the order of gatshaItems_, which the priority page count in _Connection
		// walks.
		CreateItem(normalGasha, CmpGatshaItem.GathaType.Normal);
		CreateItem(rareGasha, CmpGatshaItem.GathaType.Event);
		CreateItem(limitGasha, CmpGatshaItem.GathaType.Limit);
	}

	/// <summary>
	/// ガチャ配列をオブジェクトにする.
	/// </summary>
	/// <param name="_gatha">Gatha.</param>
	void CreateItem(GashaponData[] _gatha, CmpGatshaItem.GathaType _type)
	{
		// A single item goes under objMainWindow_ instead of the grid. With zero items the loop
		// never runs, so the null parent is not used.
		GameObject parent = null;
		if (_gatha.Length == 1)
		{
			parent = objMainWindow_;
		}
		else if (_gatha.Length > 1)
		{
			parent = grid_.gameObject;
		}
		
		for (int i = 0; i < _gatha.Length; i++)
		{
			GameObject obj = NGUITools.AddChild(parent, preGatshaItem_);
			
			gatshaItems_.Add(obj.GetComponent<CmpGatshaItem>());
			gatshaItems_[gatshaItems_.Count - 1].SetData(this, _gatha[i], _type);
			
			
			// バナー名を分裂させる.
			string[] bannerNames = GetBannerNames( _gatha[i].bannerName_);
			ArrayList banners = new ArrayList();
			if (bannerNames != null)
			{
				foreach( string bannerName in bannerNames) {
					Sprite banner = null;
					if (bannerSprite_.ContainsKey(bannerName))
					{
						banner = bannerSprite_[bannerName];
					}

					banners.Add(banner);
				}
			}
			// 画像をセットする.
			gatshaItems_[gatshaItems_.Count - 1].SetBanner(CommonUtility.ListToArray<Sprite>(banners));

			// The grid is laid out once, after the last item, and only when there are several.
			if (i > 0 && i == _gatha.Length - 1)
			{
				grid_.Reposition();
			}
		}
		// A top tab is shown only if its type has at least one item.
		if (_gatha.Length == 0)
		{
			objTopTabs_[(int)_type].SetActive(false);
		}
		else
		{
			objTopTabs_[(int)_type].SetActive(true);
		}

		// One page tab per limited gacha, up to the array length. With 2 limited gachas and 3 page
		// tabs, the first two are shown.
		if (_type == CmpGatshaItem.GathaType.Limit)
		{
			for(int i=0;i<objTopLimitTabs_.Length;i++)
			{
				if(_gatha.Length > i)
				{
					objTopLimitTabs_[i].SetActive(true);
				}else {
					objTopLimitTabs_[i].SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// 現在のトップタブでの表示.
	/// </summary>
	/// <param name="_tab">Tab.</param>
	void SetTopTabGatshaItem(TopTab _tab, bool _isScrollAnime, int _firstPage)
	{
		// Walks every item. Matching ones are activated and renamed to their running count. Those
		// names are the index keys read by OnObjectCenter, the arrow handlers and
		// GetIndexGatshaItem.
		Transform moveCenterItem = null;
		int itemCount = 0;

		if (gatshaItems_ != null)
		{
			for (int i = 0; i < gatshaItems_.Count; i++)
			{
				if ((int)gatshaItems_[i].type == (int)_tab)
				{
					// 最初の一個か指定ページ
					if(itemCount == 0 || itemCount == _firstPage)
					{
						//初回アニメーションの場所を指定する.
						moveCenterItem = gatshaItems_[i].transform;
					}
					if (firstGatshaId_ != -1 && gatshaItems_[i].gatshaData.id_ == firstGatshaId_)
					{
						//初回アニメーションの場所を指定する.
						moveCenterItem = gatshaItems_[i].transform;
						firstGatshaId_ = - 1;
					}

					gatshaItems_[i].gameObject.SetActive(true);
					gatshaItems_[i].name = itemCount + string.Empty;
					itemCount ++;
				}
				else
				{
					gatshaItems_[i].gameObject.SetActive(false);
				}
				
			}
		}

		grid_.Reposition();

		// Arrows and dragging are enabled only when the tab has more than one item.
		bool isScrollArrowActive = itemCount > 1;
		cmpScrollArrow_.gameObject.SetActive(isScrollArrowActive);
		dragScrollView_.enabled = isScrollArrowActive;
		if (isScrollArrowActive)
		{
			cmpScrollArrow_.SetMaxIndex(itemCount - 1 );

			centerOnChild_.onCenter = OnObjectCenter;
			// A stiff spring makes the centering jump instead of animating. Strength is restored
			// to 8 afterwards so later centering animates.
			if (_isScrollAnime == false)
			{
				centerOnChild_.springStrength = 1280f;
			}
			
			centerOnChild_.CenterOn(moveCenterItem);

		}
		else
		{
			centerOnChild_.onCenter = null;
		}

		centerOnChild_.springStrength = 8f;

		// Set last, because TapTopTab compares the old value before calling this method to decide
		// whether to animate.
		nowTopTab_ = _tab;
	}

	/// <summary>
	/// 中心配置物
	/// </summary>
	/// <param name="obj"></param>
	public void OnObjectCenter(GameObject obj)
	{
		// Callback from UICenterOnChild. A non-numeric name leaves the previous index in place.
		int index = 0;
		if (obj != null)
			if (int.TryParse(obj.name, out index)){
				nowDrawGatshaIndex_ = index;
			}

		cmpScrollArrow_.SetArrow( nowDrawGatshaIndex_ );

		// Lowers the selected Limit page tab by 15 and resets the others to 0. The index is
		// clamped to the page-tab count.
		if (nowTopTab_ == TopTab.Limit)
		{
			int pagePos = nowDrawGatshaIndex_;
			if (pagePos >= objTopLimitTabs_.Length) pagePos = objTopLimitTabs_.Length - 1;

			nowGathaPage_ = pagePos;

			for(int i=0; i<objTopLimitTabs_.Length; i++)
			{
				Vector3 pos = objTopLimitTabs_[i].transform.localPosition;
				pos.y = 0.0f;
				objTopLimitTabs_[i].transform.localPosition = pos;
				if (i == pagePos)
				{
					pos = objTopLimitTabs_[i].transform.localPosition;
					pos.y = -15.0f;
					objTopLimitTabs_[i].transform.localPosition = pos;
				}
			}
			
		}
	}



	/// <summary>
	/// トップタブがタップされた動き.
	/// </summary>
	/// <param name="_obj">Object.</param>
	/// <param name="_first">初回表示か.</param>
	public void TapTopTab(GameObject _obj, bool _first = false )
	{
		// The page resets to 0 unless a Limit page tab matches. The tapped tab is lowered by 15
		// and every other tab is reset to 0. A tab whose name matches no member falls back to
		// Rare.
		int gachaPageNum = 0;
		nowGathaPage_ = gachaPageNum;
		
		Vector3 pos = _obj.transform.localPosition;
		pos.y = -15.0f;
		_obj.transform.localPosition = pos;
		TopTab setTopTabnum = TopTab.Rare;
		foreach(TopTab name in Enum.GetValues(typeof(TopTab))){
			if(_obj.name != name.ToString()){
				{
					GameObject obj = objTopTabs_[ (int)name ] ;
					if (obj != null)
					{
						pos = obj.transform.localPosition;
						pos.y = 0.0f;
						obj.transform.localPosition = pos;
					}
				}
			}
			else
			{
				setTopTabnum = name;
			}
		}
		for(int i=0; i<objTopLimitTabs_.Length; i++)
		{
			if(_obj.name != objTopLimitTabs_[i].name)
			{
				pos = objTopLimitTabs_[i].transform.localPosition;
				pos.y = 0.0f;
				objTopLimitTabs_[i].transform.localPosition = pos;
				continue;
			}
			setTopTabnum = TopTab.Limit;
			gachaPageNum = i;
			nowGathaPage_ = i;
		}

		if (_first == false && GoogleAnalyticsManager.Instance != null)
		{
			if (setTopTabnum == TopTab.Rare)
			{
				GoogleAnalyticsManager.Instance.LogEvent("行動検証","ガチャ画面","レアタブ",1L );
			}
			else if (setTopTabnum == TopTab.Normal)
			{
				GoogleAnalyticsManager.Instance.LogEvent("行動検証","ガチャ画面","ノーマルタブ",1L );
			}
		
		}




		// Animates only when switching pages inside the Limit tab already shown. Other switches
		// jump.
		bool anime = false;
		if (_first == false && setTopTabnum == TopTab.Limit && nowTopTab_ == setTopTabnum)
		{
			anime = true;
		}

		SetTopTabGatshaItem(setTopTabnum, anime, gachaPageNum );
		
		
	}
	/// <summary>
	/// 狩りへ
	/// </summary>
	public void GoHunting()
	{
		fadeManager_.sceneFadeOutOptional_ = true;
		fadeManager_.LoadLevel("HuntingStageSelectScene");
	}


	/// <summary>
	/// ガチャチュートリアル.
	/// </summary>
	public void StartTutorial()
	{
		// Disabling arrow taps keeps the player on the centered item during the tutorial.
		tutorialFlag_ = true;

		cmpScrollArrow_.SetEnabledArrowTouch(false);
		
		tutorialScene_ = TutorialScene.Scenario;
		SetTutorialScene();
	}



	void CreateTutorialAdv()
	{
		CmpAdventureMain adv = AdventureCall.CallAdventure(GameObject.Find("UI Root"), "9038", this);
		// The end of the adventure advances from Scenario to OnePlayTap.
		adv.endDelegate_ = () => {
			tutorialScene_ = tutorialScene_ + 1;
			SetTutorialScene();
		};
	}

	/// <summary>
	/// チュートリアルトップのシーン制御.
	/// </summary>
	void SetTutorialScene()
	{
		switch(tutorialScene_)
		{
		// Removes the BoxCollider from every active tab so tabs can no longer be tapped, and
		// disables the item buttons before the adventure plays.
		case TutorialScene.Scenario:{
			foreach(TopTab name in Enum.GetValues(typeof(TopTab)))
			{

				GameObject obj = objTopTabs_[ (int)name ] ;
				if (obj == null)
				{
				}
				else {
					if (!obj.activeInHierarchy)
					{
						continue;
					}
					// タブを押せなくする
					obj.GetComponent<BoxCollider>().Destroy();
				}

			}
			for(int i=0; i<objTopLimitTabs_.Length; i++)
			{
				GameObject obj = objTopLimitTabs_[i];
				if (obj == null)
				{
					continue;
				}
				if (!obj.activeInHierarchy)
				{
					continue;
				}
				// タブを押せなくする
				obj.GetComponent<BoxCollider>().Destroy();
			}
			for (int i = 0; i < gatshaItems_.Count; i++) {
				gatshaItems_[i].SetTutorialButton(false);
			}
			// アドベンチャー呼び出し.
			CreateTutorialAdv();
			
			break;
		}
		case TutorialScene.OnePlayTap:
		{
			// Tapping any item advances to YesTap. Dragging is locked and the guide object is
			// shown.
			for (int i = 0; i < gatshaItems_.Count; i++)
			{
				gatshaItems_[i].SetTutorial(() =>{
					tutorialScene_ = tutorialScene_ + 1;
					SetTutorialScene();
				} );
			}
			
			
			// スクロールできなくする
			dragScrollView_.enabled = false;
			
			objTutorial_.SetActive(true);
			break;
		}
		// Scrolling is restored and the guide is hidden. The step to End comes from
		// _ExeGatshaResult after a successful draw.
		case TutorialScene.YesTap:
		{
			// スクロールできるようにする
			dragScrollView_.enabled = true;
			
			objTutorial_.SetActive(false);
			break;
		}
		case TutorialScene.End:
		{
			break;
		}
		}
		
	}
	/// <summary>
	/// 次のガチャへ遷移
	/// </summary>
	public void TapRightArrow()
	{
		int tag = 0;

		int index = 0;
		// An unparsable name counts as index 0. Past the last item, GetIndexGatshaItem returns
		// null and nothing moves.
		if ( int.TryParse( centerOnChild_.centeredObject.name, out index) )
		{
			tag = index;
		}
        var item = GetIndexGatshaItem(tag + 1);

        if (item != null)
        {
            centerOnChild_.CenterOn(item.transform);
        }
	}
	/// <summary>
	/// 前のガチャへ遷移
	/// </summary>
	public void TapLeftArrow()
	{
		int tag = 0;

		int index = 0;
		if(int.TryParse(centerOnChild_.centeredObject.name , out index))
		{
			tag = index;
		}

        var item = GetIndexGatshaItem(tag - 1);
        if (item != null)
        {
            centerOnChild_.CenterOn(item.transform);
        }
	}

	/// <summary>
	/// 指定したIndexを取得.
	/// </summary>
	/// <returns>The index gatsha item.</returns>
	/// <param name="_index">Index.</param>
	CmpGatshaItem GetIndexGatshaItem(int _index)
	{
		// Finds the item in the current tab whose name equals the index, as set in
		// SetTopTabGatshaItem. Returns null if there is none.
		if (gatshaItems_ != null)
		{
			for (int i = 0; i < gatshaItems_.Count; i++)
			{
				if ((int)gatshaItems_[i].type != (int)nowTopTab_)
				{
					continue;
				}
				
				if (gatshaItems_[i].name != _index.ToString())
				{
					continue;
				}
				
				return gatshaItems_[i];
				
			}
		}

		return null;
	}



	/// <summary>
	/// ガチャ名を配列にして返す.
	/// </summary>
	/// <returns>The banner names.</returns>
	/// <param name="_bannerName">Banner name.</param>
	string[] GetBannerNames(string _bannerName)
	{
		if (_bannerName == null)
		{
			return null;
		}
		
		
		// Splits on commas without trimming: "a,b" gives ["a","b"].
		return _bannerName.Split(',');
		
	}


	/// <summary>
	/// LinqみたいなSort.
	/// </summary>
	public class Sort_ID : IComparer<GashaponData>
	{
		/// <summary>
		/// 比較関数.
		/// </summary>
		/// <param name="_gatsha1">1枠目</param>
		/// <param name="_gatsha2">2枠目</param>
		public int Compare(GashaponData _gatsha1, GashaponData _gatsha2)
		{
			// Sorts ascending by sort_, so a smaller value comes first.
			return _gatsha1.sort_ - _gatsha2.sort_;

		}
	}


}
