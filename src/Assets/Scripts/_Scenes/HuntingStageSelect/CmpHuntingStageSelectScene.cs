/*
 * Runs the hunting stage-select screen as a per-frame state machine. _Update drives state_ through
 * connect, load, init and main, and coroutines or server callbacks set the next state when they
 * finish. Four server requests run in a chain (hunting progress, mercenary list, area bonuses,
 * user status) before prefabs and windows are loaded. The player then moves from area to friend,
 * party and ability windows; or from area to the delegation dialog and party window; or from the
 * endless gate to the endless, party and ability windows. Choices gather in huntNeedData_, and a
 * start request, a stamina payment and an intent hand-off lead to the hunting, story or result
 * scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using KeyDataControl;
using DravoRio.JsonControl;


/// <summary>
/// Acts as the dialog listener for every dialog it creates (OnClickDialog and OnDismissDialog) and
/// as the area window's click interface (clickInterface_ is set to this in _Start), which routes
/// the area delegation and information buttons here.
/// </summary>
public class CmpHuntingStageSelectScene : CmpBaseScene,
	Dialog.DialogCallbackListener, AreaItemInterface 
{
	/// <summary>
	/// Key that _Start reads from the INTENT_REQUEST_SCENE intent to choose the first tab; the
	/// intent is removed once read, so it applies to one scene load only.
	/// </summary>
	public static readonly string INTENT_TAG_STAGE_TYPE		= "Hunt_Stage_Type";
	/// <summary>
	/// Key under which SetData_HuntingScene stores the HuntingNeedData for the next scene.
	/// </summary>
	public static readonly string INTENT_TAG_NEED_DATA		= "Hunt_Need_Data";

	public static readonly string INTENT_TAG_DEBUG_MOVEMODE	= "Debug_Move_Mode";
	public static readonly string INTENT_TAG_DEBUG_SPEED	= "Debug_Speed";

	/// <summary>
	/// Resources path loaded asynchronously by _PartyUnitWindow; the instance is placed under
	/// partyWindowObject_.
	/// </summary>
	public static readonly string UnitPartyWindowPrefabPath =
		"Prefabs/UnitCustom/AllPartyUnit";

	/// <summary>
	/// Resources path loaded asynchronously by _AbilityWindow; the instance is placed under
	/// abilityWindowObject_.
	/// </summary>
	public static readonly string AbilityWindownPrefabPath =
		"Prefabs/AbilityCustom/AbilityFormationAll";


	/// <summary>
	/// Each *Setup state does its one-off work in a single _Update call and switches straight to
	/// its waiting partner. The waiting states do nothing and are left only when a coroutine or
	/// server callback assigns the next state. For example, HuntSetup moves to HuntConnect, and
	/// _HuntBeginConnection's callback later sets SetStamina.
	/// </summary>
	public enum State 
	{
		ConnectSetup,
		Connect,

		LoadSetup,
		Load,

		Init,
		Setting,

		Main,

		HuntSetup,
		HuntConnect,

		DelegationSetup,
		DelegationConnect,

		EndlessHuntSetup,
		EndlessHuntConnect,

		SetStamina,
		Stamina,

		GotoHunt,

		End,
	}

	[SerializeField]
	public CmpContentWindow						cmpAreaWindow_;

	/// <summary>
	/// Indexes 0, 1 and 2 are taken as the Story, Weekly and Limited windows by _StageWindowSetup.
	/// Its loop indexes a three-entry type array by the same i, so the array must not hold more
	/// than three windows.
	/// </summary>
	[SerializeField]
	public CmpStageWindow[]						cmpStageWindowList_;

	[SerializeField]
	public CmpFriendWindow						cmpFriendWindow_;

	[SerializeField]
	public CmpEndlessDungeonWindow				cmpEndlessDungeonWindow_;

	/// <summary>
	/// Set by OnToggleChange to the window whose toggle turned on, and handed to the area window as
	/// its parentWindow_.
	/// </summary>
	private CmpStageWindow						currentStageWindow_;

	public GameObject							partyWindowObject_;
	public GameObject							abilityWindowObject_;
	public GameObject							viewObject_;

	public CmpAreaInfoWindow					infoWindow_;

	public SpriteRenderer						bgSpriteRenderer_;

	/// <summary>
	/// Unix time from the hunting-stage response. While it is still 0, LoadEndlessNotice and
	/// AreaBonusSetup use the device clock instead.
	/// </summary>
	private long								nowTime_					= 0;

	public UI2DSprite                        endlessDungeonGate_;

  public CmpEndlessDungeonNoticeWindow     endlessDungeonNoticeWindow_;

	/// <summary>
	/// True while the endless window is shown. It picks EndlessHuntSetup over HuntSetup after the
	/// ability window, the place name shown there, and the endless branch in GotoHunt.
	/// </summary>
	private bool								isEndlessDungeon_			= false;

	public CmpUIStamina							cmpStamina_;

	private CmpUnitInfoWindow					cmpUserInfoWindow_			= null;

	public CmpUIDialog							cmpDelegationDialog_;
	private Dialog.DialogItem					delegationDialog_;

	private Dialog.DialogItem					notDelegationDialog_;

	/// <summary>
	/// Set by a Positive click on the delegation dialog. While true, OnAreaSelect ignores taps, the
	/// party Go button leads to DelegationSetup, and GotoHunt goes to the result scene. It is
	/// cleared by the party Back button and by dismissing the not-delegation dialog.
	/// </summary>
	private bool								useDelegation_				= false;

	public GameObject							dialogViewParent_;

	private Dialog.DialogItem					errorDialog_;

	private Dialog.DialogItem					staminaErrorDialog_;
	private Dialog.DialogItem					maxStaminaErrorDialog_;
	private Dialog.DialogItem					playTimeErrorDialog_;
	/// <summary>
	/// Set only by a Positive click on the stamina-shortage dialog while no charge timer runs;
	/// OnDismissDialog then opens the charge dialog.
	/// </summary>
	private bool								useStaminaCharge_			= false;

	/// <summary>
	/// Also set in _Start, so the first _Update always starts the request chain.
	/// </summary>
	private State								state_						= State.ConnectSetup;
	private FadeManager							fadeManager_				= null;

	/// <summary>
	/// Bonus entries from the server. When null, AreaBonusSetup leaves every area's bonus_type_
	/// untouched.
	/// </summary>
	private API.HuntAreaBonus[]					areaBonusList_				= null;

	// ====================================================

	private GameObject							allPartyUnitPrefab_			= null;

	/// <summary>
	/// Instance of the party prefab; cmpHuntPartyMain_ is the component taken from it a frame after
	/// instantiation.
	/// </summary>
	private GameObject							partyWindow_				= null;
	private CmpHuntingPartySceneMain			cmpHuntPartyMain_			= null;

	// ====================================================

	private GameObject							abilityPrefab_				= null;
	/// <summary>
	/// Instance of the ability prefab; cmpAbilityMain_ is its component, filled in the same way as
	/// the party window's.
	/// </summary>
	private GameObject							abilityWindow_				= null;
	private CmpAbilityFormationSceneMain		cmpAbilityMain_				= null;

	// ====================================================

	public HuntingStage.SubMercenaryItem		selectMercenaryItem_		= null;

	// ===================================================

	private HuntingNeedData						huntNeedData_				= null;
	/// <summary>
	/// Built only by _DelegationComplete and handed to the result scene by SetData_ResultScene.
	/// </summary>
	private ResultNeedData						resultNeedData_				= null;

	// ====================================

	private StoryData							storyData_					= null;

	// ===================================

	private Sprite								endlessBGSprite_			= null;
	private Sprite								normalBGSprite_				= null;

	private EndlessNoticeAsset					endlessNoticeAsset_			= null;

	/// <summary>
	/// Set by LoadEndlessNotice when an open endless stage falls inside its date window. The gate
	/// opens the endless window only when this is true; otherwise it shows the notice window.
	/// </summary>
	private bool								isEndlessDungeonOpen_		= false;

	/// <summary>
	/// True when this scene was requested with the Dungeon stage type. _StageWindowSetup then skips
	/// its normal fade-out and opens the endless window instead, and _ChangeBGSprite clears it.
	/// </summary>
	private bool								isFirstEndlessDungeon_		= false;

	/// <summary>
	/// Stage type asked for by the previous scene. Story is the default when no intent carries one.
	/// </summary>
	private HuntingStage.STAGE_TYPE 			requestStageType_			= HuntingStage.STAGE_TYPE.Story;

	// ============================================
	// MonoBehaviour methods.
	// ============================================
    public override void _OnDestroy()
    {
		// Releases the scene's references. Dialogs get Destroy() before being nulled, the
		// MercenaryData singleton is cleared, and everything loaded under RCATEGORY.HuntingStage
		// (the two backgrounds from _LoadEndlessBGSprite) is destroyed; the ResourceLoader
		// singleton is checked for null first.
		if (cmpStageWindowList_ != null)
		{
			for (var i=0; i<cmpStageWindowList_.Length; ++i)
			{
				cmpStageWindowList_[i]	= null;
			}

			cmpStageWindowList_		= null;
		}

		currentStageWindow_			= null;
		fadeManager_				= null;
		cmpAreaWindow_				= null;
		cmpFriendWindow_			= null;
		cmpEndlessDungeonWindow_    = null;

		allPartyUnitPrefab_			= null;
		partyWindow_				= null;
		cmpHuntPartyMain_			= null;
		partyWindowObject_			= null;

		abilityPrefab_				= null;
		abilityWindow_				= null;
		cmpAbilityMain_				= null;
		abilityWindowObject_		= null;

		viewObject_					= null;

		cmpDelegationDialog_		= null;

		if (delegationDialog_ != null)
		{
			delegationDialog_.Destroy();
			delegationDialog_ = null;
		}

		if (notDelegationDialog_ != null)
		{
			notDelegationDialog_.Destroy();
			notDelegationDialog_ = null;
		}

		infoWindow_					= null;

		dialogViewParent_			= null;

		if (errorDialog_ != null)
		{
			errorDialog_.Destroy();
			errorDialog_ = null;
		}

		if (staminaErrorDialog_ != null)
		{
			staminaErrorDialog_.Destroy();
			staminaErrorDialog_ = null;
		}

		if (maxStaminaErrorDialog_ != null)
		{
			maxStaminaErrorDialog_.Destroy();
			maxStaminaErrorDialog_ = null;
		}

		if (playTimeErrorDialog_ != null)
		{
			playTimeErrorDialog_.Destroy();
			playTimeErrorDialog_ = null;
		}

		bgSpriteRenderer_			= null;
		endlessDungeonGate_			= null;
    endlessDungeonNoticeWindow_ = null;
		cmpStamina_					= null;

		endlessBGSprite_			= null;
		normalBGSprite_				= null;

		storyData_					= null;
		selectMercenaryItem_		= null;

		if (areaBonusList_ != null)
		{
			for (var i=0; i<areaBonusList_.Length; ++i)
			{
				areaBonusList_[i]	=null;
			}

			areaBonusList_				= null;
		}

		MercenaryData.GetInstance().Clear();

		if (endlessNoticeAsset_ != null)
		{
			endlessNoticeAsset_.Clear();
			endlessNoticeAsset_ = null;
		}

		if (Singleton<ResourceLoader>.instance != null)
			Singleton<ResourceLoader>.instance.ResourceDestroy(RCATEGORY.HuntingStage);
    }

	/// <summary>
	/// Both the scene and the simple fade-out finish call OnSceneFadeOutFinish, which fills the
	/// friend list. huntNeedData_ is created here so that the selection handlers can write to it
	/// before any request.
	/// </summary>
	public override void _Awake()
	{
		fadeManager_			= Singleton<FadeManager>.instance;
		fadeManager_.SetDelegateSceneFadeOut(OnSceneFadeOutFinish);
		fadeManager_.SetDelegateSimpleFadeOut(OnSceneFadeOutFinish);
		huntNeedData_			= new HuntingNeedData();
	}

	/// <summary>
	/// Wires the child windows' delegates to this scene's handlers and hides those windows. The
	/// delegation dialog is created only when cmpDelegationDialog_ is assigned.
	/// </summary>
	public override void _Start()
	{
		if (cmpAreaWindow_)
		{
			cmpAreaWindow_.areaSelectDelegate_		= OnAreaSelect;
			cmpAreaWindow_.SetVisible(false);
			cmpAreaWindow_.clickInterface_ = this;
		}

		if (cmpFriendWindow_)
		{
			cmpFriendWindow_.friendSelectDelegate_	= OnFriendSelect;
			cmpFriendWindow_.friendInfotDelegate_	= OnFriendInfo;
			cmpFriendWindow_.closeBackDelegate_		= OnFirendCloseBack;
			cmpFriendWindow_.SetVisible(false);
		}

		if (cmpEndlessDungeonWindow_)
		{
			cmpEndlessDungeonWindow_.challengeDelegate_ = OnEndlessDungeonChallenge;
			cmpEndlessDungeonWindow_.closeBackDelegate_ = OnEndlessDungeonCloseBack;
			cmpEndlessDungeonWindow_.SetVisible(false);
		}

		if (cmpDelegationDialog_)
		{
			delegationDialog_ = Dialog.DialogManager.CustomDialog(cmpDelegationDialog_, this);
		}

		if (cmpStamina_)
		{
			cmpStamina_.paymentDelegate_	= OnPaymentStaminaFinish;
			cmpStamina_.staminaAddDelegate_	= OnStaminaAddClick;
		}

		// Reset to Story first, so a missing intent or missing tag always falls back to the Story
		// tab.
		requestStageType_ = HuntingStage.STAGE_TYPE.Story;
		var intent = IntentManager.instance.getIntent(IntentManager.INTENT_REQUEST_SCENE);
		if (intent != null && intent.getObject(INTENT_TAG_STAGE_TYPE) != null)
		{
			requestStageType_ = (HuntingStage.STAGE_TYPE)intent.getObject(INTENT_TAG_STAGE_TYPE);
			// 前画面が狩り情報画面だったのでクリア
			IntentManager.instance.removeIntent(IntentManager.INTENT_REQUEST_SCENE);
		}

		// The gate stays hidden until EndlessNoticeGateImageReadFinish has given it a sprite.
		if(endlessDungeonGate_ != null)
			endlessDungeonGate_.enabled = false;
		
		// Runs alongside the request chain that _Update starts from the ConnectSetup state set
		// next.
		StartCoroutine(LoadEndlessNotice());
		state_ = State.ConnectSetup;
	}

	/// <summary>
	/// Decides whether the endless dungeon is open and loads the matching gate image, plus the
	/// return-gate image for the endless window.
	/// </summary>
	private IEnumerator LoadEndlessNotice()
	{
		yield return 0;

		//　ゲートスプライト
		var gateSprite = EndlessNoticeAsset.ImageList.dungeon_gate;
		isEndlessDungeonOpen_ = false;

		// The first stage that is open_ and inside its date window wins. A start or end date of 0
		// means no bound on that side. For example, with startDate_ 0 and an endDate_ already
		// passed, the stage is skipped and the closed gate sprite is kept.
		var endlessStageList = MasterHuntingStageData.GetHuntingStage(MasterHuntingStageData.StageType.EndlessDungeon);
		if (endlessStageList != null && 0 < endlessStageList.Count)
		{
			foreach(var data in endlessStageList)
			{
				if (data == null)
					continue;

				if (data.open_ == false)
					continue;

				// 開催期間チェック
				bool checkTime = true;
				if (0 < data.endDate_)
				{
					DateTime endDate = CommonUtility.UnixToDate(data.endDate_);
					DateTime nowTime = DateTime.Now;
					if (nowTime_ != 0)
						nowTime = CommonUtility.UnixToDate(nowTime_);

					if (0 < nowTime.CompareTo(endDate))
						checkTime = false;
				}
				if (0 < data.startDate_)
				{
					DateTime startDate = CommonUtility.UnixToDate(data.startDate_);
					DateTime nowTime = DateTime.Now;
					if (nowTime_ != 0)
						nowTime = CommonUtility.UnixToDate(nowTime_);

					if (nowTime.CompareTo(startDate) < 0)
						checkTime = false;
				}

				if (!checkTime)
					continue;

				// ゲート画像切り替え
				gateSprite = EndlessNoticeAsset.ImageList.dungeon_gate2;
				isEndlessDungeonOpen_ = true;		// 無限ダンジョン開放
				break;
			}
		}
		endlessStageList 	= null;

		// Both images are read only when the notice asset loads successfully; otherwise the gate
		// stays disabled and the return gate keeps its sprite.
		EndlessNoticeAsset.Load(delegate(EndlessNoticeAsset _asset) {
			// 情報用ジャケ絵をセット
			endlessNoticeAsset_ = _asset;

			if(endlessNoticeAsset_ != null && endlessNoticeAsset_.isSuccess())
			{
				// エリアゲート
				StartCoroutine(endlessNoticeAsset_.ReadImage(gateSprite, EndlessNoticeGateImageReadFinish));
				StartCoroutine(endlessNoticeAsset_.ReadImage(EndlessNoticeAsset.ImageList.dungeon_gate3, EndlessNoticeReturnGateImageReadFinish));
			}
		});
	}

  /// <summary>
  /// The gate is enabled only after its sprite is set, so it never shows empty.
  /// </summary>
  private void EndlessNoticeGateImageReadFinish(Sprite _gateSprite)
  {
    if(endlessDungeonGate_ != null)
    {
	    endlessDungeonGate_.sprite2D = _gateSprite;
	    endlessDungeonGate_.enabled = true;
	  }
  }

  /// <summary>
  /// Gives the endless window's return gate its sprite, read from the same notice asset as the
  /// gate.
  /// </summary>
  private void EndlessNoticeReturnGateImageReadFinish(Sprite _gateSprite)
  {
  	if (cmpEndlessDungeonWindow_)
  	{
  		cmpEndlessDungeonWindow_.returnGateSprite_.sprite2D = _gateSprite;
  	}
  }

	/// <summary>
	/// Loads both backgrounds under the HuntingStage category, so _OnDestroy frees them;
	/// _ChangeBGSprite switches between them.
	/// </summary>
	private IEnumerator _LoadEndlessBGSprite()
	{
		yield return 0;

		endlessBGSprite_ = ResourceLoader.instance.LoadSprite(
			RCATEGORY.HuntingStage,
			"Image/Sprite/back003dungeon");

		normalBGSprite_ = ResourceLoader.instance.LoadSprite(
			RCATEGORY.HuntingStage,
			"Image/Sprite/back003");

		yield return 0;
	}

	// 通信/読込の順番！！
	// 1, 通信ハンティング進行状況取得
	// 2, 通信マーセナリーリスト取得
	// 3, 通信エリアボーナス取得
	// 4, 通信ユーザーステータス取得

	// 5, ローディング

	private IEnumerator StartApiCoroutine()
	{
		// Waits one frame, then starts the chain. Each request starts the next one only on
		// success.
		yield return 0;
		StartCoroutine(StartAPI_HuntingStage());
	}

	/// <summary>
	/// Fetches hunting progress. nowTime_ is stored before Parse, so parsing and the later date and
	/// bonus checks share the server's clock. The user data then receives the Story stages.
	/// </summary>
	private IEnumerator StartAPI_HuntingStage()
	{
		yield return 0;
		ShowLoadingDialog();

		Singleton<API.Connector>.instance.GetHuntingStage(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					// 進行状況取得
					HuntStageData huntData = HuntStageData.GetInstance();

					nowTime_ = _res.resultInfo_.set_time_;
					huntData.Parse(_res.json_, nowTime_);
					// HuntStageDataをユーザーデータに渡す
					// クリアチェックが行われていないがしょうがない
					Singleton<UserDataManager>.instance.HuntStageData = huntData.GetHuntDataAll(HuntingStage.STAGE_TYPE.Story);
					StartCoroutine(StartAPI_MercenaryList());
				}
				else
				{
					// 取得エラー
					DismissLoadingDialgog();

					// 通信できない人用に最低限読み込んで表示しておきます
					StartCoroutine(FirstConnectErrorView());

					// The failure pattern here is shared by the whole chain: drop the loading
					// dialog, show the minimal offline view, then raise the error dialog. Its
					// callback reloads the whole scene, so the chain restarts from the first
					// request instead of repeating only the one that failed.
					Singleton<API.Connector>.instance.LaunchError(
						_res,
						GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(GotoHuntingSelectScene());
						});
				}
			});
	}

	/// <summary>
	/// Parses the mercenary list into the MercenaryData singleton; Load later builds the friend
	/// units from it and _MercenaryWindow fills the friend window.
	/// </summary>
	private IEnumerator StartAPI_MercenaryList()
	{
		yield return 0;
		ShowLoadingDialog();

		Singleton<API.Connector>.instance.GetMercenaryList(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					MercenaryData mercenaryData = MercenaryData.GetInstance();
					// マーセナリーリストパラメータ
					mercenaryData.Parse(_res.json_);
					StartCoroutine(StartAPI_Bonus());
				}
				else
				{
					// 取得失敗
					DismissLoadingDialgog();

					// 通信できない人用に最低限読み込んで表示しておきます
					StartCoroutine(FirstConnectErrorView());

					Singleton<API.Connector>.instance.LaunchError(
						_res,
						GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(GotoHuntingSelectScene());
						});
				}
			});
	}

	/// <summary>
	/// Fetches area bonuses; StartApiCoroutineFinish applies them to the areas.
	/// </summary>
	private IEnumerator StartAPI_Bonus()
	{
		yield return 0;
		ShowLoadingDialog();

		Singleton<API.Connector>.instance.GetHuntBonusArea(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					// リストで受け取る。
					areaBonusList_ = _res.ReadHuntAreaBonus();
					StartCoroutine(UpdateStatusConnector());
				}
				else
				{
					// 取得失敗
					DismissLoadingDialgog();

					// 通信できない人用に最低限読み込んで表示しておきます
					StartCoroutine(FirstConnectErrorView());

					Singleton<API.Connector>.instance.LaunchError(
						_res,
						GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(GotoHuntingSelectScene());
						});
				}
			});
	}

	/// <summary>
	/// Last request in the chain. The extra frame after the loading dialog is shown happens before
	/// the request goes out.
	/// </summary>
	private IEnumerator UpdateStatusConnector()
	{
		yield return 0;
		ShowLoadingDialog();
		yield return 0;

		Singleton<API.Connector>.instance.GetUserStatus(delegate(API.Response _res)
		{
			if (_res.isSuccess())
			{
				// Updates user data through the base scene, which Initialize later reads for
				// stamina and its maximum.
				SetUserStatus(_res.ReadUserStatus());
				StartCoroutine(StartApiCoroutineFinish());
			}
			else
			{
				// 取得失敗
				DismissLoadingDialgog();

				// 通信できない人用に最低限読み込んで表示しておきます
				StartCoroutine(FirstConnectErrorView());

				Singleton<API.Connector>.instance.LaunchError(
					_res,
					GameObject.Find("UI Root"),
					delegate(Dialog.DialogButtonType _type)
					{
						// リトライされれば
						StartCoroutine(GotoHuntingSelectScene());
					});
			}
		});
	}

	// 通信できない人用に最低限読み込んで表示しておきます
	private IEnumerator FirstConnectErrorView()
	{
		// Fallback view for failed requests. It shows stamina from cached user data, moves the
		// stage view away and fades out in the same way _StageWindowSetup does, so the error
		// dialog is not hidden behind the fade.
		yield return 0;

		if (cmpStamina_)
		{
			int maxStamina = UserDataManager.instance.MaxStamina;
			int stamina = UserDataManager.instance.Stamina;

			// A regeneration time is passed only when stamina is below its maximum; at full
			// stamina it is 0.
			cmpStamina_.SetStamina(maxStamina,
								  stamina,
								  (stamina < maxStamina ? StaminaKeyData.TimeStamina : 0),
								   
								   300, 1);
		}

		SetViewObjectVisible(false);

		if (fadeManager_.type_ == FadeManager.Type.Scene)
			fadeManager_.SceneFadeOutStart();
		else			
			fadeManager_.FadeStart(FadeManager.Type.FadeOut);
	}

	/// <summary>
	/// Reloads this same scene; used as the retry action of the initial request errors.
	/// </summary>
	private IEnumerator GotoHuntingSelectScene()
	{
		yield return 0;

		FadeManager fadeManager = Singleton<FadeManager>.instance;
		fadeManager.sceneFadeOutOptional_ = true;
		fadeManager.LoadLevel("HuntingStageSelectScene");
		yield break;
	}

	/// <summary>
	/// Applies bonuses to the three tabbed stage types (not Dungeon), then lets _Update start
	/// loading.
	/// </summary>
	private IEnumerator StartApiCoroutineFinish()
	{
		yield return 0;

		// BonusType設定
		AreaBonusSetup(HuntingStage.STAGE_TYPE.Story);
		AreaBonusSetup(HuntingStage.STAGE_TYPE.Weekly);
		AreaBonusSetup(HuntingStage.STAGE_TYPE.Limited);

		yield return 0;
		state_ = State.LoadSetup;
	}

	/// <summary>
	/// Matches areas to bonus entries by area id and compares the time of day in seconds. For
	/// example, 13:05:10 gives 13*3600 + 5*60 + 10 = 47110, and the bonus applies if startTime_
	/// &lt;= 47110 &lt;= endTime_, both ends inclusive. When several entries match, the last
	/// applicable one in the list wins; areas with no match keep their current bonus_type_.
	/// </summary>
	private void AreaBonusSetup(HuntingStage.STAGE_TYPE _type)
	{
		if (areaBonusList_ == null)
			return;

		HuntStageData huntData					= HuntStageData.GetInstance();
		List<HuntingStage.SubHuntStage> stageList	= huntData.GetHuntDataAll(_type);

		if (stageList != null)
		{
			DateTime nowTime = DateTime.Now;

			if (nowTime_ != 0)
			{
				nowTime = CommonUtility.UnixToDate(nowTime_);
			}

			foreach (var stage in stageList)
			{
				var areaList = stage.area_;

				if (areaList != null)
				{
					foreach (var area in areaList)
					{
						if (areaBonusList_ != null)
						{
							foreach (var data in areaBonusList_)
							{
								if (area.id_ == data.areaId_)
								{
									// 一致
									// 日付を参照する
									var nowSetTime = (nowTime.Hour * 3600 ) + (nowTime.Minute * 60 ) + (nowTime.Second);
									if (data.startTime_ <= nowSetTime && nowSetTime <= data.endTime_)
									{
										// 適応
										area.bonus_type_ = (HuntingStage.BONUS_TYPE)data.bonusType_;
									}
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Setup states switch state_ in the same call, so their work runs once.
	/// </summary>
	public override void _Update()
	{
		switch (state_)
		{
			case State.ConnectSetup:
				ShowLoadingDialog();
				StartCoroutine(StartApiCoroutine());
				state_ = State.Connect;
			break;

			case State.Connect:
			break;

			case State.LoadSetup:
				DismissLoadingDialgog();
				LoadSetup();
				state_ = State.Load;
			break;

			case State.Load:
			break;

			case State.Init:
				// state_ moves on before Initialize, so the Init work is not repeated while the
				// _StageWindowSetup coroutine it starts is still running.
				state_ = State.Setting;
				Initialize();
			break;

			case State.Setting:
			break;

			case State.Main:
			break;

			// The footer is disabled while the request runs; only the handled error branches in
			// the start coroutines enable it again.
			case State.HuntSetup:
				StartCoroutine(HuntBeginConnection());
				if (uiFooter_ != null)
					uiFooter_.SetEnabledAll(false);
				state_ = State.HuntConnect;
			break;

			case State.HuntConnect:
			break;

			// Delegation is allowed only for an area whose status is Complete; otherwise the
			// not-delegation dialog is shown. Both paths move to DelegationConnect.
			case State.DelegationSetup:
				if (huntNeedData_ != null && huntNeedData_.areaData_ != null)
				{
					if (huntNeedData_.areaData_.status_ == HuntingStage.STATUS.Complete)
					{
						StartCoroutine(_DelegationConnect());
						if (uiFooter_ != null)
							uiFooter_.SetEnabledAll(false);
					}
					else
					{
						StartCoroutine(NotAllCompleteDelegationDialog());
					}
				}
				state_ = State.DelegationConnect;
			break;

			case State.DelegationConnect:
			break;

			case State.EndlessHuntSetup:
				// ユーザーステータス取得は合間にいれるようにしてる
				// ハンティング入ったらそのあとは取れるので少し待つ
				StartCoroutine(EndlessHuntBeginConnection());
				if (uiFooter_ != null)
					uiFooter_.SetEnabledAll(false);
				state_ = State.EndlessHuntConnect;
			break;

			case State.EndlessHuntConnect:
			break;

			case State.SetStamina:
				// Stamina0_5 halves the cost and rounds up: for example 7 becomes CeilToInt(3.5) =
				// 4. The same rule is used by every stamina check in this scene. The state then
				// waits in Stamina until OnPaymentStaminaFinish, set as paymentDelegate_ in
				// _Start, sets GotoHunt.
				int setStaminaValue =  huntNeedData_.areaData_.stamina_;
				if (huntNeedData_.areaData_.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5)
				{
					setStaminaValue = Mathf.CeilToInt(setStaminaValue / 2.0f);
				}

				// エリア進入時に減らすスタミナ
				if (cmpStamina_)
					cmpStamina_.Payment(setStaminaValue);

				state_ = State.Stamina;
			break;

			case State.Stamina:
			break;

			case State.GotoHunt:
				// Delegation goes to the result scene, the endless dungeon to the hunting scene
				// with the endless flag, and everything else to the hunting or story scene.
				if (useDelegation_)
				{
					SetData_ResultScene(huntNeedData_);
				}
				else if(isEndlessDungeon_)
				{
					// 無限ダンジョン
					SetData_HuntingScene(huntNeedData_, isEndlessDungeon_);
				}
				else
				{
					// ハンティングシーンへ
					SetData_HuntingScene(huntNeedData_);
				}
				state_ = State.End;
			break;

			case State.End:
			break;
		}
	}

	// ============================================

	private IEnumerator Load()
	{
		// Loads in order: stage and content window assets, then friend units built from the parsed
		// mercenary list, then the backgrounds, then the dialog resources.
		yield return StartCoroutine(CmpStageWindow.Load());
		yield return StartCoroutine(CmpContentWindow.Load());

		if (cmpFriendWindow_)
		{
			var mercenaryData = MercenaryData.GetInstance();
			yield return StartCoroutine(cmpFriendWindow_.LoadFriendUnit(mercenaryData.mercenaryList_));
		}

		yield return StartCoroutine(_LoadEndlessBGSprite());

		Dialog.DialogManager.Load();
	}

	/// <summary>
	/// Runs once, from the Init state, after all windows are loaded. It shows the stage view, sets
	/// the stamina gauge from user data and starts filling the stage windows.
	/// </summary>
	private void Initialize()
	{
		ShowStageWindow();

		if (cmpStamina_)
		{
			int maxStamina	= UserDataManager.instance.MaxStamina;
			int stamina		= UserDataManager.instance.Stamina;

			// スタミナ増減時間調整
			cmpStamina_.SetStamina(maxStamina,
								  stamina,
								  (stamina < maxStamina ? StaminaKeyData.TimeStamina : 0),

								   300, 1);
		}

		SetViewObjectVisible(true);

		StartCoroutine(_StageWindowSetup());
	}

	/// <summary>
	/// Fills the three tab windows. Every toggle is turned on in turn so that each window activates
	/// and builds its list, and the loop waits until it reports View. The requested tab's toggle is
	/// set last, so OnToggleChange makes that window current. A Dungeon request leaves the Story
	/// tab selected underneath.
	/// </summary>
	private IEnumerator _StageWindowSetup()
	{
		var typeList = new HuntingStage.STAGE_TYPE[]
		{
			HuntingStage.STAGE_TYPE.Story,
			HuntingStage.STAGE_TYPE.Weekly,
			HuntingStage.STAGE_TYPE.Limited,
		};

		var stageData				= HuntStageData.GetInstance();
		CmpStageWindow firstWindow	= cmpStageWindowList_[0];

		if (requestStageType_ == HuntingStage.STAGE_TYPE.Story)
		{
			firstWindow = cmpStageWindowList_[0];
		}
		else if (requestStageType_ == HuntingStage.STAGE_TYPE.Weekly)
		{
			firstWindow = cmpStageWindowList_[1];
		}
		else if (requestStageType_ == HuntingStage.STAGE_TYPE.Limited)
		{
			firstWindow = cmpStageWindowList_[2];
		}

		// 最初だけは
		if (requestStageType_ == HuntingStage.STAGE_TYPE.Dungeon)
			isFirstEndlessDungeon_ = true;
		else
			isFirstEndlessDungeon_ = false;

		yield return 0;

		for (var i=0; i<cmpStageWindowList_.Length; ++i)
		{
			CmpStageWindow cmp		= cmpStageWindowList_[i];
			cmp.stageSelectDelegate_ = OnStageSelect;
			// Turning the toggle on activates the window, which the next loop waits for before
			// filling it.
			cmp.myToggle_.value		= true;

			while(!cmp.gameObject.activeSelf)
				yield return 0;

			var list = stageData.GetHuntDataAll(typeList[i]);
			HuntingStage.Sort_Stage sortStage = new HuntingStage.Sort_Stage();
			list.Sort(sortStage.Compare);
			cmp.SetStageItemList(list);

			while(cmp.state_ != CmpStageWindow.State.View)
				yield return 0;

			cmp.areaWindow_ = cmpAreaWindow_;
		}

		// The endless window gets the first Dungeon stage, or null when there is no Dungeon list.
		if (cmpEndlessDungeonWindow_)
		{
			HuntingStage.SubHuntStage stage = null;
			var list									= stageData.GetHuntDataAll(HuntingStage.STAGE_TYPE.Dungeon);
			if (list != null)
			{
				stage									= list[0];
			}
			cmpEndlessDungeonWindow_.SetSubHuntingData(stage);
		}

		firstWindow.myToggle_.value = true;

		// Main is set before the fade starts, so input handlers run against a loaded scene.
		state_ = State.Main;

		if (fadeManager_ != null)
		{
			PlaySceneBGM(1);
			// 無限ダンジョンに最初にきて、無限ダンジョンに行くとき以外はフェードアウト
			if (isFirstEndlessDungeon_ && requestStageType_ == HuntingStage.STAGE_TYPE.Dungeon)
			{
				StartCoroutine(FirstEndlessDungeonStage());
			}
			else if (fadeManager_.type_ == FadeManager.Type.Scene)
				fadeManager_.SceneFadeOutStart();
			else
				fadeManager_.FadeStart(FadeManager.Type.FadeOut);
		}
	}

	// ============================================

	private IEnumerator _MercenaryWindow()
	{
		// Fills the friend window from the mercenary list; it runs after each scene or simple
		// fade-out finishes.
		var mercenaryData = MercenaryData.GetInstance();
		yield return 0;

		if (cmpFriendWindow_)
		{
			cmpFriendWindow_.SetFriendItemList(mercenaryData.mercenaryList_);
		}
	}

	// HuntingPartyScene系

	private IEnumerator _PartyUnitWindow()
	{
		// Loads and instantiates the party prefab under partyWindowObject_ and parks it hidden,
		// then takes the component a frame later and wires its buttons.
		yield return 0;

		ResourceRequest resReq	= Resources.LoadAsync<GameObject>(
			UnitPartyWindowPrefabPath);

		// リソースの読み込み
		while (!resReq.isDone)
		{
			yield return 0;
		}
		allPartyUnitPrefab_			= resReq.asset as GameObject;

		partyWindow_				= Instantiate(
			allPartyUnitPrefab_) as GameObject;

		if (partyWindowObject_ != null)
		{
			partyWindow_.transform.parent	= partyWindowObject_.transform;
		}
		partyWindow_.transform.localScale	= new Vector3(1.0f, 1.0f, 1.0f);
		partyWindow_.transform.localPosition= Vector3.zero;

		SetPartyWindowVisible(false);

		yield return 0;
		cmpHuntPartyMain_					= partyWindow_.GetComponent<CmpHuntingPartySceneMain>();

		yield return 0;
		// Go stores the chosen party index. In delegation mode it skips the ability step and goes
		// to DelegationSetup; otherwise it copies the place name (endless or friend topic) to the
		// ability window and shows it.
		cmpHuntPartyMain_.goButton_delegate_ = delegate(int _nowParty)
			{
				TraceLogUtility.Log("cmpHuntPartyMain_ ok");
				huntNeedData_.partyIndex_	= _nowParty;

				if (useDelegation_)
				{
					SetPartyWindowVisible(false);
					state_ = State.DelegationSetup;
				}
				else
				{
					if (cmpHuntPartyMain_ && cmpFriendWindow_)
					{
						// エリア名
						string placeName = string.Empty;
						if (isEndlessDungeon_ && cmpEndlessDungeonWindow_)
							placeName = cmpEndlessDungeonWindow_.baseTopicText_;
						else
							placeName = cmpFriendWindow_.baseTopicText_;

						cmpAbilityMain_.SetPlaceName(placeName);
					}

					ShowAbilityWindow();
				}
			};
		// Back returns to the stage view and leaves delegation mode.
		cmpHuntPartyMain_.backButton_delegate_ = delegate()
			{
				ShowStageWindow();
				useDelegation_ = false;
			};
	}

	// AbilitySceneDIsplay系

	private IEnumerator _AbilityWindow()
	{
		// Same loading pattern as the party window. Go plays the start sound, stores the ability
		// index and picks the endless or normal start request; Back returns to the party window.
		yield return 0;

		ResourceRequest resReq	= Resources.LoadAsync<GameObject>(
			AbilityWindownPrefabPath);

		// リソースの読み込み
		while (!resReq.isDone)
		{
			yield return 0;
		}
		abilityPrefab_				= resReq.asset as GameObject;

		abilityWindow_				= Instantiate(
			abilityPrefab_) as GameObject;

		if (abilityWindowObject_ != null)
		{
			abilityWindow_.transform.parent	= abilityWindowObject_.transform;
		}
		abilityWindow_.transform.localScale		= new Vector3(1.0f, 1.0f, 1.0f);
		abilityWindow_.transform.localPosition	= Vector3.zero;

		SetAbilityWindowVisible(false);

		yield return 0;
		cmpAbilityMain_							= abilityWindow_.GetComponent<CmpAbilityFormationSceneMain>();

		yield return 0;
		cmpAbilityMain_.goButton_delegate_ = delegate(int _nowAbility)
			{
				TraceLogUtility.Log("cmpAbilityMain_ ok");

				Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(
					SoundResource.SE_COMMON_TYPE.BUTTON_GO_HUNT), 1.0f);

				huntNeedData_.abilityIndex_	= _nowAbility;

				if (isEndlessDungeon_)
				{
					state_ = State.EndlessHuntSetup;
				}
				else
				{
					state_ = State.HuntSetup;
				}
			};
		cmpAbilityMain_.backButton_delegate_ = delegate()
			{
				ShowPartyWindow();
			};
	}

	// UserInfoWindow系

	// ユーザ情報
	public IEnumerator _UserInfoWindow()
	{
		// Creates the friend info window under the UI root, parked at y = 1000, which this scene
		// uses as its hidden position, and inactive until OnFriendInfo. Its close delegate parks
		// it again and clears its data.
		yield return 0;
		ResourceRequest resReq	= Resources.LoadAsync<GameObject>(
			CmpUnitInfoWindow.prefabPath);

		// リソースの読み込み
		while (!resReq.isDone)
		{
			yield return 0;
		}

		var preUserInfo = resReq.asset as GameObject;
		var window		= GameObject.Instantiate(preUserInfo);

		if (uiRootObject_)
		{
			window.transform.parent			= uiRootObject_.transform;
		}
		window.transform.localScale			= new Vector3(1.0f, 1.0f, 1.0f);
		window.transform.localPosition		= new Vector3(0.0f, 1000.0f, 0.0f);

		yield return 0;
		cmpUserInfoWindow_					= window.GetComponent<CmpUnitInfoWindow>();

		// クローズデリゲートセット
		yield return 0;
		cmpUserInfoWindow_.delegate_		 = delegate()
			{
				cmpUserInfoWindow_.transform.localPosition	= new Vector3(0.0f, 1000.0f, 0.0f);
				cmpUserInfoWindow_.SetData(null, null, null, null);
			};

		cmpUserInfoWindow_.SetMode(CmpUnitInfoWindow.Mode.FRIEND);
		cmpUserInfoWindow_.SetInfoDepth(20);

		cmpUserInfoWindow_.SetActive(false);
	}

	/// <summary>
	/// Hides and deactivates the ability window before the request is made.
	/// </summary>
	private IEnumerator HuntBeginConnection()
	{
		SetAbilityWindowVisible(false);
		if(abilityWindowObject_ != null)
			abilityWindowObject_.SetActive(false);

		yield return 0;
		StartCoroutine(_HuntBeginConnection());
	}

	// 狩りを始める
	private IEnumerator _HuntBeginConnection()
	{
		// Holds the loading dialog for a fixed two seconds, then sends stage, area, friend, party
		// and ability. The friend id comes from selectMercenaryItem_, so this path needs
		// OnFriendSelect to have run.
		ShowLoadingDialog();
		yield return 0;

		yield return new WaitForSeconds(2.0f);

		int stageId   = huntNeedData_.stageData_.id_;
		int areaId    = huntNeedData_.areaData_.id_;

		int friendId  = selectMercenaryItem_.id_;
		int partyIndex = huntNeedData_.partyIndex_;
		int abilityIndex = huntNeedData_.abilityIndex_;

		Singleton<API.Connector>.instance.StartHunting(delegate(API.Response _res)
		{
			if (_res.isSuccess())
			{
				// On success the returned story and need data replace the scene's copies.
				// SetStamina is set only after the loading dialog has closed.
				StartCoroutine(CmpHuntingScene.StartConnectResult(
					_res,
					delegate(bool _result, StoryData _story, HuntingNeedData _needData)
					{
						storyData_	= _story;
						huntNeedData_ = _needData;

						// 通信完了
						// リトライダイアログ閉じたあと遷移する。
						DismissLoadingDialgog(delegate()
							{
								state_ = State.SetStamina;
							});
					}));
			}
			else
			{
				DismissLoadingDialgog();

				// Codes 5004, 5012 and 5015 each return to the ability window and reopen input.
				// 5012 and 5015 both show the play-period dialog. Any other error offers a retry
				// of this coroutine alone, without hiding the windows again.
				if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5004)
				{
					// スタミナが足りない
					// ウィンドウを戻してダイアログを表示。
					ShowAbilityWindow();
					ShowStaminaShortageDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5012)
				{
					// プレイ期限が切れている
					// ウィンドウを戻してダイアログを表示。
					ShowAbilityWindow();
					ShowAreaPlayErrorDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5015)
				{
					// クリアされていないエリアのため
					// ウィンドウを戻してダイアログを表示。
					ShowAbilityWindow();
					ShowAreaPlayErrorDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else
				{
					Singleton<API.Connector>.instance.LaunchError(
						_res,
						GameObject.Find("UI Root"),
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(_HuntBeginConnection());
						},
						true);
                }
			}
		},
		stageId, areaId, friendId, partyIndex, abilityIndex);
	}

	/// <summary>
	/// Used when errorDialog_ is dismissed: it calls the escape-hunting test endpoint and returns
	/// to the ability window, whatever the response.
	/// </summary>
	private IEnumerator _TestErrorConnect()
	{
		yield return 0;
		ShowLoadingDialog();

		yield return 0;

		Singleton<API.Connector>.instance.Test_EscapeHunting(delegate(API.Response _data)
			{
				DismissLoadingDialgog();
				ShowAbilityWindow();
			});
	}

	/// <summary>
	/// Sends stage, area and party index only; delegation uses neither a friend nor an ability set.
	/// Code 5004 returns to the party window, and any other error retries this coroutine.
	/// </summary>
	private IEnumerator _DelegationConnect()
	{
		ShowLoadingDialog();
		yield return 0;

		int stageId		= huntNeedData_.stageData_.id_;
		int areaId		= huntNeedData_.areaData_.id_;

		int deckInde	= huntNeedData_.partyIndex_;

		Singleton<API.Connector>.instance.AutoHunting(delegate(API.Response _res)
		{
			if (_res.isSuccess())
			{
				StartCoroutine(_DelegationComplete(_res));
			}
			else
			{
				DismissLoadingDialgog();

				if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5004)
				{
					// スタミナが足りない
					// ウィンドウを戻してダイアログを表示。
					ShowPartyWindow();
					ShowStaminaShortageDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else
				{
					Singleton<API.Connector>.instance.LaunchError(
						_res,
						uiRootObject_,
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(_DelegationConnect());
						},
						true);
                }
			}
		},
		stageId,
		areaId,
		deckInde);

		yield return 0;
	}

	/// <summary>
	/// Builds the result data from the delegation response keys drop, gamble, exp, gold, m_exp and
	/// the optional area_bonus. Without a drop array, dropList_ stays unset. It then goes to
	/// SetStamina, so the cost is paid here and GotoHunt opens the result scene.
	/// </summary>
	private IEnumerator _DelegationComplete(API.Response _res)
	{
		yield return 0;

		resultNeedData_						= new ResultNeedData();
		resultNeedData_.areaId_				= huntNeedData_.areaData_.id_;

		// 自動ハンティング膿の処理
		JsonData[] dropGhostJson			= _res.json_.GetJsonArray("drop");

		if (dropGhostJson != null)
		{
			var dropGhost					= new RewardData[dropGhostJson.Length];

			for (var i=0; i<dropGhost.Length; ++i)
			{
				dropGhost[i]				= new RewardData(dropGhostJson[i]);

				TraceLogUtility.Log("first drop(ghost): " + dropGhost[i].type_.ToString());
			}

			resultNeedData_.dropList_		= dropGhost;
		}

		bool gamble							= _res.json_.GetBool("gamble");
		resultNeedData_.isGamble_			= gamble;

		// デバッグ
		TraceLogUtility.Log("gamble=" + gamble);

		resultNeedData_.exp_				= _res.json_.GetInt("exp");
		resultNeedData_.gold_				= _res.json_.GetInt("gold");
		resultNeedData_.mercenaryExp_		= _res.json_.GetInt("m_exp");


		// ボーナス。ハンターランク
		if (_res.json_.IsKey("area_bonus"))
		{
			var typeList					= _res.json_.GetIntArray("area_bonus");
			resultNeedData_.bonusTypeList_	= new HuntingStage.BONUS_TYPE[typeList.Length];

			for (var i=0; i<typeList.Length; ++i)
			{
				resultNeedData_.bonusTypeList_[i]	= (HuntingStage.BONUS_TYPE)typeList[i];
			}
		}

		// Null party slots are skipped, so the unit list is only as long as the filled slots: for
		// example, a five-slot deck with two empty slots yields three entries.
		AllInOneUnitData[] unitList	= cmpHuntPartyMain_.GetDeckUnitData(huntNeedData_.partyIndex_);

		TraceLogUtility.Log("// PartyIndex=" + huntNeedData_.partyIndex_ + " , " + (unitList != null));
		if (unitList != null)
		{
			List<API.UnitData> tempList	= new List<API.UnitData>();

			foreach (var unit in unitList)
			{
				if (unit == null)
					continue;

				TraceLogUtility.Log("// Party ," + unit.partyId_);

				var data	= new API.UnitData(unit);

				tempList.Add(data);
			}

			resultNeedData_.unitDataList_	= new API.UnitData[tempList.Count];
			for (var i=0; i<tempList.Count; ++i)
			{
				resultNeedData_.unitDataList_[i] = tempList[i];
			}
		}

		// Always marked as cleared, because delegation is only allowed on Complete areas.
		resultNeedData_.isAreaClear_ = true;

		yield return 0;
		DismissLoadingDialgog(); 
		yield return 0;

		state_ = State.SetStamina;
	}

	/// <summary>
	/// Created anew on each call. Dismissing it clears delegation mode and returns to the stage
	/// view through OnDismissDialog.
	/// </summary>
	private IEnumerator NotAllCompleteDelegationDialog()
	{
		yield return 0;

		notDelegationDialog_ = Dialog.DialogManager.CreateDialog(
			"委任エラー",
			null,
			"完全制覇していないエリアのため\n委任を実行できません。",
			null,
			"OK",
			true,
			this,
			false,
			dialogViewParent_.transform);

		yield return 0;
		if (notDelegationDialog_ != null)
		{
			// ダイアログ出す。
			notDelegationDialog_.Show();
		}
	}

	/// <summary>
	/// Hides and deactivates the ability window, like HuntBeginConnection, before the endless start
	/// request.
	/// </summary>
	private IEnumerator EndlessHuntBeginConnection()
	{
		SetAbilityWindowVisible(false);
		if(abilityWindowObject_ != null)
			abilityWindowObject_.SetActive(false);

		yield return 0;
		StartCoroutine(_EndlessHuntBeginConnection());
	}

	/// <summary>
	/// Like _HuntBeginConnection, but with no friend id and with the user's EDS values added. Only
	/// 5004 and 5012 are handled locally.
	/// </summary>
	private IEnumerator _EndlessHuntBeginConnection()
	{
		ShowLoadingDialog();
		yield return 0;

		yield return new WaitForSeconds(2.0f);

		int stageId   = huntNeedData_.stageData_.id_;
		int areaId    = huntNeedData_.areaData_.id_;

		int partyIndex = huntNeedData_.partyIndex_;
		int abilityIndex = huntNeedData_.abilityIndex_;

		Singleton<API.Connector>.instance.EndlessDungeonStart(delegate(API.Response _res)
		{
			if (_res.isSuccess())
			{
				StartCoroutine(CmpHuntingScene.StartConnectResult(
					_res,
					delegate(bool _result, StoryData _story, HuntingNeedData _needData)
					{
						storyData_	= _story;
						// 無限ダンジョン用もとの値を入れる
						_needData.stageData_ = huntNeedData_.stageData_;
						_needData.areaData_ = huntNeedData_.areaData_;
						huntNeedData_ = _needData;

						// 通信完了
						// リトライダイアログ閉じたあと遷移する。
						DismissLoadingDialgog(delegate()
							{
								state_ = State.SetStamina;
							});
					}));
			}
			else
			{
				DismissLoadingDialgog();

				if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5004)
				{
					// スタミナが足りない
					// ウィンドウを戻してダイアログを表示。
					ShowAbilityWindow();
					ShowStaminaShortageDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5012)
				{
					// プレイ期限が切れている
					// ウィンドウを戻してダイアログを表示。
					ShowAbilityWindow();
					ShowAreaPlayErrorDialog();

					state_ = State.Main;
                    if(uiFooter_ != null)
					    uiFooter_.SetEnabledAll(true);
				}
				else
				{
					Singleton<API.Connector>.instance.LaunchError(
						_res,
						uiRootObject_,
						delegate(Dialog.DialogButtonType _type)
						{
							// リトライされれば
							StartCoroutine(_EndlessHuntBeginConnection());
						},
						true);
				}
			}
		}, stageId, areaId, partyIndex, abilityIndex, UserDataManager.instance.EDS, UserDataManager.instance.EDS_Index);
	}

	/// <summary>
	/// Runs only when the endless, area, stage and friend windows all exist. When the endless
	/// window has no history yet, the status is fetched before it is shown.
	/// </summary>
	private IEnumerator _GetEndlessDungeonHistoryConnet()
	{
		if (cmpEndlessDungeonWindow_ && cmpAreaWindow_ && cmpStageWindowList_ != null && cmpFriendWindow_)
		{
			yield return 0;

			if (cmpEndlessDungeonWindow_.isSetHistory_ == false)
			{
				ShowLoadingDialog();

				Singleton<API.Connector>.instance.GetEndlessDungeonStatus(
					delegate(API.Response _res)
					{
						if (_res.isSuccess())
						{
							// 成功
							int playCount = _res.json_.GetInt("play_count");
							int endlessScore = _res.json_.GetInt("enemy_score");
							int endlssMaxFloor = _res.json_.GetInt("max_floor");

							cmpEndlessDungeonWindow_.SetEndlessData(playCount, endlessScore, endlssMaxFloor);
							VisibleEndlessDungeonWindow(true);
						}
						else
						{
							// On a first endless entry, a failure falls back to the offline view
							// and a scene reload. Otherwise the scene fades out and the retry runs
							// the gate tap again, repeating the fade-in and this fetch.
							if (isFirstEndlessDungeon_)
							{
								// 通信できない人用に最低限読み込んで表示しておきます
								StartCoroutine(FirstConnectErrorView());
								Singleton<API.Connector>.instance.LaunchError(
									_res,
									GameObject.Find("UI Root"),
									delegate(Dialog.DialogButtonType _type)
									{
										// リトライされれば
										StartCoroutine(GotoHuntingSelectScene());
									},
									false);
							}
							else
							{
								fadeManager_.FadeStart(FadeManager.Type.FadeOut);
								
								Singleton<API.Connector>.instance.LaunchError(
									_res,
									uiRootObject_,
									delegate(Dialog.DialogButtonType _type)
									{
										// リトライされれば
										OnClickEndlessDungeonGate();
									},
									true);
							}
						}
						// Runs after either branch, since the loading dialog was shown before the
						// request.
						DismissLoadingDialgog();
					});
			}
			else
			{
				VisibleEndlessDungeonWindow(true);
			}
		}
	}

	/// <summary>
	/// Opening swaps in the endless background with a fade-out, selects the endless stage into
	/// huntNeedData_, and hides the stage windows, area window, friend window and gate. Closing
	/// brings back the stage windows and clears the area window. cmpHuntPartyMain_ and
	/// cmpEndlessDungeonWindow_ are used without checks, so both must already be loaded.
	/// </summary>
	private void VisibleEndlessDungeonWindow(bool _visible)
	{
		StartCoroutine(_ChangeBGSprite(_visible, true));

		if (_visible)
		{
			OnStageSelect(cmpEndlessDungeonWindow_.stageData_);
			cmpEndlessDungeonWindow_.SetCostText();	// エリアデイリー回数はサブハンティングになってからエリアデータと同期してないので、自分側で更新
			cmpEndlessDungeonWindow_.SetTopic(cmpEndlessDungeonWindow_.stageData_.name_, string.Empty);
		}

		if (cmpStageWindowList_ != null)
		{
			foreach (var window in cmpStageWindowList_)
			{
				if (window)
				{
					window.SetVisible(!_visible);
				}
			}
		}
		if (cmpAreaWindow_)
		{
			if (_visible)
			{
				cmpAreaWindow_.SetVisible(false);
			}
			else
			{
				cmpAreaWindow_.Clear();
			}
		}
		if (_visible && cmpFriendWindow_)
		{
			cmpFriendWindow_.SetVisible(false);
		}

		if(endlessDungeonGate_ != null)
			endlessDungeonGate_.enabled = !_visible;

		isEndlessDungeon_ = _visible;
		// ドローパーティ番号の表示切り替え
		cmpHuntPartyMain_.SetDrawPartyNumberVisible(isEndlessDungeon_);
		cmpEndlessDungeonWindow_.SetVisible(_visible);
	}

	/// <summary>
	/// Fetches friend details for the item. On failure only a Positive button retries, with the
	/// same item and callback.
	/// </summary>
	private void LoadUserDatail(
		HuntingStage.SubMercenaryItem _item,
		Action<HuntingStage.SubMercenaryItem,API.FriendData> _callBack)
	{
		ShowLoadingDialog();

		Singleton<API.Connector>.instance.UserDatail(delegate(API.Response _res)
			{
				DismissLoadingDialgog();

				if (_res.isSuccess())
				{
					API.FriendData friend = _res.ReadFriendDatail();
					_callBack(_item, friend);
				}
				else
				{
					Singleton<API.Connector>.instance.LaunchError(
					_res,
					uiRootObject_,
					delegate(Dialog.DialogButtonType _type)
						{
							if (_type == Dialog.DialogButtonType.Positive)
							{
								LoadUserDatail(_item, _callBack);
							}
						},
					false);
				}
		}, _item.id_);
	}

	// ============================================

	private void LoadSetup()
	{
		// Starts the loading sequence; _Update has already moved to Load and waits there.
		StartCoroutine(_LoadSetup());
	}

	/// <summary>
	/// The windows load one after another in this order; Init is set only once the user info window
	/// is ready.
	/// </summary>
	private IEnumerator _LoadSetup()
	{
		yield return 0;
		yield return StartCoroutine(Load());
		yield return StartCoroutine(_PartyUnitWindow());
		yield return StartCoroutine(_AbilityWindow());
		yield return StartCoroutine(_UserInfoWindow());

		state_ = State.Init;
	}

	// ============================================

	private void GoHuntingStoryScene()
	{
		ChangeScene("HuntingStoryScene", true);
	}

	private void GoHuntingScene()
	{
		StopBGM(0);
		ChangeScene("HuntingScene", true);
	}

	private void GoResultScene()
	{
		ChangeScene("HuntingResultScene", true);
	}

	private void OnClickBackbutton()
	{
		ChangeScene("HomeScene", false);
	}

	/// <summary>
	/// The optional flag is true for the hunting, story and result scenes and false for the return
	/// to the home scene.
	/// </summary>
	private void ChangeScene(string _sceneName, bool _optional)
	{
		FadeManager fadeManager		= Singleton<FadeManager>.instance;
		fadeManager.sceneFadeOutOptional_ = _optional;
		fadeManager.LoadLevel(_sceneName);
	}

	// 共通処理.
	// シーン遷移時に設定するIntentData.
	private void SetData_HuntingScene(HuntingNeedData _needData, bool _isEndlessDungeon = false)
	{
		// 重複、失敗時用
		IntentManager.Intent intentNeedData = new IntentManager.Intent();
		// The need data is always stored under the request-scene intent. When story data exists, a
		// second intent carries it with next-scene flag 1 and the story scene opens first;
		// otherwise the BGM stops and the hunting scene opens.
		intentNeedData.putObject(INTENT_TAG_NEED_DATA, _needData);
		IntentManager.instance.putIntent(IntentManager.INTENT_REQUEST_SCENE, intentNeedData);

		if (storyData_ != null)
		{
			IntentManager.Intent intentStory = new IntentManager.Intent();
			// ハンティング後、遷移先のフラグ
			intentStory.putInt(CmpHuntingStoryScene.INTENT_NEXT_SCENE, 1);
			intentStory.putObject(CmpHuntingStoryScene.INTENT_DATA, storyData_);
			IntentManager.instance.putIntent(CmpHuntingStoryScene.INTENT_REQUEST_KEY, intentStory);

			GoHuntingStoryScene();
			return;
		}

		GoHuntingScene();
	}

	private void SetData_ResultScene(HuntingNeedData _needData)
	{
		// 重複、失敗時用
		IntentManager.Intent intentNeedData = new IntentManager.Intent();
		// The data handed on is resultNeedData_ built by _DelegationComplete, flagged as an auto
		// hunt.
		intentNeedData.putObject(HuntingResultScene.INTENT_TAG_NEED_DATA, resultNeedData_);
		intentNeedData.putBool(HuntingResultScene.INTENT_TAG_AUTO_HUNT, true);
		IntentManager.instance.putIntent(IntentManager.INTENT_REQUEST_SCENE, intentNeedData);

		GoResultScene();
	}

	private void Debug_SetData_EndlessResult()
	{
		// Ends the endless run at floor 0 for the current area.
		SetData_EndlessResult(0, huntNeedData_.areaData_.id_);
	}

	/// <summary>無限ダンジョンを_floor階で終え(EndlessDungeonEnd)、結果画面へ. 狩り(CmpBattleUnitManager)の終わりからも呼ぶ.</summary>
	public static void SetData_EndlessResult(int _floor, int _areaId)
	{
		// Sends the floor together with the score and parameters read from HuntingGameManager. On
		// failure, the retry calls this method again, so those values are read again. On success,
		// the response becomes EndlessResultNeedData with the area id, and the endless result
		// scene loads.
		Singleton<API.Connector>.instance.EndlessDungeonEnd(	
			delegate(API.Response _res)
			{
				if (!_res.isSuccess())
				{
					// リトライで送り直す
					Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (Dialog.DialogButtonType _type) => SetData_EndlessResult(_floor, _areaId), false);
					return;
				}
				EndlessResultNeedData nData = new EndlessResultNeedData(_res.json_ );
				nData.areaId_ = _areaId;

				IntentManager.Intent intentNeedData		= new IntentManager.Intent();
				intentNeedData.putObject(CmpHuntingEndlessResultSceneMain.INTENT_TAG_NEED_DATA, nData);

				IntentManager.instance.putIntent(IntentManager.INTENT_REQUEST_SCENE, intentNeedData);

				FadeManager fadeManager		= Singleton<FadeManager>.instance;
				fadeManager.sceneFadeOutOptional_ = true;
				fadeManager.LoadLevel("HuntingEndlessResultScene");
			}, _floor, HuntingGameManager.instance.EndlessDungeonEnemyScore, 0, 
			HuntingGameManager.instance.EndlessDungeonCode, HuntingGameManager.instance.EndlessDungeonParam1,
			HuntingGameManager.instance.EndlessDungeonParam2, HuntingGameManager.instance.EndlessDungeonParam3,
			HuntingGameManager.instance.EndlessDungeonParam4, HuntingGameManager.instance.EndlessDungeonParam5 );
	}

	/// <summary>
	/// Brings back the stage view and both hides and deactivates the party and ability windows.
	/// </summary>
	private void ShowStageWindow()
	{
		SetViewObjectVisible(true);

		SetPartyWindowVisible(false);
		if (partyWindowObject_ != null)
		{
			partyWindowObject_.SetActive(false);
		}

		SetAbilityWindowVisible(false);
		if (abilityWindowObject_ != null)
		{
			abilityWindowObject_.SetActive(false);
		}
	}

	private void ShowPartyWindow()
	{
		StartCoroutine(_ShowPartyWindow());
	}

	/// <summary>
	/// Waits until at least 0.1 s of frame time has built up (about six or seven frames at 60 fps)
	/// before swapping windows, then asks the party window to refresh.
	/// </summary>
	private IEnumerator _ShowPartyWindow()
	{
		float timeCounter = 0.0f;
		yield return 0;

		while (timeCounter < 0.1f)
		{
			timeCounter += Time.deltaTime;
			yield return 0;
		}

		SetViewObjectVisible(false);
		SetAbilityWindowVisible(false);

		yield return 0;

		// ウィンドウ表示を変える
		SetPartyWindowVisible(true);

		if (partyWindowObject_ != null)
		{
			partyWindowObject_.SetActive(true);
			cmpHuntPartyMain_.LaodStart();
		}
	}

	private void ShowAbilityWindow()
	{
		StartCoroutine(_SwhoAbilityWindow());
	}

	/// <summary>
	/// Same delay and swap as _ShowPartyWindow, but shows the ability window and starts its
	/// refresh.
	/// </summary>
	private IEnumerator _SwhoAbilityWindow()
	{
		float timeCounter = 0.0f;
		yield return 0;

		while (timeCounter < 0.1f)
		{
			timeCounter += Time.deltaTime;
			yield return 0;
		}

		SetViewObjectVisible(false);
		SetPartyWindowVisible(false);

		yield return 0;

		// ウィンドウ表示を変える
		SetAbilityWindowVisible(true);

		if (abilityWindowObject_ != null)
		{
			abilityWindowObject_.SetActive(true);
			cmpAbilityMain_.LoadStart();
		}
	}

	/// <summary>
	/// Hides by moving the view to y = -800 instead of deactivating it, so its children keep their
	/// state.
	/// </summary>
	private void SetViewObjectVisible(bool _visible)
	{
		if (viewObject_ != null)
		{
			if (_visible)
				viewObject_.transform.localPosition = new Vector3(158.0f, 41.0f, 0.0f);
			else
				viewObject_.transform.localPosition = new Vector3(0.0f, -800.0f, 0.0f);
		}
	}

	/// <summary>
	/// Moves the parent of partyWindowObject_, not the object itself; y = 800 is the hidden
	/// position.
	/// </summary>
	private void SetPartyWindowVisible(bool _visible)
	{
		if (partyWindowObject_ != null)
		{
			if (_visible)
			{
				partyWindowObject_.transform.parent.transform.localPosition = Vector3.zero;
			}
			else
			{
				partyWindowObject_.transform.parent.transform.localPosition
					= new Vector3(0.0f, 800.0f, 0.0f);
			}
		}
	}

	/// <summary>
	/// Unlike the party window, the ability window is also activated or deactivated along with the
	/// move.
	/// </summary>
	private void SetAbilityWindowVisible(bool _visible)
	{
		if (abilityWindowObject_ != null)
		{
			if (_visible)
			{
				abilityWindowObject_.transform.parent.transform.localPosition = Vector3.zero;
			}
			else
			{
				abilityWindowObject_.transform.parent.transform.localPosition
					= new Vector3(0.0f, 800.0f, 0.0f);
			}
		}

		if (abilityWindowObject_ != null) 
		{
			abilityWindowObject_.SetActive(_visible);
		}
	}

	/// <summary>
	/// Shows the delegation dialog titled with the area name; nothing happens if the dialog was
	/// never created in _Start.
	/// </summary>
	private void ShowDelegationDialog(HuntingStage.SubHuntArea _areaData)
	{
		if (cmpDelegationDialog_)
		{
			cmpDelegationDialog_.transform.localPosition = Vector3.zero;
			cmpDelegationDialog_.SetTitle(string.Format("委任 {0}", _areaData.name_));

			if (delegationDialog_ != null)
			{
				delegationDialog_.Show();
			}
		}
	}

	/// <summary>
	/// Moves the area info window into view and fills it with the chosen area.
	/// </summary>
	private void ShowAreaInfoWindow(HuntingStage.SubHuntArea _areaData)
	{
		if (infoWindow_)
		{
			infoWindow_.transform.localPosition = Vector3.zero;
			infoWindow_.Open();
			infoWindow_.Setting(_areaData);
		}
	}

	private void ShowAreaPlayErrorDialog()
	{
		StartCoroutine(_ShowAreaPlayErrorDialog());
	}

	/// <summary>
	/// A new dialog is created on each call and replaces the field. A Positive click on it sends
	/// the player to the home scene (OnClickDialog).
	/// </summary>
	private IEnumerator _ShowAreaPlayErrorDialog()
	{
		yield return 0;

		playTimeErrorDialog_	= Dialog.DialogManager.CreateDialog(
			"エラー",
			null,
			"そのエリアの\nプレイ期限は終了しました。",
			null,
			"完了",
			false,
			this,
			false,
			dialogViewParent_.transform);

		yield return 0;
		playTimeErrorDialog_.Show();
	}

	private void ShowStaminaShortageDialog()
	{
		StartCoroutine(_ShowStaminaShortageDialog());
	}

	/// <summary>
	/// useStaminaCharge_ is reset before showing, so only a new Positive click leads to the charge
	/// dialog.
	/// </summary>
	private IEnumerator _ShowStaminaShortageDialog() 
	{
		yield return 0;
		useStaminaCharge_		= false;

		staminaErrorDialog_	= Dialog.DialogManager.CreateDialog(
			"エラー",
			null,
			"スタミナが不足しています。",
			"戻る",
			"回復へ",
			false,
			this,
			false,
			dialogViewParent_.transform);

		yield return 0;
		staminaErrorDialog_.Show();
	}

	private void ShowMaxStaminaShortageDialog()
	{
		StartCoroutine(_ShowMaxStaminaShortageDialog());
	}

	/// <summary>
	/// Shown when even a full gauge cannot cover the cost; OnClickDialog does nothing for it.
	/// </summary>
	private IEnumerator _ShowMaxStaminaShortageDialog()
	{
		yield return 0;
		useStaminaCharge_ = false;

		maxStaminaErrorDialog_ = Dialog.DialogManager.CreateDialog(
			"エラー",
			null,
			"消費スタミナが\nスタミナ上限を超えているため\nプレイできません",
			null,
			"完了",
			false,
			this,
			false,
			dialogViewParent_.transform);

		yield return 0;

		maxStaminaErrorDialog_.Show();
	}

	/// <summary>
	/// Passes the current stone count and the stone cost of a refill to the stamina component,
	/// which shows the charge dialog.
	/// </summary>
	private void ShowStaminaChargeDialog()
	{
		if (cmpStamina_)
		{
			// 所持数
			int curStone	= UserDataManager.instance.SpiritStone;
			int needStone	= UserDataManager.instance.StoneCountStamina;

			cmpStamina_.SetScene(this);
			cmpStamina_.ShowChargeDialog(dialogViewParent_, needStone, curStone);
		}
	}

	/// <summary>
	/// Shown when the gate is tapped while the endless dungeon is closed; its close callback parks
	/// it again.
	/// </summary>
	private void ShowEndlessNoticeWindow()
	{
		if (endlessDungeonNoticeWindow_ != null)
		{
			endlessDungeonNoticeWindow_.transform.localPosition = Vector3.zero;
      endlessDungeonNoticeWindow_.Open();
			endlessDungeonNoticeWindow_.closeFinishDelegate_ = OnEndlessDungeonNoticeCloseFinish;
		}
	}

	/// <summary>
	/// Returns at once if the window, friend or unit is missing. Otherwise it loads the unit asset,
	/// reads the front sprite and closes the bundle before taking the sprite. A failed load
	/// deactivates the window. SetData takes the koma sprite before the icon sprite.
	/// </summary>
	private void ShowUserInfoWindow(API.FriendData _friend,
		Sprite _iconSprite, Sprite _komaSprite)
	{
		if (cmpUserInfoWindow_ == null)
		{
			return;
		}

		if (_friend == null)
		{
			return;
		}

		if (_friend.unit_ == null)
		{
			return;
		}

		ShowLoadingDialog();

		// ユニットアセットの読込		
		UnitAsset.Load(
			_friend.unit_.master_.imgName_,
			delegate(UnitAsset _data)
			{
				DismissLoadingDialgog();
				if (_data == null)
				{
					return;
				}

				if (!_data.isSuccess())
				{
					cmpUserInfoWindow_.SetActive(false);
					return;
				}
				// スプライトをセット
				// モンスター絵をセット

				//オーラ削除		
                _data.ReadFrontSprite();
				_data.CloseBundle();

				Sprite		monsterSprite = _data.GetFrontSprite();


				cmpUserInfoWindow_.transform.localPosition = Vector3.zero;
				cmpUserInfoWindow_.SetData(_friend.unit_, monsterSprite, _komaSprite, _iconSprite, _friend);
			});
	}

	// ============================================

	public bool OnClickDialog(int _dialogId, Dialog.DialogButtonType _btnType)
	{
		// 受け取ったダイアログで分岐。
		if (delegationDialog_ != null && delegationDialog_.id_ == _dialogId)
		{
			// Only a Positive click marks delegation as accepted; the party window opens later, in
			// OnDismissDialog. For the stamina dialog, a running charge timer makes this return
			// false; every other click returns true.
			if (_btnType == Dialog.DialogButtonType.Positive)
			{
				useDelegation_ = true;
			}
		}
		else if (notDelegationDialog_ != null && notDelegationDialog_.id_ == _dialogId)
		{
			// 何もしない
			// 委任失敗
		}
		else if (staminaErrorDialog_ != null && staminaErrorDialog_.id_ == _dialogId)
		{
			if (_btnType == Dialog.DialogButtonType.Positive)
			{
				if (cmpStamina_ != null && cmpStamina_.IsCharge())
				{
					return false;
				}

				useStaminaCharge_ = true;
			}
		}
		else if (maxStaminaErrorDialog_ != null && maxStaminaErrorDialog_.id_ == _dialogId)
		{
			// 何もしない
			// スタミナ上限を超えているので進行できない
		}
		else if (playTimeErrorDialog_ != null && playTimeErrorDialog_.id_ == _dialogId)
		{
			if (_btnType == Dialog.DialogButtonType.Positive)
			{
				// ホームへ戻る
				FadeManager fadeManager = Singleton<FadeManager>.instance;
				fadeManager.sceneFadeOutOptional_ = false;
				fadeManager.LoadLevel("HomeScene");
			}
		}

		return true;
	}

	/// <summary>
	/// Follow-up windows open here, after a dialog has closed, not on the click. An accepted
	/// delegation sets the place name, clears the friend and opens the party window.
	/// </summary>
	public void OnDismissDialog(int _dialogId)
	{
		// 受け取ったダイアログで分岐。
		if (delegationDialog_ != null && delegationDialog_.id_ == _dialogId)
		{
			if (cmpDelegationDialog_)
			{
				cmpDelegationDialog_.transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
			}

			if (useDelegation_)
			{
				string stage	= cmpAreaWindow_.parentStageName_;
				string area		= huntNeedData_.areaData_.name_;
				string placeName = string.Format("{0}[ff9900]>[-]{1}", stage, area);

				cmpHuntPartyMain_.SetPlaceName(placeName);
				cmpHuntPartyMain_.SetFriendData(null);

				ShowPartyWindow();
			}
		}
		else if (notDelegationDialog_ != null && notDelegationDialog_.id_ == _dialogId)
		{
			// 閉じたらエリアを選んだ状態まで戻す
			useDelegation_ = false;
			ShowStageWindow();
		}
		else if (staminaErrorDialog_ != null && staminaErrorDialog_.id_ == _dialogId)
		{
			if (useStaminaCharge_)
			{
				ShowStaminaChargeDialog();
			}
		}
		else if (errorDialog_ != null && errorDialog_.id_ == _dialogId)
		{
			// もう遊べない条件で押されたので期限切れでリトライを実行。
			StartCoroutine(_TestErrorConnect());
		}
	}

	// エリアの委任ボタンを押した
	public void OnClickAreaItemDelegation(HuntingStage.SubHuntArea _areaData)
	{
		// Blocked while the charge timer runs. The stamina check uses the halving rule, then the
		// area is stored and the delegation dialog asks for confirmation.
		if (cmpStamina_ && cmpStamina_.IsCharge())
		{
			// タイマー動作中は遷移不可
			return;
		}
		if (cmpStamina_)
		{
			int setStaminaValue = _areaData.stamina_;
			if (_areaData.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5)
			{
				setStaminaValue = Mathf.CeilToInt(setStaminaValue / 2.0f);
			}
			if (!cmpStamina_.CheckPayment(setStaminaValue))
			{
				ShowStaminaShortageDialog();
				return;
			}
		}
		this.huntNeedData_.areaData_ = _areaData;

		ShowDelegationDialog(_areaData);
	}

	// エリアの情報ボタンを押した
	public void OnClickAreaItemInformation(HuntingStage.SubHuntArea _areaData)
	{
		// Shows the information window for the tapped area.
		ShowAreaInfoWindow(_areaData);
	}

	/// <summary>
	/// Clears the simple fade-out callback so the friend list is not refilled, then fades in and
	/// fetches the history. Opening the window then fades out through _ChangeBGSprite.
	/// </summary>
	public void OnClickEndlessDungeonGate()
	{
    if(isEndlessDungeonOpen_)
    {
		  fadeManager_.SetDelegateSimpleFadeOut(null);
		  fadeManager_.SetDelegateSimpleFadeIn(() => StartCoroutine(_GetEndlessDungeonHistoryConnet()));
		  fadeManager_.FadeStart(FadeManager.Type.FadeIn);
		}
		else
		{
			ShowEndlessNoticeWindow();
		}
	}

  /// <summary>
  /// Parks the notice window at y = 1000 once its close animation ends.
  /// </summary>
  public void OnEndlessDungeonNoticeCloseFinish()
  {
    if(endlessDungeonNoticeWindow_ != null)
    {
      endlessDungeonNoticeWindow_.transform.localPosition = new Vector3(0.0f, 1000.0f, 0.0f);
    }
  }

	// シーンフェード終了
	public void OnSceneFadeOutFinish()
	{
		StartCoroutine(_MercenaryWindow());
	}

	// 無限ダンジョン最初時専用
	private IEnumerator FirstEndlessDungeonStage()
	{
		// Waits one frame, then fetches the history, which opens the endless window directly.
		yield return 0;
		StartCoroutine(_GetEndlessDungeonHistoryConnet());
	}

	// ステージ選択デリゲート
	public void OnStageSelect(HuntingStage.SubHuntStage _stageData)
	{
		// Called by the stage windows and by VisibleEndlessDungeonWindow; it only records the
		// stage.
		this.huntNeedData_.stageData_ = _stageData;
	}

	// エリア選択デリゲート
	public void OnAreaSelect(HuntingStage.SubHuntArea _areaData)
	{
		// 委任時はダイアログを開くため押さない
		if (useDelegation_)
		{
			// Checks run in this order: delegation mode, charge timer, null area, cost above the
			// gauge maximum, then current stamina. For example, cost 15 with Stamina0_5 becomes 8;
			// if StaminaKeyData.MaxStamina were 6, the max-stamina dialog would show.
			return;
		}
		if (cmpStamina_ && cmpStamina_.IsCharge())
		{
			// タイマー動作中は遷移不可
			return;
		}

		if (_areaData != null)
		{
			if (cmpStamina_)
			{
				int setStaminaValue = _areaData.stamina_;
				if (_areaData.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5)
				{
					setStaminaValue = Mathf.CeilToInt(setStaminaValue / 2.0f);
				}

				if (StaminaKeyData.MaxStamina < setStaminaValue)
				{
					// スタミナ上限より、狩りステージに必要なスタミナが高い場合はプレイできない。
					ShowMaxStaminaShortageDialog();
					return;
				}

				if (!cmpStamina_.CheckPayment(setStaminaValue))
				{
					ShowStaminaShortageDialog();
					return;
				}
			}

			this.huntNeedData_.areaData_ = _areaData;

			// 反発を恐れて条件をつける。
			if (cmpFriendWindow_ && cmpAreaWindow_)
			{
				cmpFriendWindow_.SetTopic(
					cmpAreaWindow_.parentStageName_,
					_areaData.name_);
				cmpFriendWindow_.SetVisible(true);

				if (cmpAreaWindow_)
				{
					cmpAreaWindow_.SetVisible(false);
				}
			}
		}
	}

	// フレンド選択デリゲート
	public void OnFriendSelect(HuntingStage.SubMercenaryItem _friendData)
	{

		// The chosen friend is kept for the start request. Its display name is copied into its
		// unit data before that data is passed to the party window; a null item is ignored.
		if (_friendData != null)
		{
			this.selectMercenaryItem_ = _friendData;

			// 反発を恐れて条件をつける。
			if (cmpHuntPartyMain_ && cmpFriendWindow_)
			{
				// エリア名
				string stage	= cmpAreaWindow_.parentStageName_;
				string area		= huntNeedData_.areaData_.name_;
				string placeName = string.Format("{0}[ff9900]>[-]{1}", stage, area);

				cmpHuntPartyMain_.SetPlaceName(placeName);

				// フレンドユーザ情報
				_friendData.unitData_.name_ = _friendData.name_;
				cmpHuntPartyMain_.SetFriendData(_friendData.unitData_);
			}

			ShowPartyWindow();
		}
	}

	// フレンド選択デリゲート
	public void OnFirendCloseBack()
	{
		// Returns from the friend list to the area list.
		if (cmpAreaWindow_)
		{
			cmpAreaWindow_.SetVisible(true);
		}
	}

	// フレンド情報デリゲート
	public void OnFriendInfo(HuntingStage.SubMercenaryItem _friendData,
		Sprite _iconSprite, Sprite _komaSprite)
	{
		// The isActive_ guard stops a second tap from loading while the window is already in use;
		// the window is activated before details load.
		if (cmpUserInfoWindow_ == null)
		{
			return;
		}

		if (cmpUserInfoWindow_.isActive_)
		{
			return;
		}

		cmpUserInfoWindow_.SetActive(true);

		LoadUserDatail(_friendData, delegate(HuntingStage.SubMercenaryItem _mercenary, API.FriendData _friend)
			{

				if (_friend != null)
				{
					// 情報覧を表示する
					ShowUserInfoWindow(_friend, _iconSprite, _komaSprite);
				}
			});
	}

	// エンドレスにチャレンジデリゲート
	public void OnEndlessDungeonChallenge()
	{
		// Uses the first area of the endless stage with the same stamina checks as OnAreaSelect,
		// and sets no friend. The area is stored after ShowPartyWindow starts, which is fine
		// because that coroutine waits before showing anything.
		if (cmpStamina_ && cmpEndlessDungeonWindow_)
		{
			HuntingStage.SubHuntArea areaData = null;

			if (cmpEndlessDungeonWindow_.stageData_ == null)
			{
				return;
			}

			if (cmpEndlessDungeonWindow_.stageData_.area_ == null)
			{
				return;
			}

			if (cmpStamina_ && cmpStamina_.IsCharge())
			{
				// タイマー動作中は遷移不可
				return;
			}

			areaData = cmpEndlessDungeonWindow_.stageData_.area_[0];

			int StaminaValue = areaData.stamina_;
			if (areaData.bonus_type_ == HuntingStage.BONUS_TYPE.Stamina0_5)
			{
				StaminaValue = Mathf.CeilToInt(StaminaValue / 2.0f);
			}

			if (StaminaKeyData.MaxStamina < StaminaValue)
			{
				// スタミナ上限より、狩りステージに必要なスタミナが高い場合はプレイできない。
				ShowMaxStaminaShortageDialog();
				return;
			}

			if (!cmpStamina_.CheckPayment(StaminaValue))
			{
				ShowStaminaShortageDialog();
				return;
			}

			// 顔合わせ画面へ 設定
			if (cmpHuntPartyMain_)
			{
				// トピック
				string topic = cmpEndlessDungeonWindow_.baseTopicText_;
				cmpHuntPartyMain_.SetPlaceName(topic);

				// フレンドユーザ情報
				cmpHuntPartyMain_.SetFriendData(null);
			}

			ShowPartyWindow();
			huntNeedData_.areaData_ = areaData;
		}
	}

	// エンドレスから戻るデリゲート
	public void OnEndlessDungeonCloseBack()
	{
		// Closes the endless window once the fade-in completes; VisibleEndlessDungeonWindow(false)
		// then fades out again.
		fadeManager_.SetDelegateSimpleFadeIn(() => VisibleEndlessDungeonWindow(false));
		fadeManager_.FadeStart(FadeManager.Type.FadeIn);
	}

	/// <summary>
	/// Switches the background first, then fades out. The first endless entry uses the scene fade,
	/// the way the initial screen would. The first-entry flag is cleared in every case, even
	/// without a fade.
	/// </summary>
	public IEnumerator _ChangeBGSprite(bool _endlessDungeon, bool _fadeOut = false)
	{
		yield return 0;

		if (bgSpriteRenderer_)
		{
			bgSpriteRenderer_.sprite = _endlessDungeon ?
				endlessBGSprite_ : normalBGSprite_;
		}
		if (_fadeOut)
        {
			// 無限ダンジョンにいきなり行けるように。ログインボーナス処理などは使用せず、直接フェードアウト
			if (isFirstEndlessDungeon_)
			{
				if (fadeManager_.type_ == FadeManager.Type.Scene)
					fadeManager_.SceneFadeOutStart();
				else
					fadeManager_.FadeStart(FadeManager.Type.FadeOut);
			}
			else
			{
				fadeManager_.FadeStart(FadeManager.Type.FadeOut);
			}
        }
		isFirstEndlessDungeon_ = false;
	}
	
	/// <summary>
	/// Payment callback from the stamina component; it moves the state machine on to the scene
	/// change.
	/// </summary>
	public void OnPaymentStaminaFinish()
	{
		state_ = State.GotoHunt;
	}

	/// <summary>
	/// Opens the charge dialog from the stamina gauge's add button.
	/// </summary>
	public void OnStaminaAddClick()
	{
		ShowStaminaChargeDialog();
	}

	// Stageリスト用
	public void OnToggleChange(CmpStageWindow _cmpStageWindow, bool _toggle)
	{
		// Only a toggle turning on acts. It makes that window current and resets the area window
		// to belong to it.
		if (_toggle)
		{
			currentStageWindow_		= _cmpStageWindow;
			currentStageWindow_.SetVisible(true);
			cmpAreaWindow_.SetVisible(false);
			cmpAreaWindow_.Clear();
			cmpAreaWindow_.parentWindow_ = currentStageWindow_;
		}
	}

	// Tabリスト用　
	public void OnTapTab(bool _toggle, GameObject _obj)
	{
		// Acts when the toggle reports false: it logs a Google Analytics event chosen by the
		// button's object name, then plays the select sound whether or not analytics is available.
		if (!_toggle)
		{
			if (GoogleAnalyticsManager.Instance != null)
			{
				if (_obj.name.Equals("Button_story"))
				{
					GoogleAnalyticsManager.Instance.LogEvent("行動検証",
														"狩り画面",
														"ストーリータブ",
														 1);
				}
				else if (_obj.name.Equals("Button_week"))
				{
					GoogleAnalyticsManager.Instance.LogEvent("行動検証",
														"狩り画面",
														"曜日限定タブ",
														 1);
				}
				else if (_obj.name.Equals("Button_period"))
				{
					GoogleAnalyticsManager.Instance.LogEvent("行動検証",
														"狩り画面",
														"期間限定タブ",
														 1);
				}
			}

			Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT), 1.0f);

		}
	}
}
