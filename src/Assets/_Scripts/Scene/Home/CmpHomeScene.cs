/*
 * Drives the home screen: a per-frame state machine in _Update decides whether to show the login
 * bonus window, loads the home data, then may open the news web view before it enables touch on
 * the party scroll. Each load is a coroutine that calls a server API with a callback and polls a
 * local flag every frame. _LoadHome chains the unit, status, banner and home-notice loads one
 * after another and counts how many have finished. Those loads fill shared fields such as
 * partyUnitList_, unitAssetList_, nowTime_ and the new-arrival flags, which _LoadUnitImage, the
 * banner code and SetNewArrivals read later. Click handlers change scenes through the fade
 * manager, toggle the menu animation or expand and collapse the simple notice panel.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System;

public class CmpHomeScene : CmpBaseScene {

	// ----------------------------------------------- const-num

	private enum State{
		/// <summary>
		/// Phases stepped by _Update. FirstLoad starts the login bonus and home loads together.
		/// LoginBonus waits for TapLoginPanel. HomeLoad waits for _LoadHome to report LoadEnd.
		/// HomeSetting enables touch and settles in Home. NewsLoad and News show the web news until
		/// its close callback returns the scene to HomeSetting.
		/// </summary>
		FirstLoad,
		LoginBonus,
		HomeLoad,
		HomeSetting,
		Home,
		NewsLoad,
		News,
	};

	public delegate void ClosedNewsDelegate();

	private enum LoadState{
		/// <summary>
		/// Progress of _LoadHome. None lets _Update start it once, Loading stops a second start,
		/// and LoadEnd lets HomeLoad move on.
		/// </summary>
		None,
		Loading,
		LoadEnd,
	};

	/// <summary>
	/// Receives the parsed full unit list from _LoadUnitList once the server reply has been parsed.
	/// </summary>
	public delegate void UnitLoadedDelegate(AllInOneUnitData[] _units);

	private enum ConnectState {
		Wait,
		Load,
		Error,
		End,
	};
	/// <summary>
	/// Completion callback that each sub-load in _LoadHome calls once, only after its server
	/// request succeeds.
	/// </summary>
	public delegate void LoadEnd();


	// ----------------------------------------------- property

	public CmpHomePartyScrollView cmpPartyScroll_;			///< JAR団員スクロール
	public CmpHomeBannar cmpBannar_;						///< JARバナー
	public GameObject parentWindow_;						///< スタミナ
	public GameObject preWebNews_;							///< web news
	public GameObject objMenu_;								///< メニューボタン
	public GameObject objMission_;							///< ミッションボタン
	public GameObject objLoginBonus_;						///< ログイン
	public GameObject objWeb_;								///< ニュース
	public GameObject objSimpleNotice_;						///< シンプルニュース
	public GameObject warPanel_;							///< 大戦外枠

	public CmpHomeStatusBar cmpBar_food_;					///< 食料
	public CmpHomeStatusBar cmpBar_stone_;					///< 石
	public CmpHomeStatusBar cmpBar_gold_;					///< ゴールド
	public CmpHomeStatusBar cmpBar_lv_;						///< LV

	public CmpUIStamina cmpStamina_;						///< スタミナ
	public CmpHomeLoginWindow cmpHomeLoginWindow_;			///< ログインボーナスウィンドウ

	public UI2DSprite warButton_;							///< 大戦ボタン
	public GameObject debugButton_;							///< Debugボタン

	public CmpSimpleNotice cmpSimpleNotice_;				///< シンプルニュースコンテンツ

	// ----------------------------------------------- member

	// ゲーム時間
	private long nowTime_ = 0;

	/// <summary>
	/// Found by name in _Awake. It parents error dialogs and is searched for the footer and the
	/// present badge.
	/// </summary>
	GameObject objUIRoot_;
	GameObject objNewPresent_;
	GameObject objNewMenu_;
	GameObject objNewMission_;
	GameObject objFriendNotice_;

	private Animator anim_Menu_;
	
	/// <summary>
	/// Keyed by unit image name and filled by _LoadUnit, so each image loads at most once per
	/// scene. The same dictionary is handed to the party scroll.
	/// </summary>
	Dictionary<string, UnitAsset> unitAssetList_;
	
	State state_;
	LoadState loadingState_;
	/// <summary>
	/// Copied from the client settings in _Start; it picks front or big sprites in _LoadUnit and
	/// the matching SetData call in _LoadUnitImage.
	/// </summary>
	ClientSettingData.HomeUnitImageType unitDrawType_;
	
	/// <summary>
	/// Copied from Lb_Data in _Start, before _LoadLoginBonus resets that flag, so HomeLoad still
	/// knows to open the news afterwards.
	/// </summary>
	bool newsFlag_;
	/// <summary>
	/// Set by _LoadHomeNotice and applied to the badges by SetNewArrivals once all four loads have
	/// finished.
	/// </summary>
	bool newPresent_;
	bool clearMission_;
	bool isRequestFriends_;
	
	bool inWar_;
	
	FadeManager fadeManager_;
	
	ConnectState[] connectState_ = null;
	/// <summary>
	/// Nine-slot deck chosen in _LoadUnitAssets; a null slot is an empty cell and is skipped by
	/// _LoadUnit.
	/// </summary>
	AllInOneUnitData[] partyUnitList_ = null;

	BattleNoticeAsset battleNoticeAsset_ = null;

	// シンプルニュース
	GameObject objSimpleNoticeIcon_;
	GameObject objNewSimpleNotice_;
	bool showSimpleNotice_;
	/// <summary>
	/// Only element 0 is shown and tracked for read state; null means no simple notice is in its
	/// display window.
	/// </summary>
	API.NoticeData[] dataSimpleNotice_;


	// ローカルMethod

	public override void _Awake()
	{

		// The Find lookups below read .gameObject on each result, so they rely on these child
		// paths existing in the scene hierarchy.
		fadeManager_ = Singleton<FadeManager>.instance;

		objUIRoot_ = GameObject.Find("UI Root");
		objNewMenu_ = objMenu_.transform.Find("New").gameObject;
		objNewPresent_ = objUIRoot_.transform.Find("UITop/right_menu/present/New").gameObject;
		objNewMission_ = objMission_.transform.Find("New").gameObject;
		objFriendNotice_ = objMenu_.transform.Find("friend/friend_notice").gameObject;
		anim_Menu_ = objMenu_.GetComponent<Animator>();

		// The war button stays hidden until SetWarButtonImage receives a sprite.
		warButton_.gameObject.SetActive(false);

		// 緊急シンプルニュースコンポーネント取得
		objSimpleNoticeIcon_ = objSimpleNotice_.transform.Find("Icon").gameObject;
		// The icon stays hidden until _LoadHomeNotice finds a notice inside its display window.
		objNewSimpleNotice_ = objSimpleNoticeIcon_.transform.Find("New").gameObject;
		showSimpleNotice_ = false;
		objSimpleNoticeIcon_.SetActive(false);
		
		// 緊急シンプルニュースコンテンツ設定
		cmpSimpleNotice_.clickDelegate_ = () => {
			Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.CLOSE));
			OnClick_SimpleNotice();	
		};

		if (debugButton_)
		{
			debugButton_.SetActive(false);
		}

		PlaySceneBGM(1.0f);

	}
	
	public override void _OnDestroy()
	{
		// Releases references held by the scene so the data can be collected after the scene is
		// unloaded.
		fadeManager_ = null;

		if (unitAssetList_ != null)
		{
			unitAssetList_.Clear();
			unitAssetList_ = null;
		}
		debugButton_ = null;
		if (partyUnitList_ != null)
		{
			for (int i = 0; i < partyUnitList_.Length; ++i)
			{
				partyUnitList_[i] = null;
			}
			partyUnitList_ = null;
		}

		if (battleNoticeAsset_ != null)
		{
			battleNoticeAsset_.Clear();
			battleNoticeAsset_ = null;
		}
	}
	
	public override void _Start()
	{
		string analyticsTrackingId = "PC";
		analyticsTrackingId = "Android";
		AppsFlyer.trackEvent("TestEventAtHome", analyticsTrackingId);
		// Captured before _LoadLoginBonus clears Lb_Data; it decides whether news opens after the
		// home load.
		newsFlag_ = Singleton<UserDataManager>.instance.Lb_Data;
		
		// A pending login bonus or a pending friend reward both route through FirstLoad, which
		// shows the bonus window. Without either, the window is hidden and loading starts at
		// HomeLoad.
		if (Singleton<UserDataManager>.instance.Lb_Data == true || Singleton<UserDataManager>.instance.Login_HuntFriendData == true)
		{
			state_ = State.FirstLoad;
		}
		else
		{
			objLoginBonus_.gameObject.SetActive(false);
			state_ = State.HomeLoad;
		}

		// Stamina is drawn from cached user data right away; StatusSet redraws it after fresh
		// status arrives.
		SetStamina();
		SetWarStateAllHide();
		loadingState_ = LoadState.None;
		unitAssetList_ = new Dictionary<string, UnitAsset>();
		unitDrawType_ = Singleton<UserDataManager>.instance.ClientSettingData.homeUnitImageType;
		nowTime_ = 0;
		
		// Touch on the party scroll stays off until HomeSetting, so units can't be dragged while
		// loading or while news is open.
		if (cmpPartyScroll_)
		{
			cmpPartyScroll_.SetActionTouchPanel(false);
		}

		if (GoogleAnalyticsManager.Instance != null)
		{
			GoogleAnalyticsManager.Instance.LogScreen(GoogleAnalyticsManager.Screen.Home);
		}

	}

	public override void _Update()
	{

		switch (state_){
		case State.FirstLoad:
			// loadingState_ makes sure the coroutines start only once, even though this branch
			// runs every frame.
			if (loadingState_ == LoadState.None)
			{
				loadingState_ = LoadState.Loading;
				
				// ログインリストロード
				objLoginBonus_.gameObject.SetActive(true);

				// _LoadLoginBonus switches state_ to LoginBonus while _LoadHome keeps running.
				// When the player taps, TapLoginPanel moves to HomeLoad. There loadingState_ is
				// already Loading or LoadEnd, so the home data is not loaded twice and the scene
				// moves on once LoadEnd is set.
				StartCoroutine(_LoadLoginBonus());

				// ホーム画面ロード
				StartCoroutine(_LoadHome());
			}
			break;

		case State.LoginBonus:		// ログインボーナス表示中
			break;

		case State.HomeLoad:
			if (loadingState_ == LoadState.None)
			{
				loadingState_ = LoadState.Loading;
				
				// ホーム画面ロード
				StartCoroutine(_LoadHome());
			}
			else if (loadingState_ == LoadState.LoadEnd)
			{
				// ロード終了（おしらせのロードがあるかどうか）
				if (newsFlag_)
				{
					// With a login bonus this run, the news opens before the home becomes
					// interactive.
					state_ = State.NewsLoad;
				}
				else
				{
					state_ = State.HomeSetting;
				}
			}
			break;

		case State.HomeSetting:
			// Runs for a single frame and then rests in Home until a news request or a scene
			// change.
			cmpPartyScroll_.SetActionTouchPanel(true);
			state_ = State.Home;
			break;

		case State.Home:		// ホーム画面中
			break;

		case State.NewsLoad:
			// Touch is switched off while news is shown. Setting News right away keeps a second
			// _LoadLoginNews from starting on the next frame.
			cmpPartyScroll_.SetActionTouchPanel(false);
			StartCoroutine(_LoadLoginNews());
			state_ = State.News;
			break;
			
		case State.News:	// 最新情報を表示中
			break;
		}
	}

	private IEnumerator _LoadLoginBonus()
	{
		// The loading dialog is dismissed at the end of this coroutine, after the window text is
		// set.
		ShowLoadingDialog();

		// ログインボーナスが入るため1セット待機
		yield return 0;
		bool isConnectFin = false;
		// day stays -1 when only the friend reward is pending, and lbText stays empty; both go to
		// SetText unchanged.
		int day = -1;
		string lbText= string.Empty;
		string friendText= string.Empty;
		if (Singleton<UserDataManager>.instance.Login_HuntFriendData == true)
		{
			// Placeholder {0} takes the number of other players helped and {1} the friend points
			// earned.
			string textBase = "△{0}人の他ゴブリンの友軍として戦った報酬として\n{1}友軍ポイントを手に入れた！";
			friendText = string.Format(textBase,Singleton<UserDataManager>.instance.Login_HuntFriendCount,Singleton<UserDataManager>.instance.Login_HuntFriendPoint);
		}

		//ログインボーナス
		if (Singleton<UserDataManager>.instance.Lb_Data == true)
		{
			day = Singleton<UserDataManager>.instance.Lb_BonusLoginCount;
			// GetLoginItem supplies the item part of the message; an unknown item id leaves that
			// part empty.
			lbText = "△報酬として、"+GetLoginItem(Singleton<UserDataManager>.instance.Lb_ItemType,Singleton<UserDataManager>.instance.Lb_ItemId,Singleton<UserDataManager>.instance.Lb_ItemCount)+"手に入れた!";
		}

		cmpHomeLoginWindow_.SetText(day, lbText, friendText);
		
		// Both flags are cleared once the texts are built, so returning to the home scene doesn't
		// show the same rewards again.
		Singleton<UserDataManager>.instance.Lb_Data = false;
		Singleton<UserDataManager>.instance.Login_HuntFriendData = false;
		
		isConnectFin = true;
		// Holds the scene in LoginBonus until TapLoginPanel is called.
		state_ = State.LoginBonus;
		
		while (!isConnectFin)
		{
			yield return 0;
		}
		
		yield return 0;
		DismissLoadingDialgog();
	}

	private IEnumerator _LoadLoginNews(){
		// Also reached from the news button through OnClick_RM_News, not only after a login bonus.
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "メニュー>ニュース", "ニュースボタン押下", 1);

		// アイテムがあるため1セット待機
		yield return 0;

		// 新着情報を表示
		// 前のシーンのを表示させておくと、ローディング処理が発生したときにごちゃごちゃするので作成し直す
		StartCoroutine(_CreateWebNews(() => { state_ = State.HomeSetting; }));
		
		state_ = State.News;
		// Hides the login bonus window once the news has taken over.
		objLoginBonus_.SetActive(false);
	}
	
	private IEnumerator _LoadHome()
	{
		ShowLoadingDialog();
		
		yield return 0;
		
		// Incremented once per finished sub-load; the wait below needs all four.
		int connectFinCount = 0;
		
		if (connectState_ == null){
			connectState_ = new ConnectState[4];
		}
		// Each sub-load starts the next only from its own completion callback, so the order is
		// units, then status, then banners, then home notice. Each level adds one to the count.
		// The count reaches 4 only when every callback has run, because a failed request calls no
		// callback until its retry succeeds.
		StartCoroutine(_LoadUnitAssets(() => {
			StartCoroutine(_LoadHomeStatus(() => {
				StartCoroutine(_LoadBannar(() => {
					StartCoroutine(_LoadHomeNotice(() => {
						connectFinCount++;
					}));
					connectFinCount++;
				}));
				connectFinCount++;
			}));
			connectFinCount++;
		}));
		
		while (connectFinCount < 4){
			yield return 0;
		}

		// Applied here because the flags are written by _LoadHomeNotice, which is the last load in
		// the chain.
		SetNewArrivals(newPresent_, clearMission_, isRequestFriends_);
		// Removes any web news left from an earlier open; _CreateWebNews builds a fresh one when
		// news is shown.
		CmpHomeWebNews cmpNews = objWeb_.GetComponentInChildren<CmpHomeWebNews>();
		if (cmpNews) {
			Destroy(cmpNews.gameObject);
		}
		
		connectFinCount++;
		while (connectFinCount < 5){
			yield return 0;
		}
		
		// Lets the HomeLoad branch of _Update move on to news or to HomeSetting.
		loadingState_ = LoadState.LoadEnd;
		
		yield return 0;
		DismissLoadingDialgog();

		// The war banner image and the unit sprites load after the loading dialog is gone, so they
		// appear after the home is already shown.
		StartCoroutine(LoadWarNoticeImage());
		
		// unit deck load
		StartCoroutine(_LoadUnitImage());

	}
	IEnumerator _LoadUnitImage()
	{
		yield return 0;
		// partyUnitList_ was set by _LoadUnitAssets before _LoadHome stopped waiting, so it is
		// normally present here.
		if (partyUnitList_ != null)
		{
			// Waits until every party sprite is in unitAssetList_ before the scroll is given its
			// data.
			yield return StartCoroutine(_LoadUnit(null, partyUnitList_));
			UnitOptionAsset optionAsset = null;

			UnitOptionAsset.Load((UnitOptionAsset _data) =>
			                     {
				optionAsset = _data;
			                     });
			
			// UnitOptionAsset.Load reports through a callback, so the coroutine polls until the
			// asset is handed over.
			while (optionAsset == null)
			{
				yield return 0;
			}
			
			// 画像ロード
			yield return Singleton<AssetManager>.instance.StartCoroutine(optionAsset.ReadKoma());
			
			// アンロード
			optionAsset.CloseBundle();

			// The front layout also receives the option asset whose images were read above; the
			// big layout uses only the unit assets.
			if (unitDrawType_ == ClientSettingData.HomeUnitImageType.Front)
			{
				// 画像を渡す
				cmpPartyScroll_.SetData_Front(partyUnitList_, unitAssetList_, optionAsset);
			}
			else if (unitDrawType_ == ClientSettingData.HomeUnitImageType.Big)
			{
				cmpPartyScroll_.SetData_Big(partyUnitList_, unitAssetList_);
			}
		}
	}


	IEnumerator LoadWarNoticeImage()
	{
		yield return 0;
		
		// On a successful load, the f_battle image is read and its sprite is passed on. Otherwise
		// the war button stays hidden.
		BattleNoticeAsset.Load((BattleNoticeAsset _asset)=>
		{
			battleNoticeAsset_ = _asset;
			if (battleNoticeAsset_ != null && battleNoticeAsset_.isSuccess())
			{
				this.StartCoroutine(
					battleNoticeAsset_.ReadImage(BattleNoticeAsset.ImageList.f_battle,
				(Sprite _sprite) => {StartCoroutine(SetWarButtonImage(_sprite));})
				);
			}
		});
	}

	IEnumerator SetWarButtonImage(Sprite _sprite)
	{
		yield return 0;

		print("SetWarButtonImage warButton_ : "+warButton_+" / _sprite : "+_sprite);
		// A frame later the button gets the sprite and is shown, then the notice bundle is closed.
		if (warButton_!=null)
		{
			warButton_.sprite2D = _sprite;
			warButton_.gameObject.SetActive(true);
		}

		battleNoticeAsset_.CloseBundle();

	}
	
	private IEnumerator _LoadUnitList(UnitLoadedDelegate _load)
	{
		AllInOneUnitData[] allUnits = null;
		// On success the units are parsed in a coroutine and handed to _load. On failure an error
		// dialog appears; the positive button restarts this load with the same callback. Any other
		// button calls nothing, so callers that wait on _load keep waiting.
		Singleton<API.Connector>.instance.GetUnitList_server((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				StartCoroutine(AllInOneUnitData.ParseCoroutine(_res.ReadUnits(true),
				(AllInOneUnitData[] _result) =>
				{					
					allUnits = _result;
					_load(allUnits);
				}
				));
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, objUIRoot_,
				(Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						ShowLoadingDialog();
						StartCoroutine(_LoadUnitList(_load));
					}
				}
				);
			}
		});
		// Returns after one frame whatever the request does; the result arrives only through
		// _load.
		yield return 0;
	}
	
	private IEnumerator _LoadUnitAssets(LoadEnd _load)
	{
		bool res = false;

		AllInOneUnitData[] allUnits = null;
		StartCoroutine(_LoadUnitList((AllInOneUnitData[] _units) => {
			allUnits = _units;
			res = true;
		}));
		// Waits for the full unit list, because ReadDeck below needs it to resolve deck members.
		while(!res)
		{
			yield return 0;
		}

		// ハンティングの最後に使用したデッキ取得
		Singleton<API.Connector>.instance.GetHuntingParty_server((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				AllInOneUnitData[] targetDeck = null;

				API.DeckData[] deckData = _res.ReadDeck(allUnits);
				
				// 過去にデッキを使ったか
				int lastDeckno = SaveDataManager.GetInstance().Get(SaveData.SD_INT.last_use_unit_party_num,0);
				if (deckData.Length > 0)
				{
					API.DeckData useDeck = null;
					
					// Picks the deck whose id matches the saved number and skips null entries.
					// Example: decks with ids 1, 2 and 3 and a saved 2 give deck 2; a saved 5
					// matches nothing and falls back to element 0, deck 1.
					for (int i=0;i<deckData.Length;i++)
					{
						if (deckData[i] == null)
						{
							continue;
						}
						if (deckData[i].deckId_ != lastDeckno)
						{
							continue;
						}
						useDeck = deckData[i];
						break;
					}
					
					if (useDeck == null)
					{
						useDeck = deckData[0];
					}
					targetDeck = useDeck.allInOneUnits_;
				}
				else
				{
					//初回時にデッキがない場合はJARプレイヤーのみのデッキを表示
					targetDeck = GetFirstDeck(allUnits);
				}

				// Set before _load so the status load and later _LoadUnitImage see the chosen
				// deck.
				this.partyUnitList_ = targetDeck;
				_load();
			}
			else
			{
				TraceLogUtility.Log("GetHuntingParty: error");
				Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"),
				(Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						ShowLoadingDialog();
						StartCoroutine(_LoadUnitAssets(_load));
					}
				}
				);
			}
		});
	}
	
	private IEnumerator _LoadHomeStatus(LoadEnd _load)
	{
		bool res = false;
		
		// Waits until fresh user status has been stored and drawn by StatusSet.
		yield return StartCoroutine(_LoadUserStatus());
		
		// With this debug flag set, the tutorial war flag decides both values: an unfinished war
		// tutorial gives true and true.
		if (WarData.Debug_APPLE_APPLICATION)
		{
			SetWarState(!Singleton<UserDataManager>.instance.tutorial.War, !Singleton<UserDataManager>.instance.tutorial.War);
		}
		else
		{
			// WarPhaseStatus 1 means in war. isGo is false only for status 2: status 1 gives true
			// and true, status 2 gives false and false, status 0 gives false and true. SetWarState
			// keeps only the first value.
			bool isOpenPhase_ = Singleton<UserDataManager>.instance.WarPhaseStatus == 1?true:false;
			bool isGo = Singleton<UserDataManager>.instance.WarPhaseStatus == 2?false:true;
			SetWarState(isOpenPhase_, isGo);
		}
		
		res = true;
		
		while (!res)
		{
			yield return 0;
		}
		
		_load();
	}

	private IEnumerator _LoadBannar(LoadEnd _load)
	{
		bool res = false;
		
		API.NoticeData[] bannarArray = null;
		DateTime nowDateTime = DateTime.Now;
		
		Singleton<API.Connector>.instance.GetNoticeList((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				// Server time is stored for every later check of display windows, so banners, news
				// and simple notices are not judged by the device clock.
				nowTime_ = _res.resultInfo_.set_time_;		// 非同期問題処理 ニュースDBから日時情報をとる

				// バージョンアップ確認（お知らせを更新している場合）
				
				string KEY_VERSION = "revision";
				// A revision newer than the saved one clears the web view cache and saves the new
				// revision. Example: saved 4 and server 5 clear the cache and save 5; equal values
				// change nothing.
				if (_res.json_.IsKey(KEY_VERSION))
				{
					int nowVersion = _res.json_.GetInt(KEY_VERSION);
					if ( SaveDataManager.GetInstance().Get(SaveData.SD_INT.version_notice_server,0) < nowVersion)
					{
						Singleton<UserDataManager>.instance.RequestWebViewCacheClear();
						SaveDataManager.GetInstance().Set(SaveData.SD_INT.version_notice_server,nowVersion);		
					}
					
				}

				// 保存しているお知らせデータを初期化
				Singleton<UserDataManager>.instance.NoticeDetailDataClear(UserDataManager.NoticeType.News);
				Singleton<UserDataManager>.instance.NoticeDetailDataClear(UserDataManager.NoticeType.Gatsha);
				Singleton<UserDataManager>.instance.NoticeDetailDataClear(UserDataManager.NoticeType.GatshaLimit);
				
				System.Collections.ArrayList ltBannar = new System.Collections.ArrayList();

				// お知らせ情報をセット
				API.NoticeData[] noticeDataList = _res.ReadNotices();
				foreach (API.NoticeData noticeData in noticeDataList)
				{
					if (noticeData == null) continue;
					
					// Type 3 entries become banners. Types 1, 2 and 6 are stored as news, gacha
					// and limited gacha; any other type is dropped.
					if (noticeData.type_ != 3)	// 種別：お知らせ
					{
						// お知らせ種別に仕分けして保存
						switch (noticeData.type_)
						{
						case 1:		// info_type:1 ニュース
							Singleton<UserDataManager>.instance.NoticeDetailDataAdd(UserDataManager.NoticeType.News, noticeData);
							break;
						case 2:	// info_type:2 ガシャ
							Singleton<UserDataManager>.instance.NoticeDetailDataAdd(UserDataManager.NoticeType.Gatsha, noticeData);
							break;
						case 6: // info_type:6 限定ガシャ
							Singleton<UserDataManager>.instance.NoticeDetailDataAdd(UserDataManager.NoticeType.GatshaLimit, noticeData);
							break;

						default:
							// 疑似企画通過用ダミーは本番ではバナーに入れない
							break;
						}
					}
					else
					{
						// Uses server time once nowTime_ is known and falls back to the device
						// clock otherwise.
						nowDateTime = DateTime.Now;	// デフォルト
						if (nowTime_ != 0)
						{
							nowDateTime = CommonUtility.UnixToDate(nowTime_);
						}
						// バナー期限期間の確認
						if (noticeData.available_start_ > nowDateTime)
						{
							continue;
						}
						if (noticeData.available_end_ < nowDateTime)
						{
							continue;
						}
						
						ltBannar.Add(noticeData);
					}
				}
				
				// 情報をソート
				Singleton<UserDataManager>.instance.NoticeDetailDataSort(UserDataManager.NoticeType.News);
				Singleton<UserDataManager>.instance.NoticeDetailDataSort(UserDataManager.NoticeType.Gatsha);
				Singleton<UserDataManager>.instance.NoticeDetailDataSort(UserDataManager.NoticeType.GatshaLimit);
				
				
				// バナーはリバースして表示
				bannarArray = CommonUtility.ListToArray<API.NoticeData>(ltBannar);
				// Sorted by order number, then reversed for display.
				Array.Sort(bannarArray, new CmpHomeBannar.Sort_OrderNum());
				Array.Reverse(bannarArray);

				res = true;
			}
			else
			{
				// A retry runs a fresh _LoadBannar with the same callback, and that run calls
				// _load when it succeeds.
				Singleton<API.Connector>.instance.LaunchError(_res, objUIRoot_,
				(Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						ShowLoadingDialog();
						StartCoroutine(_LoadBannar(_load));
					}
				}
				);
			}
		});
		
		while (!res)
		{
			yield return 0;
		}
		
		System.Collections.ArrayList bannarList = new System.Collections.ArrayList();
		// The banner images below are chosen against the same server-based time used for the
		// filter.
		nowDateTime = DateTime.Now;	// デフォルト
		if (nowTime_ != 0)
		{
			nowDateTime = CommonUtility.UnixToDate(nowTime_);
		}

		// 1つ以上あるか
		if (bannarArray != null)
		{
			// Each banner image lives in its own bundle under this prefix, named after the image.
			string bundleName = "home_banner/";
			foreach (API.NoticeData bannarData in bannarArray)
			{
				// 開催情報の時だけ特別な処理を行う
				int infoIndex = bannarData.info_flag_;
				string imgName = string.Empty;

				
				// 画像指定があるか
				if (!string.IsNullOrEmpty(bannarData.body_))
				{
					// Weekday hunting banners pass the current weekday index so a day-specific
					// image name is built from the body text.
					if (infoIndex == CmpHomeBannar.WeekDayHuntingIndex_)
					{
						// 曜日指定の場合は画像内で指定されている個所を曜日により切り替える
						imgName = cmpBannar_.GetDayOfWeekBannarName(bannarData.body_, cmpBannar_.GetDayOfWeekIndex(nowDateTime));
					}
					else
					{
						imgName = bannarData.body_;
					}
				}

				// An empty body, or a weekday name that comes back empty, falls back to a template
				// name for the info index.
				if (string.IsNullOrEmpty(imgName))
				{
					// 指定から取り出せなかったら、テンプレートを使用
					imgName = cmpBannar_.GetBannarName(infoIndex, nowDateTime);
				}

				Sprite bannarSprite = null;

				yield return Singleton<AssetManager>.instance.StartCoroutine(
					Singleton<AssetManager>.instance.LoadCoroutine(bundleName + imgName));

				Dictionary<string, Sprite> list = Singleton<AssetManager>.instance.GetMultipleSpriteFromBundle
					(bundleName + imgName, imgName);

				// The sprite used is the one named "<image>_0" inside the multiple-sprite asset.
				string multipName = string.Format("{0}_0", imgName);

				if (list != null && list.ContainsKey(multipName))
				{
					bannarSprite = list[multipName];
				}

				// The bundle is unloaded right after the sprite is taken from it.
				Singleton<AssetManager>.instance.UnloadAssetBundle(bundleName + imgName);

				// A missing sprite is only logged; the banner is still added with a null sprite.
				if (bannarSprite == null)
				{
					TraceLogUtility.Log("[!] null asset: " + bundleName + imgName + "/" + imgName);
				}

				Bannar bannar = new Bannar(null, bannarSprite, bannarData);
				
				bannarList.Add(bannar);						// バナー配列に追加
			}
		}

		// ギミック2個以上でループが作られるため、2個以下ならデータを複製して３個に
		if (bannarList.Count == 2)
		{
			Bannar bannar = (Bannar)bannarList[0];
			bannarList.Add(new Bannar(null, bannar.ui2DSprite_, bannar.noticeData_));
			bannar = (Bannar)bannarList[1];
			bannarList.Add(new Bannar(null, bannar.ui2DSprite_, bannar.noticeData_));
		}
		if (bannarList.Count == 0)
		{
			// With no banner in its window, the banner object is hidden instead of being given
			// empty data.
			this.cmpBannar_.gameObject.SetActive(false);
		}
		else
		{
			// データのセット
			cmpBannar_.SetData(CommonUtility.ListToArray<Bannar>(bannarList));
		}
		
		// The war tap handler is set whether or not any banner is shown.
		cmpBannar_.warTapDelegate_ = BannarTapWarButton;

		_load();
	}
	
	private IEnumerator _LoadHomeNotice(LoadEnd _load)
	{
		yield return 0;
		
		Singleton<API.Connector>.instance.GetHomeNotice((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				API.HomeNotice homeNotice = _res.ReadHomeNotice();
				if (homeNotice != null)
				{
					// Copies the three badge flags from the server; a friend flag may be raised
					// again by the chat check below.
					newPresent_ = homeNotice.closedPressent_;
					clearMission_ = homeNotice.completedMission_;
					isRequestFriends_ = homeNotice.friendNotification_;

					// フレンドのチャット対応
					int chat_localLatestAccess = SaveDataManager.GetInstance().Get(SaveData.SD_INT.chat_latest_send_datetime,0);

					// When the server has a positive latest chat time, a stored 0 adopts it
					// without a badge, and a smaller stored value raises the friend badge.
					// Example: stored 100 and server 150 set the badge and NewFriendMessage.
					if (0 < homeNotice.latestDateTime_)
					{
						if (chat_localLatestAccess == 0)
						{
							SaveDataManager.GetInstance().Set(SaveData.SD_INT.chat_latest_send_datetime, homeNotice.latestDateTime_);
						}
						else
						{
							if (chat_localLatestAccess < homeNotice.latestDateTime_)
							{
								isRequestFriends_ = true;
								// フレンドから未確認の通知がたまっていることを保存する(フレンドP取得に成功したらフラグを戻す）
								Singleton<UserDataManager>.instance.NewFriendMessage = true;
							}
						}
					}
					else
					{
						// サーバ:0==美煮完了されていない　ローカル:0==やりとり経験なし
						if (chat_localLatestAccess == 0)
						{
							// 0以外の初期化
							SaveDataManager.GetInstance().Set(SaveData.SD_INT.chat_latest_send_datetime,1);
						}
					}
					// チャット対応ここまで

					// シンプルニュースを表示
					if (homeNotice.noticeList_ != null && homeNotice.noticeList_.Length > 0)
					{
						DateTime noticeSimpleDatetime = DateTime.Now;	// デフォルト
						if (nowTime_ != 0)
						{
							noticeSimpleDatetime = CommonUtility.UnixToDate(nowTime_);
						}
						// バナー期限期間の確認
						DateTime availableStart = homeNotice.noticeList_[0].available_start_;
						DateTime availableEnd = homeNotice.noticeList_[0].available_end_;
						if (availableStart <= noticeSimpleDatetime && noticeSimpleDatetime <= availableEnd)
						{
							dataSimpleNotice_ = homeNotice.noticeList_;
							objSimpleNoticeIcon_.SetActive(true);
							UpdateNewSimpleNotice();

							// 未読なら初期表示設定する
							if (IsNewSimpleNotice())
							{
								showSimpleNotice_ = true;
								SetShowSimpleNotice(showSimpleNotice_);
							}
						}
						else
						{
							dataSimpleNotice_ = null;
							// Hides the whole simple notice object, not just its icon.
							objSimpleNotice_.SetActive(false);
						}
					}
					else
					{
						dataSimpleNotice_ = null;
						objSimpleNotice_.SetActive(false);
					}
				}
				else
				{
					// A success without notice data clears all badges and the pending
					// friend-message flag.
					newPresent_ = false;
					clearMission_ = false;
					isRequestFriends_ = false;
					Singleton<UserDataManager>.instance.NewFriendMessage = false;
				}

				// Called only on success; on failure the retry started from the error dialog calls
				// _load.
				_load();
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"),
				(Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						ShowLoadingDialog();
						StartCoroutine(_LoadHomeNotice(_load));
					}
				}
				);
			}
		});
	}
	
	private IEnumerator _LoadUserStatus(System.Action _loaded = null)
	{
		bool res = false;

		// Requests status together with war information. On success, StatusSet stores and draws it
		// before res is set.
		Singleton<API.Connector>.instance.GetUserStatus((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				API.UserStatusData data = _res.ReadUserStatus();
				StartCoroutine(StatusSet(data, () =>
				{
					// setup done.
					res = true;
				}));
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, objUIRoot_,
				(Dialog.DialogButtonType _type) =>
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						this.ShowLoadingDialog();
						// The retry's completion callback sets this coroutine's res, so the wait
						// below also ends after a successful retry.
						StartCoroutine(_LoadUserStatus(() => { res = true; }));
					}
				}
				);
			}
		}, API.UserStatusData.IS_GET_WAR_INFO);

		while (!res)
		{
			yield return 0;
		}
		if (_loaded != null)
		{
			_loaded();
		}
	}
	
	private void LoadUnit(System.Action _loaded,AllInOneUnitData[] _units)
	{
		StartCoroutine(_LoadUnit(_loaded, _units));
	}
	
	private IEnumerator _LoadUnit(System.Action _loaded,AllInOneUnitData[] _units)
	{
		yield return 0;
		// Units load one at a time. Null slots are skipped, and so are images already in
		// unitAssetList_; this matters because the same image can appear in several slots.
		for (int i = 0; i < _units.Length; ++i)
		{
			bool ret = false;
			if (_units[i] == null)
			{
				continue;
			}
			string imgName = _units[i].master_.imgName_;
			if (unitAssetList_.ContainsKey(imgName))
			{
				continue;
			}
			UnitAsset.Load(imgName, (UnitAsset _data) =>
			               {
				if (_data.isSuccess())
				{
					// The player unit always uses the front sprite, even in the big layout.
					if (unitDrawType_ == ClientSettingData.HomeUnitImageType.Front
					    || _units[i].IsPlayer())
					{
						StartCoroutine(_data.ReadFront2SpriteAsync((Sprite _sprite) =>
						                                           {
							// The bundle is closed after its sprite is read, and the asset is
							// recorded under its image name.
							_data.CloseBundle( );
							ret = true;
							unitAssetList_.Add(imgName, _data);
						}));
					}
					else if (unitDrawType_ == ClientSettingData.HomeUnitImageType.Big)
					{
						StartCoroutine(_data.ReadBigSpriteAsync((Sprite _sprite) =>
						                                        {
							_data.CloseBundle();
							ret = true;
							unitAssetList_.Add(imgName, _data);
						}));
					}
				}
				else
				{
					// A failed load still ends the wait, so the unit is left without an asset and
					// the loop goes on.
					ret = true;
				}
			});
			while (ret == false)
			{
				yield return 0;
			}
		}
		if (_loaded != null)
		{
			_loaded();
		}
	}
	
	private IEnumerator _CreateWebNews(ClosedNewsDelegate _closed)
	{
		ShowLoadingDialog();
		yield return 0;
		
		bool isConnectFin = false;

		// Instantiates the news prefab under objWeb_; its close callback is passed the caller's
		// delegate.
		GameObject news = NGUITools.AddChild(objWeb_,preWebNews_);
		CmpHomeWebNews cmpNews = news.GetComponent<CmpHomeWebNews>();
		
		cmpNews.closedDelegate_ = () => {
			_closed();
		};

		// Server time is read here, when the news opens, because nowTime_ is filled by the banner
		// load, which may finish after this coroutine begins.
		DateTime nowDateTime = DateTime.Now;		// 非同期読み込みによりここでセットする
		if (nowTime_ != 0)
		{
			nowDateTime = CommonUtility.UnixToDate(nowTime_);
		}

		// Takes the news entry current at that time; with none, or with an empty body, the web
		// view gets an empty string.
		API.NoticeData newsNotice = Singleton<UserDataManager>.instance.NoticeDetailDataCurrent(UserDataManager.NoticeType.News,nowDateTime);
		string body = string.Empty;
		if (newsNotice != null && !string.IsNullOrEmpty(newsNotice.body_))
		{
			body = newsNotice.body_;
		}
		
		cmpNews.CreateWebView(body);
		
		isConnectFin = true;
		
		while (!isConnectFin)
		{
			yield return 0;
		}
		
		yield return 0;
		DismissLoadingDialgog();
	}
	
	
	private IEnumerator StatusSet(API.UserStatusData _data, System.Action _action)
	{
		// Each bar is set on its own frame, which spreads the UI updates over several frames.
		yield return 0;
		
		SetUserStatus(_data);
		
		// バーへセットかけ
		yield return 0;
		if (cmpBar_food_)
		{
			cmpBar_food_.SetData(Singleton<UserDataManager>.instance.MaxFood, Singleton<UserDataManager>.instance.Food, true);
		}
		yield return 0;
		if (cmpBar_stone_)
		{
			// The spirit stone bar gets 0 as its maximum and false as its flag, unlike the food
			// and gold bars.
			cmpBar_stone_.SetData(0, Singleton<UserDataManager>.instance.SpiritStone, false);
		}
		yield return 0;
		if (cmpBar_gold_)
		{
			cmpBar_gold_.SetData(Singleton<UserDataManager>.instance.MaxGold, Singleton<UserDataManager>.instance.Gold, true);
		}
		yield return 0;
		if (cmpBar_lv_)
		{
			cmpBar_lv_.SetLevel();
		}
		// スタミナ
		if (cmpStamina_)
		{
			// Re-binds stamina to this scene, redraws it with the fresh values and hooks the add
			// button to the charge dialog.
			cmpStamina_.SetScene(this);
			SetStamina();
			cmpStamina_.staminaAddDelegate_ = OnStaminaAddClick;
		}

		// ローディング終わりへ

		if (_action != null)
		{
			_action();
		}
	}
	
	private void SetStamina()
	{
		int max = Singleton<UserDataManager>.instance.MaxStamina;
		int cnt = Singleton<UserDataManager>.instance.Stamina;
		
		if (cmpStamina_ != null)
		{
			// The third argument is 0 when stamina is full and the stored stamina time otherwise.
			// Example: max 50 and current 50 give 0; current 49 passes TimeStamina.
			cmpStamina_.SetStamina(max, cnt, (cnt >= max) ? 0 : Singleton<UserDataManager>.instance.TimeStamina, 300, 1);
		}
	}
	
	private void ShowStaminaChargeDialog()
	{
		if (cmpStamina_)
		{
			int spiritStone = Singleton<UserDataManager>.instance.SpiritStone;
			int stone = Singleton<UserDataManager>.instance.StoneCountStamina;
			// Shows the charge dialog with the stone cost and the current stone count, parented to
			// parentWindow_.
			cmpStamina_.ShowChargeDialog(parentWindow_, stone, spiritStone,null);
		}
	}
	
	private void SetWarState(bool _inWar, bool _isGoto)
	{
		inWar_ = _inWar;
	}
	
	private void SetWarStateAllHide()
	{
		// Switches off the sprites of the three war frame children. A missing child is ignored by
		// SetWarStateVisible.
		SetWarStateVisible(warPanel_.transform.FindChild("war"), false);
		SetWarStateVisible(warPanel_.transform.FindChild("inWar"), false);
		SetWarStateVisible(warPanel_.transform.FindChild("preparation"), false);
	}
	
	private void SetWarStateVisible(Transform _object, bool _visible)
	{
		if (_object != null)
		{
			UISprite sprite = _object.GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.enabled = _visible;
			}
		}
	}

	private void SetNewArrivals(bool _present, bool _mission, bool _friend)
	{
		// フッター
		CmpFooterMenu footer = objUIRoot_.GetComponentInChildren<CmpFooterMenu>();
		if(footer) {
			// The footer refreshes its own badges; the home badges below come from the home notice
			// flags.
			footer.CheckNewArrivals();
		}
		
		// プレゼント
		if (objNewPresent_)
		{
			objNewPresent_.SetActive(_present);
		}
		// メニュー。このボタンにあるものはフレンドだけ
		if (objNewMenu_ && objFriendNotice_)
		{
			// The menu badge and the friend notice are set only when both objects exist, and they
			// always get the same value.
			objNewMenu_.SetActive(_friend);
			objFriendNotice_.SetActive(_friend);
		}
		// ミッション
		if (objNewMission_ != null)
		{
			objNewMission_.SetActive(_mission);
		}
	}
	
	public void ChangeScene(string _sceneName)
	{
		if (_sceneName == "HuntingStageSelectScene")
		{
			// Only this scene switches on the optional fade-out; for other scenes the flag keeps
			// whatever value it already has.
			this.fadeManager_.sceneFadeOutOptional_ = true;
		}

		fadeManager_.LoadLevel(_sceneName);
	}
		
	private IEnumerator ShowWarWarningDialog() {
		
		yield return 0;
		
		// The dialog is parented to the UI root and shown one frame after it is created.
		Dialog.DialogItem dialog = Dialog.DialogManager.CreateDialog("大戦への挑戦", null,
		                                                            "大戦に参加するためには、\n傭兵団Lvを3以上にする必要があります。\n傭兵団Lvとはホーム画面、左上で\n水色のゲージで表示しているものです。", null,
		                                                             "はい", true, null, false, objUIRoot_.transform);
		
		yield return 0;
		
		if (dialog != null)
		{
			dialog.Show();
		}
	}
	
	#region Click Events
	
	public void TapLoginPanel()
	{
		// Taps are ignored outside LoginBonus. HomeLoad then reuses the load that FirstLoad
		// already started.
		if (state_ == State.LoginBonus)
		{
			state_ = State.HomeLoad;
		}
	}
	
	public void OnStaminaAddClick()
	{
		ShowStaminaChargeDialog();
	}

	public void TapMenu()
	{
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "メニュー", "メニューボタン押下", 1);
		anim_Menu_.speed = 2.0f;
		// Flips the animator's isOpen flag at double speed, so each tap opens or closes the menu.
		anim_Menu_.SetBool("isOpen", !anim_Menu_.GetBool("isOpen"));
		
	}
	public void BannarTapWarButton()
	{
		UIButton rightSideWarButton = GameObjectExtensions.FindDeep(warPanel_, "warButton", false).GetComponent<UIButton>();
		// During war, a band level below 3 gets the warning dialog instead of the scene change;
		// outside war any level can go on.
		if (inWar_ && Singleton<UserDataManager>.instance.Level < 3)
		{
			StartCoroutine(ShowWarWarningDialog());
			return;
		}
		
		fadeManager_.sceneFadeOutOptional_ = true;
		fadeManager_.LoadLevel("TerritoryScene");
	}
	
	public void TapWarButton()
	{
		fadeManager_.LoadLevel("BattleNoticeScene");
	}
	
	public void OnClick_Debug()
	{
		fadeManager_.sceneFadeOutOptional_ = false;
		fadeManager_.LoadLevel("DebugScene");
	}
	
	public void OnClick_RM_Present(){
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "アイテムボックス", "アイテムボックスボタン押下", 1);
		fadeManager_.sceneFadeOutOptional_ = false;
		fadeManager_.LoadLevel("PresentBoxScene");
	}
	
	public void OnClick_RM_News(){
		// Re-enters NewsLoad, so _Update disables touch and opens a new news view on the next
		// frame.
		state_ = State.NewsLoad;
	}
	
	public void OnClick_RM_Mission(){
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ミッション", "ミッションボタン押下", 1);
		fadeManager_.sceneFadeOutOptional_ = false;
		fadeManager_.LoadLevel("MissionScene");
	}
	
	public void OnClick_RM_Friend(){
		fadeManager_.sceneFadeOutOptional_ = false;
		fadeManager_.LoadLevel("FriendScene");
	}
	
	public void OnClick_RM_Etc(){
		fadeManager_.sceneFadeOutOptional_ = false;
		fadeManager_.LoadLevel("OtherMenuScene");
	}
	
	/// シンプルニュース展開しているかどうかをトグル	2016.08.01
	public void OnClick_SimpleNotice()
	{
		// Toggles the expanded state; collapsing also marks the current notice as read.
		showSimpleNotice_ = !showSimpleNotice_;
		SetShowSimpleNotice(showSimpleNotice_);
	}
	
	/// シンプルニュース展開フラグによる表示切替.	2016.08.08
	private void SetShowSimpleNotice(bool _show)
	{
		if (_show)
		{
			// 表示する
			if (dataSimpleNotice_ != null){
				// Shows only the first notice's title and body.
				cmpSimpleNotice_.SetSimpleNotice(dataSimpleNotice_[0].title_, dataSimpleNotice_[0].body_);
			}
		}
		else
		{
			// 非表示にする		
			cmpSimpleNotice_.SetSimpleNotice(string.Empty, string.Empty);
			// On collapse, saves the current device time as a Unix value cast to int and saves the
			// notice id. IsNewSimpleNotice then reports read until a different id arrives or a
			// notice starts later than that time.
			if (dataSimpleNotice_ != null)
			{
				// 表示期限チェック用の情報
				DateTime _lastShowSimpleNotice = DateTime.Now;
				long unixTime = CommonUtility.DateToTime(_lastShowSimpleNotice);
				SaveDataManager.GetInstance().Set(SaveData.SD_INT.last_time_show_simple_notice,(int)unixTime);
				
				SaveDataManager.GetInstance().Set(SaveData.SD_INT.last_id_show_simple_notice, dataSimpleNotice_[0].id_);
			}
			
			UpdateNewSimpleNotice();
		}
	}
	
	/// New表示を更新	2016.08.08
	private void UpdateNewSimpleNotice()
	{
		// The New mark follows IsNewSimpleNotice on every call.
		if(IsNewSimpleNotice())
		{
			objNewSimpleNotice_.SetActive(true);
		}
		else
		{
			objNewSimpleNotice_.SetActive(false);
		}
	}
	
	/// シンプルニュースが未読かどうかを返す	2016.08.11
	private bool IsNewSimpleNotice()
	{
		if (dataSimpleNotice_ != null)
		{
			int unixtime = SaveDataManager.GetInstance().Get(SaveData.SD_INT.last_time_show_simple_notice,0);
			DateTime _lastShowSimpleNotice = CommonUtility.UnixToDate(unixtime);
			DateTime _serverShowSimpleNotice = dataSimpleNotice_[0].available_start_;
			
			int _lastIdShowSimpleNotice = SaveDataManager.GetInstance().Get(SaveData.SD_INT.last_id_show_simple_notice, -1);
			// Unread if the last collapse came before this notice's start, or if the saved id
			// differs. Example: with nothing saved, the time is 0 and the id -1, so any notice
			// with a later start counts as unread.
			if (_lastShowSimpleNotice < _serverShowSimpleNotice || dataSimpleNotice_[0].id_ != _lastIdShowSimpleNotice)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}


	string GetItemTypeName(int _itemType)
	{
		string retStr = string.Empty;


		// Item types not listed give an empty string.
		switch (_itemType)
		{
		case (int)RewardData.TYPE.Unit:
			// ユニット
			retStr = "ユニット";
			break;
		case (int)RewardData.TYPE.Material:
			// 素材
			retStr = "素材";
			break;
		case (int)RewardData.TYPE.Fitment:
			// 装備
			retStr = "装備";
			break;
		case (int)RewardData.TYPE.Gold:
			// ゴルド
			retStr = "ゴルド";
			break;
		case (int)RewardData.TYPE.Food:
			// 食糧
			retStr = "食糧";
			break;
		case (int)RewardData.TYPE.Stone:
			// 精霊石
			retStr = "精霊石";
			break;
		case (int)RewardData.TYPE.FriendPoint:
			// 友軍pt
			retStr = "友軍P";
			break;
		case (int)RewardData.TYPE.ConstructionMaterial:
			// 建築素材
			retStr = "建築素材";
			break;
		}
		return retStr;
	}
	string GetLoginItem(int _itemType,int _itemId,int _itemVolume)
	{
		string retStr = string.Empty;
		switch (_itemType)
		{
		case (int)RewardData.TYPE.Unit:
			// ユニット
			{
				// Unit, material and equipment names come from master data. An id missing from
				// that data leaves the result empty, so the login message has no item part.
				System.Collections.Generic.Dictionary<int, MasterUnitData> unitDic = MasterUnitData.Load();
				if (unitDic.ContainsKey(_itemId) == true)
				{
					retStr = unitDic[_itemId].name_+"を"+_itemVolume+"体";
				}
			}
			break;
		case (int)RewardData.TYPE.Material:
			// 素材
			{
				System.Collections.Generic.Dictionary<int, MasterMaterialData> materialDic = MasterMaterialData.Load();
				if (materialDic.ContainsKey(_itemId) == true)
				{
					retStr = materialDic[_itemId].name_+"を"+_itemVolume+"個";
				}
			}
			break;
		case (int)RewardData.TYPE.Fitment:
			// 装備
			{
				System.Collections.Generic.Dictionary<int, MasterFitmentData> fitmentDic = MasterFitmentData.Load();
				if (fitmentDic.ContainsKey(_itemId) == true)
				{
					retStr = fitmentDic[_itemId].name_+"を"+_itemVolume+"個";
				}
			}
			break;
		case (int)RewardData.TYPE.Gold:
			// ゴルド
			retStr = _itemVolume+"ゴルドを";
			break;
		case (int)RewardData.TYPE.Food:
			// 食糧
			retStr = "食糧を"+_itemVolume+"個";
			break;
		case (int)RewardData.TYPE.Stone:
			// 精霊石
			retStr = "精霊石を"+_itemVolume+"個";
			break;
		case (int)RewardData.TYPE.FriendPoint:
			// 友軍pt
			retStr = "友軍ポイントを"+_itemVolume+"ポイント";
			break;
		case (int)RewardData.TYPE.ConstructionMaterial:
			// 建築素材
			retStr = "建設資材を"+_itemVolume+"個";
			break;
		}
		return retStr;
	}
	
	#endregion
	
	// 静的メソッド
	
	public static AllInOneUnitData[] GetPartyUnit(AllInOneUnitData[] _allUnit, JsonData _deck)
	{
		// Builds a nine-slot deck and reads the first nine entries of the JSON cells array, so
		// fewer than nine cells will fail on indexing.
		AllInOneUnitData[] targetDeck = new AllInOneUnitData[9];
		
		JsonData[] cells = _deck.GetJsonArray("cells");
		
		for (int i = 0; i < targetDeck.Length; ++i)
		{
			// Cells of either hidden type stay empty. Any other cell takes the first unit whose
			// partyId_ matches its id; with no match the slot stays null.
			if (cells[i].GetInt("type") == (int)API.DeckData.DeckDataCell.Type.NODISP ||
			    cells[i].GetInt("type") == (int)API.DeckData.DeckDataCell.Type.NODISP2)
			{
				targetDeck[i] = null;
			}
			else
			{
				TraceLogUtility.Log("cell");
				int partyId = cells[i].GetInt("id");
				for (int j = 0; j < _allUnit.Length; ++j)
				{
					if (_allUnit[j] != null)
					{
						TraceLogUtility.Log("party"+_allUnit[j].partyId_);
						if (_allUnit[j].partyId_ == partyId)
						{
							targetDeck[i] = _allUnit[j];
							break;
						}
					}
				}
			}
		}
		return targetDeck;
	}
	
	public static AllInOneUnitData[] GetFirstDeck()
	{
		return GetFirstDeck(null);
	}
	
	public static AllInOneUnitData[] GetFirstDeck(AllInOneUnitData[] _allUnit)
	{
		// Only index 4 of the nine slots is filled; a null or empty unit list leaves every slot
		// null.
		AllInOneUnitData[] targetDeck = new AllInOneUnitData[9];
		
		for (int i = 0; i < targetDeck.Length; ++i)
		{
			targetDeck[i] = null;				
			if (i == 4 && 
				_allUnit != null && 
				_allUnit.Length > 0)
			{
				// The loop does not stop at a match, so the last player unit in the list wins.
				// Without a player unit, the first unit is used.
				foreach (AllInOneUnitData unit in _allUnit)
				{
					if (unit.IsPlayer())
					{
						targetDeck[i] = unit;
					}
				}

				if (targetDeck[i] == null)
				{
					targetDeck[i] = _allUnit[0];
				}
			}
		}
		
		return targetDeck;
	}
}
