/*
 * Runs a debug loop that plays a hunting session against the server a chosen number of times and
 * adds up what it earns. _Start launches _Setup, which fills the pooled log and drop views and,
 * when a session key exists, hands control to the _Update state machine. That state machine
 * fetches stage data once and fills the stage popup. OnStart then drives a chain of coroutines
 * (user status, start, each wave, area, clear) that loops back to StartAPI until the count is
 * passed or any call fails, while DropAccumulationManager aggregates each clear's rewards.
 * _ConnectFinish then lays out the aggregated drops and loads unit icons.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// DebugHuntingLevelupScene用 CmpDebugParty
/// </summary>
public class CmpDebugHuntingLevelupScene : CmpBaseScene
{
	/// <summary>
	/// state_ starts as Idle and is only ever set back to Idle, by _ConnectFinish when a series
	/// ends.
	/// </summary>
	public enum State
	{
		Idle = 0,                   // 停止中
		UserRandom = 1,     
		Finish = 2,
	}

    /// <summary>
    /// Drives _Update: _Setup moves to FirstConnectSetup or Idle, _Update turns FirstConnectSetup
    /// into FirstConnect while starting the stage request, a successful response sets Init, and
    /// Initialize returns to Idle.
    /// </summary>
    public enum SceneState
    {
        Setup,
        FirstConnectSetup,
        FirstConnect,
        Init,
        Idle
    }

    // ダミーデータステージ選択用ポップアップ
    public UIPopupList stagePopupList_ = null;

    // ダミーデータエリア選択用ポップアップ
    public UIPopupList areaPopupList_ = null;

    // コンテンツリスト
    public GameObject[] tabContentList_ = null;

    // テンプレートリスト
    public GameObject[] templateList_ = null;

    // バックアップエリア
    public GameObject backupAreaObject_ = null;

    // 実行回数
    public UILabel inputExcuteLabel_ = null;

    // シーンステート
    private SceneState sceneState_;

	API.CashUnit[] unitCashList_;
	API.CashUnit friendCash_;
	// フレンドID
	int friendId_;
	// 狩りID
	string hungintCode_;
	/// <summary>
	/// count_ is the 1-based number of the hunt about to start; StartAPI increments it before
	/// comparing it with maxExcuteCount_.
	/// </summary>
	int count_ = 0;
	/// <summary>
	/// Number of entries in the wave array of the latest StartHunting response; it bounds the
	/// StartAPI_wave chain.
	/// </summary>
	int waveCount_ = 0;

	State state_ = State.Idle;

    // すべてのステージ情報
    HuntStageData huntStageList_ = null;
    /// <summary>
    /// Holds SubHuntStage objects in the same order as the names in stageItems_, so an index found
    /// in stageItems_ selects the matching stage.
    /// </summary>
    System.Collections.ArrayList allStageList_ = null;
    List<string> stageItems_ = null;
    List<string> areaItems_ = null;
    /// <summary>
    /// currentStage_ and currentArea_ are set from the popups; only when both are non-null do they
    /// supply the IDs that StartAPI_hunt sends.
    /// </summary>
    HuntingStage.SubHuntStage currentStage_ = null;
    HuntingStage.SubHuntArea currentArea_ = null;

	/// <summary>
	/// Upper bound parsed by OnStart from inputExcuteLabel_; it is 0 when the label is missing or
	/// its text does not parse.
	/// </summary>
	int maxExcuteCount_;

    // ログ管理
    LogAccumulationManager logManager_ = null;

    // ドロップ獲得管理
    DropAccumulationManager dropManager_ = null;

    /// <summary>
    /// Drops references and empties the collections; logManager_.Clear also destroys the log labels
    /// currently shown.
    /// </summary>
    public override void _OnDestroy()
    {
        stagePopupList_ = null;
        areaPopupList_ = null;
        inputExcuteLabel_ = null;

        // コンテンツリスト
        if (tabContentList_ != null)
        {
            for (int i = 0; i < tabContentList_.Length; i++)
            {
                tabContentList_[i] = null;
            }
            tabContentList_ = null;
        }
        // テンプレートリスト
        if (templateList_ != null)
        {
            for (int i = 0; i < templateList_.Length; i++)
            {
                templateList_[i] = null;
            }
            templateList_ = null;
        }
        huntStageList_ = null;
        if (allStageList_ != null)
        {
            allStageList_.Clear();
            allStageList_ = null;
        }
        if (stageItems_ != null)
        {
            stageItems_.Clear();
            stageItems_ = null;
        }
        if (areaItems_ != null)
        {
            areaItems_.Clear();
            areaItems_ = null;
        }
        currentStage_ = null;
        currentArea_ = null;

        if (unitCashList_ != null)
        {
            for (int i = 0; i < unitCashList_.Length; i++)
            {
                unitCashList_[i] = null;
            }
            unitCashList_ = null;
        }
        friendCash_ = null;

        // ログ管理クリア
        if (logManager_ != null)
        {
            logManager_.Clear();
            logManager_ = null;
        }
    }

	/// <summary>
	/// The managers are created here so they exist before the _Setup coroutine started in _Start
	/// assigns their templates and content.
	/// </summary>
	public override void _Awake()
	{
	    logManager_ = new LogAccumulationManager();
        dropManager_ = new DropAccumulationManager();
	}

	public override void _Start()
	{
        // Starting in Idle keeps _Update doing nothing until _Setup decides whether to connect.
        sceneState_ = SceneState.Idle;
		StartCoroutine(_Setup());
	}

    public override void _Update()
    {
        switch(sceneState_)
        {
            case SceneState.Setup:
                {

                }
                break;
            case SceneState.FirstConnectSetup:
                {
                    // The coroutine is started and the state moves on in the same frame, so the
                    // stage request is issued once rather than on every frame.
                    StartCoroutine(_FirstConnect());
                    sceneState_ = SceneState.FirstConnect;
                }
                break;
            case SceneState.FirstConnect:
                {

                }
                break;
            case SceneState.Init:
                {
                    // Initialize sets sceneState_ back to Idle, so it runs once per successful
                    // fetch.
                    Initialize();
                }
                break;
            case SceneState.Idle:
                {

                }
                break;
        }
    }

	/*************************************************************************/
	// Connect
	/*************************************************************************/
	/// <summary>
	/// 初回読み込み処理
	/// </summary>
	/// <returns>The setup.</returns>
	public IEnumerator _Setup()
	{
		// Defers the setup work to the frame after _Start.
		yield return 0;

        // ログ管理の準備
        logManager_.templateObject_ = templateList_[(int)TabType.Log];
        logManager_.SetContent(tabContentList_[(int)TabType.Log]);
        logManager_.backupArea_ = backupAreaObject_;
        // Loading yields once per pooled label (50 of them), so this waits more than 50 frames; a
        // log line added while the pool is still empty is silently dropped.
        yield return StartCoroutine(logManager_.Loading());

        // 獲得ドロップ管理の準備
        dropManager_.templateObject_ = templateList_[(int)TabType.Drop];
        dropManager_.SetContent(tabContentList_[(int)TabType.Drop]);
        dropManager_.backupArea_ = backupAreaObject_;
        // The same pooling is used for the drop list, with 60 items.
        yield return StartCoroutine(dropManager_.Loading());

        // セッションキーはあるので、ゲーム開始
        if (Singleton<API.Connector>.instance.IsSsessionKey())
		{
            sceneState_ = SceneState.FirstConnectSetup;
		}
        else
        {
            sceneState_ = SceneState.Idle;
        }
	}

	public IEnumerator _FirstConnect()
	{
		yield return 0;

        ShowLoadingDialog();

        Singleton<API.Connector>.instance.GetHuntingStage((API.Response _res) =>
        {
            // The dialog is dismissed first, whether or not the request succeeded.
            DismissLoadingDialgog();

            if (_res.isSuccess())
            {
                // The parsed stage data is stored and Init is set, so _Update calls Initialize on
                // its next frame.
                HuntStageData huntStageList = HuntStageData.GetInstance();
                huntStageList.Parse(_res.json_);
                this.huntStageList_ = huntStageList;
                sceneState_ = SceneState.Init;
            }
            else
            {
                // エラー時はAPI取得をやり直す
                Singleton<API.Connector>.instance.LaunchError(_res,
                   GameObject.Find("UI Root"),
                   delegate (Dialog.DialogButtonType _type)
                   {
                       // Any button on the error dialog restarts the whole request, so failures
                       // keep prompting until a fetch succeeds.
                       StartCoroutine(_FirstConnect());
                   },
                   false
               );
            }
        });
	}

    // 初期化
    public void Initialize()
    {
        // すべてのステージを設定
        if (this.huntStageList_ != null)
        {
            // Stages are joined story first, then weekly, then limited; this order sets both the
            // popup order and the indexes that OnPopupChangedValue uses.
            List<HuntingStage.SubHuntStage> huntStoryStageList = huntStageList_.GetHuntDataAll(HuntingStage.STAGE_TYPE.Story);
            List<HuntingStage.SubHuntStage> huntWeeklyStageList = huntStageList_.GetHuntDataAll(HuntingStage.STAGE_TYPE.Weekly);
            List<HuntingStage.SubHuntStage> huntLimitedStageList = huntStageList_.GetHuntDataAll(HuntingStage.STAGE_TYPE.Limited);
            allStageList_ = new System.Collections.ArrayList();
            foreach (HuntingStage.SubHuntStage stage in huntStoryStageList)
            {
                allStageList_.Add(stage);
            }
            foreach (HuntingStage.SubHuntStage stage in huntWeeklyStageList)
            {
                allStageList_.Add(stage);
            }
            foreach (HuntingStage.SubHuntStage stage in huntLimitedStageList)
            {
                allStageList_.Add(stage);
            }
            // ステージの文字列情報
            System.Collections.ArrayList nameList = new System.Collections.ArrayList();
            foreach (HuntingStage.SubHuntStage info in allStageList_)
            {
                nameList.Add(info.name_);
            }
            // stageItems_ holds one name per entry of allStageList_, at the same index; if two
            // names are the same, OnPopupChangedValue resolves them to the first index.
            this.stageItems_ = new List<string>(CommonUtility.ListToArray<string>(nameList));

            // ポップアップのセットアップ
            if (this.stagePopupList_)
            {
                // With no stages, the popup keeps its previous items and nothing is selected.
                if (0 < this.stageItems_.Count)
                {
                    this.stagePopupList_.items = this.stageItems_;
                    this.stagePopupList_.value = this.stageItems_[0];
                }
            }
        }

        // Returning to Idle stops _Update from calling Initialize again.
        sceneState_ = SceneState.Idle;
    }

	/// <summary>
	/// 狩りから撤退する
	/// </summary>
	public void OnHuntClear()
	{
		StartCoroutine (EscapeAPI ());
	}

	private IEnumerator EscapeAPI()
	{
		AddLogText("撤退API 実行", LogColor.Default);

		yield return 0;
		ShowLoadingDialog ();

		yield return 0;
        // The callback only dismisses the loading dialog shown above.
        Singleton<API.Connector>.instance.Test_EscapeHunting((API.Response _data) =>
		{
			DismissLoadingDialgog();
		});
	}

    // シーンスタート時ボタンを押されたとき
    public void OnStart()
    {
        // 実行回数取得
        maxExcuteCount_ = 0;
        // If the label is missing or its text is not a number, maxExcuteCount_ stays 0 and the
        // series ends at its first check.
        if (inputExcuteLabel_)
        {
            try
            {
                maxExcuteCount_ = int.Parse(inputExcuteLabel_.text);
            }
            catch (FormatException error)
            {
                AddLogText(error.Message, LogColor.Red);
            }
            catch (ArgumentNullException error)
            {
                AddLogText(error.Message, LogColor.Red);
            }
        }

        // count_ restarts at 0 so each press runs a fresh series, but the totals in dropManager_
        // are kept and add up across presses.
        count_ = 0;

        // The dialog stays up for the whole series; StartAPI dismisses it at the end, or ErrorAPI
        // dismisses it on a failure.
        ShowLoadingDialog();
        StartCoroutine(StartAPI());
    }

    // 戻るボタンを押したとき
    public void OnClose()
    {
        Singleton<FadeManager>.instance.LoadLevel("DebugScene");
    }

	/// <summary>
	/// 繰り返し 最初から
	/// </summary>
	/// <returns>The API.</returns>
	private IEnumerator StartAPI()
	{
       // Incrementing first makes count_ the number of the hunt about to run. With maxExcuteCount_
       // = 3, counts 1, 2 and 3 hunt and count 4 ends the series; a value of 0 runs no hunt at
       // all.
       count_++;

        yield return 0;

        int currentStamina = Singleton<UserDataManager>.instance.Stamina;
        int maxSTamina = Singleton<UserDataManager>.instance.MaxStamina;
        AddLogText(String.Format(">>>>>>>> stamina {0}/{1}", currentStamina, maxSTamina), LogColor.Green);

		yield return 0;

        if (maxExcuteCount_ < count_)
        {
            DismissLoadingDialgog();
            AddLogText(String.Format(">>>>>>>> 実行終了 {0}/{1}", count_, maxExcuteCount_ ), LogColor.Green);
                // _ConnectFinish lays out the drops aggregated over all completed hunts.
                StartCoroutine(_ConnectFinish());
               
            yield break;
        }
        else
        {
            currentStamina = Singleton<UserDataManager>.instance.Stamina;
            maxSTamina = Singleton<UserDataManager>.instance.MaxStamina;
            AddLogText(String.Format("======= 狩りを開始 {0}/{1} =======", count_, maxExcuteCount_), LogColor.Default);
            // Each step starts the next one as a new coroutine, from its response callback, so the
            // series runs as a chain and StartAPI itself ends here.
            StartCoroutine(StartAPI_user());
        }
	}

	/// <summary>
	/// ユーザー情報を取り直してから狩りへ
	/// </summary>
	private IEnumerator StartAPI_user()
	{
		yield return 0;

		// User status is fetched again before every hunt; a failure ends the series through
		// ErrorAPI.
		Singleton<API.Connector>.instance.GetUserStatus((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				ErrorAPI("GetUserStatus", _res);
				return;
			}
			SetUserStatus(_res.ReadUserStatus());
			StartCoroutine(StartAPI_hunt());
		});
	}

	private IEnumerator StartAPI_hunt()
	{
		// These are fallback IDs, used unless both a stage and an area have been chosen; a stage
		// chosen without an area still sends both fallbacks.
		int stageId = 1000;
		int areaId = 10000;
		if ((currentStage_ != null) && (currentArea_ != null))
		{
			stageId = currentStage_.id_;
			areaId = currentArea_.id_;
		}
		yield return 0;

		Singleton<API.Connector>.instance.StartHunting((API.Response _res) =>
		{
			// Error code 5004 is treated as too little stamina: stamina is recovered and the same
			// stage is retried. If recovery fails, ConnectStamina has already reported the error
			// and the chain stops.
			if (_res.resultInfo_ != null && _res.resultInfo_.err_code_ == 5004)
			{
				// スタミナが足りないので回復してやり直す
				StartCoroutine(ConnectStamina((bool _result) =>
				{
					if (_result)
					{
						StartCoroutine(StartAPI_hunt());
					}
				}));
				return;
			}
			if (!_res.isSuccess())
			{
				ErrorAPI("StartHunting", _res);
				return;
			}
			// The stamina value in the server's response replaces the local one.
			Singleton<UserDataManager>.instance.Stamina = _res.json_.GetInt("stamina");
			// The length of the wave array decides how many WaveHunting calls follow.
			waveCount_ = _res.json_.GetJsonArray("wave").Length;
			AddLogText(String.Format("StartHunting stage={0} area={1} wave={2}", stageId, areaId, waveCount_), LogColor.Default);
			StartCoroutine(StartAPI_wave(0));
		},
		stageId, areaId, friendId_, 0, 0);
	}
    private IEnumerator StartAPI_wave(int _wave)
    {
        TraceLogUtility.Log("StartAPI_wave wave=" + _wave);

        yield return 0;

		Singleton<API.Connector>.instance.WaveHunting((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				ErrorAPI("WaveHunting", _res);
				return;
			}
			AddLogText(String.Format("wave {0}/{1}", _wave + 1, waveCount_), LogColor.Default);
			// Waves use zero-based indexes. With 3 waves, indexes 0, 1 and 2 are sent, and after
			// index 2 the chain moves on to AreaHunting; with 0 waves, index 0 is still sent once.
			if (_wave + 1 < waveCount_)
			{
				StartCoroutine(StartAPI_wave(_wave + 1));
			}
			else
			{
				// AreaHunting receives the wave count, not the last index.
				StartCoroutine(StartAPI_area(waveCount_));
			}
		},
		_wave);
    }
    private IEnumerator StartAPI_area(int _wave)
    {
        yield return 0;

		Singleton<API.Connector>.instance.AreaHunting((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				ErrorAPI("AreaHunting", _res);
				return;
			}
			// The status integer is cast to HuntingStage.STATUS, so the log shows the enum name
			// for defined values.
			AddLogText(String.Format("area {0} status={1}", _res.json_.GetInt("area_id"), (HuntingStage.STATUS)_res.json_.GetInt("status")), LogColor.Default);
			StartCoroutine(ClearAPI());
		},
		_wave);
    }

	private IEnumerator ClearAPI()
	{
		yield return 0;

		Singleton<API.Connector>.instance.ClearHunting((API.Response _res) =>
		{
			if (!_res.isSuccess())
			{
				ErrorAPI("ClearHunting", _res);
				return;
			}
			// The drops, exp, gold and m_exp of this clear are added to the running totals before
			// the next hunt starts.
			dropManager_.AddParse(_res.json_);
			AddLogText(String.Format("clear exp={0} gold={1} drop={2}", _res.json_.GetInt("exp"), _res.json_.GetInt("gold"), _res.json_.GetJsonArray("drop").Length), LogColor.Default);

			// 次の狩りへ
			StartCoroutine(StartAPI());
		});
	}

    private IEnumerator ConnectStamina(Action<bool> _callback = null)
    {
	    yield return 0;

		AddLogText("スタミナ回復", LogColor.Yellow);
		// The request sends UserDataManager's StoneCountStamina; on success, the max stamina,
		// stamina and SpiritStone from the server replace the local values.
		Singleton<API.Connector>.instance.RecoveryStamina((API.Response _res) =>
		{
			if (_res.isSuccess())
			{
				API.StaminaRecovery recovery = _res.ReadStaminaRecovery();
				Singleton<UserDataManager>.instance.MaxStamina = recovery.stamina_max_;
				Singleton<UserDataManager>.instance.Stamina = recovery.stamina_;
				Singleton<UserDataManager>.instance.SpiritStone = recovery.sstone_;
			}
			else
			{
				ErrorAPI("RecoveryStamina", _res);
			}
			// The callback receives whether the request succeeded, so StartAPI_hunt retries only
			// after a successful recovery; after a failure, ErrorAPI has already ended the series.
			if (_callback != null)
			{
				_callback(_res.isSuccess());
			}
		},
		Singleton<UserDataManager>.instance.StoneCountStamina);
    }

	/// <summary>
	/// API失敗: ログに赤で残して終了
	/// </summary>
	private void ErrorAPI(string _api, API.Response _res)
	{
		// err_code is logged as -1 when the response has no resultInfo_.
		AddLogText(String.Format("{0} err_code={1}", _api, (_res.resultInfo_ != null) ? _res.resultInfo_.err_code_ : -1), LogColor.Red);
		DismissLoadingDialgog();
		// Even after a failure, the drops gathered so far are shown.
		StartCoroutine(_ConnectFinish());
	}

    private IEnumerator _ConnectFinish()
	{
		yield return 0;

        // カード変化一覧読み込み
        if (dropManager_ != null)
        {
            // The view is laid out before icons load, because LoadingUnitIconSprite only visits
            // items that are already in uiItemList_.
            yield return StartCoroutine(dropManager_.ShowView());
            yield return StartCoroutine(dropManager_.LoadingUnitIconSprite());
        }

        state_ = State.Idle;
	}

    /// <summary>
    /// ログを追加
    /// </summary>
    /// <param name="_log">Log.</param>
    private void AddLogText(string _log, LogColor _color = LogColor.Default)
    {
        // The null check lets logging calls after _OnDestroy do nothing.
        if (logManager_ != null)
        {
            logManager_.AddLog(_log, _color);
        }
    }

    // ポップアップ選択変更
    public void OnPopupChangedValue(UIPopupList _popupList,  UILabel _label)
    {
        // Copies the chosen text into the given label, then updates the selection depending on
        // which popup raised the change.
        if(_popupList && _label)
        {
            string txt = _popupList.value;
            _label.text = txt;
            TraceLogUtility.Log("OnPopupChangedValue#  value=" + txt );

            // ステージ変更
            if(stagePopupList_ == _popupList)
            {
                if(stageItems_ != null && allStageList_ != null)
                {
                    int findIndex = -1;
                    // This is a linear search by name; the index found maps into allStageList_
                    // because Initialize built both lists in the same order.
                    for(int i = 0 ; i < stageItems_.Count; i++)
                    {
                        if(stageItems_[i].Equals(txt))
                        {
                            findIndex = i;
                            break;
                        }
                    }

                    // 選択されているステージ
                    if(0 <= findIndex)
                    {
						currentStage_ = (HuntingStage.SubHuntStage)allStageList_[findIndex];
                        // areaItems_ is reused across stage changes and refilled from the new
                        // stage's areas.
                        if(areaItems_ == null)
                        {
                            areaItems_ = new List<string>();
                        }
                        else
                        {
                            areaItems_.Clear();
                        }

                        // 変更されたステージからエリア名一覧を抜いておく
                        foreach(HuntingStage.SubHuntArea area in currentStage_.area_)
                        {
                            areaItems_.Add(area.name_);
                        }

                        if(areaPopupList_ != null)
                        {
                            // If the new stage has no areas, the area popup keeps its previous
                            // items.
                            if(0 < areaItems_.Count)
                            {
                                areaPopupList_.items = areaItems_;
                                areaPopupList_.value = areaItems_[0];
                            }
                        }

                        TraceLogUtility.Log(">>>> Select Stage = " + currentStage_.name_);
                    }
                }
            }
            else if(areaPopupList_ == _popupList)
            {
                if(currentStage_ != null)
                {
                    if(0 < currentStage_.area_.Length)
                    {
                        // If no area name matches, currentArea_ keeps its previous value.
                        foreach(HuntingStage.SubHuntArea area in currentStage_.area_)
                        {
                            if(area.name_.Equals(txt))
                            {
                                currentArea_ = area;
                                break;
                            }
                        }

                        TraceLogUtility.Log(">>>> Select Area = " + currentArea_.name_);
                    }
                }
            }
        }
    }

    public CmpDebugHuntingLevelupScene() {
    }
    /// <summary>
    /// Shows log lines by moving pooled UILabels from backupArea_ into targetContent_ and recycling
    /// the oldest ones, so labels are created only in Loading and never per line.
    /// </summary>
    public class LogAccumulationManager {
        /// <summary>
        /// MaxLog is the pool size that Loading creates, and ViewMax is the visible count at which
        /// the oldest label is recycled. So at most 39 lines stay visible, and once Loading has
        /// finished the pool of 50 never runs out.
        /// </summary>
        private static readonly int MaxLog = 50;
        private static readonly int ViewMax = 40;
        public GameObject targetContent_ = null;
        public GameObject templateObject_ = null;
        public GameObject backupArea_ = null;
        UIGrid grid_ = null;
        List<UILabel> uiLabelList_ = null;
        List<UILabel> backupLabelList_ = null;
        /// <summary>
        /// A single colour value reused for every line; each LogColor case sets r, g and b, and
        /// alpha is always forced to 1.
        /// </summary>
        Color color_;
        public LogAccumulationManager() {
            uiLabelList_ = new List<UILabel>();
            backupLabelList_ = new List<UILabel>();
        }
        /// <summary>
        /// Destroys only the labels currently shown; pooled labels in backupLabelList_ are not
        /// touched.
        /// </summary>
        public void Clear() {
            // UIラベル一覧をクリア
            if(uiLabelList_ != null){
                for(int i = 0 ; i < uiLabelList_.Count; i++)
                {
                    if(uiLabelList_[i] != null)
                    {
                        uiLabelList_[i].DestroyImmediateObject();
                    }
                }
                uiLabelList_.Clear();
            }
        }
        public void SetContent(GameObject _content)
        {
            this.targetContent_ = _content;
            // grid_ is null when the content has no UIGrid, and AddLog then skips the reposition.
            this.grid_ = _content.GetComponent<UIGrid>();
        }
        public IEnumerator Loading()
        {
            yield return 0;
            // Creating one label per frame spreads the instantiation over MaxLog frames.
            for (int i = 0; i < MaxLog; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(templateObject_);
                obj.transform.parent = backupArea_.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = new Vector3(1,1,1);
                UILabel label = obj.GetComponent<UILabel>();
                backupLabelList_.Add(label);

                yield return 0;
            }
        }

        public void AddLog(string _log, LogColor _color = LogColor.Default)
        {
            UILabel label = null;
            if(backupLabelList_ != null)
            {
                if(0 < backupLabelList_.Count)
                {
                    // Takes the first pooled label; if the pool is empty, the line is dropped
                    // without notice.
                    label = backupLabelList_[0];
                    backupLabelList_.RemoveAt(0);
                }
            }
            if(label == null)
            {
                return;
            }

            color_.a = 1f;
            switch(_color)
            {
            case LogColor.Default:
                {
                    color_.r = 1f;
                    color_.g = 1f;
                    color_.b = 1f;
                }
                break;
            case LogColor.Yellow:
                {
                    color_.r = 1f;
                    color_.g = 1f;
                    color_.b = 0f;
                }
                break;
            case LogColor.Red:
                {
                    color_.r = 1f;
                    color_.g = 0f;
                    color_.b = 0f;
                }
                break;
            case LogColor.Green:
                {
                    color_.r = 0f;
                    color_.g = 1f;
                    color_.b = 0f;
                }
                break;
            case LogColor.Blue:
                {
                    color_.r = 0f;
                    color_.g = 0f;
                    color_.b = 1f;
                }
                break;
            case LogColor.Black:
                {
                    color_.r = 0f;
                    color_.g = 0f;
                    color_.b = 0f;
                }
                break;
            }
            label.text = _log;
            label.color = color_;
            // Moving the label under targetContent_ makes it visible; its localPosition is zeroed
            // and the grid then places it.
            label.transform.parent = this.targetContent_.transform;
            label.transform.localPosition = Vector3.zero;
            this.uiLabelList_.Add(label);

            // 溜まったら
            if(this.backupLabelList_ != null && this.uiLabelList_ != null)
            {
                // When the 40th label is added, the oldest is cleared, moved back under
                // backupArea_ and appended to the pool, which leaves 39 visible.
                if(ViewMax <= this.uiLabelList_.Count)
                {
                    UILabel labelBackup = this.uiLabelList_[0];
                    labelBackup.text = string.Empty;
                    labelBackup.transform.parent = backupArea_.transform;
                    labelBackup.transform.localPosition = Vector3.zero;
                    this.uiLabelList_.RemoveAt(0);
                    this.backupLabelList_.Add(labelBackup);
                }
            }

            // UI再配置
            if(this.grid_ != null)
            {
                // Repositioning lays out the remaining labels after each add or recycle.
                this.grid_.Reposition();
            }
        }
    }

    // 報酬データ
    public class RewardDataAggregation
    {
        /// <summary>
        /// rewardData_ is a separate RewardData that carries the summed volume; the source drops
        /// are not changed.
        /// </summary>
        public RewardData rewardData_;
        /// <summary>
        /// Maps each drop volume to how many drops had that volume; for example, drops of 2, 2 and
        /// 5 give volume_ 9 and {2: 2, 5: 1}.
        /// </summary>
        public Dictionary<int, int> volumeCounterList_;
        public RewardDataAggregation(RewardData _data)
        {
            rewardData_ = new RewardData();
            rewardData_.id_ = _data.id_;
            rewardData_.type_ = _data.type_;
            rewardData_.rank_ = _data.rank_;
            // Volume starts at 0 so that the Add call below counts the first drop exactly once.
            rewardData_.volume_ = 0;

            volumeCounterList_ = new Dictionary<int, int>();

            Add(_data);
        }


        // リワードデータ追加
        public void Add(RewardData _data)
        {
            // After Clear, rewardData_ is null, and the next Add rebuilds it from that drop's
            // fields.
            if (rewardData_ != null)
            {
                rewardData_.volume_ += _data.volume_;
            }
            else
            {
                rewardData_ = new RewardData();
                rewardData_.id_ = _data.id_;
                rewardData_.type_ = _data.type_;
                rewardData_.rank_ = _data.rank_;
                rewardData_.volume_ = _data.volume_;
            }
            // カウントなどをカウント
            if (volumeCounterList_.ContainsKey(_data.volume_))
            {
                this.volumeCounterList_[_data.volume_]++;
            }
            else
            {
                this.volumeCounterList_[_data.volume_] = 1;
            }
        }

        // データクリア
        public void Clear()
        {
            this.rewardData_ = null;
            volumeCounterList_.Clear();
        }
    }

    // 獲得ドロップ
    public class DropAccumulationManager
    {
        /// <summary>
        /// Pool of 60 drop items created by Loading; when 50 are visible, GetItem returns the
        /// oldest to the pool, so at most 49 stay shown.
        /// </summary>
        private static readonly int MaxLog = 60;
        private static readonly int ViewMax = 50;
        public GameObject targetContent_ = null;
        public GameObject templateObject_ = null;
        public GameObject backupArea_ = null;
        UIGrid grid_ = null;
        List<CmpDebugDropItem> uiItemList_ = null;
        List<CmpDebugDropItem> backupItemlList_ = null;
        List<RewardData[]> dropList_ = null;
        List<int> expList_ = null;
        List<int> goldList_ = null;
        List<int> mexpList_ = null;
        /// <summary>
        /// Groups aggregates first by reward type, then by reward id; only the four types in
        /// rewardTypeList_ have buckets.
        /// </summary>
        Dictionary<int, Dictionary<int, RewardDataAggregation>> allDropList_ = null;
        int allExp_ = 0;
        int allGold_ = 0;
        int allMexp_ = 0;
        int huntCount_ = 0;
        /// <summary>
        /// Fixes both which reward types are aggregated and the order in which ShowView lays them
        /// out.
        /// </summary>
        int[] rewardTypeList_;

        Dictionary<string, Sprite> unitIconSprite_ = null;

        public DropAccumulationManager()
        {
            uiItemList_ = new List<CmpDebugDropItem>();
            backupItemlList_ = new List<CmpDebugDropItem>();
            unitIconSprite_ = new Dictionary<string, Sprite>();
            dropList_ = new List<RewardData[]>();
            expList_ = new List<int>();
            goldList_ = new List<int>();
            mexpList_ = new List<int>();
            rewardTypeList_ = new int[] { (int)RewardData.TYPE.Unit, (int)RewardData.TYPE.Material, (int)RewardData.TYPE.Fitment, (int)RewardData.TYPE.ConstructionMaterial };
            allDropList_ = new Dictionary<int, Dictionary<int, RewardDataAggregation>>();
            for(int i = 0 ; i < rewardTypeList_.Length; i++)
            {
                allDropList_.Add(rewardTypeList_[i], new Dictionary<int, RewardDataAggregation>());
            }
            allExp_ = 0;
            allGold_ = 0;
            allMexp_ = 0;
            huntCount_ = 0;
        }

        // 全データクリア（戻るまで保持）
        public void DataClear()
        {
            // Resets the totals and caches, but sets the item lists, sprite cache and
            // rewardTypeList_ to null, so Loading, GetItem, ShowView and LoadingUnitIconSprite
            // need a new instance afterwards.
            if(uiItemList_ != null)
            {
                uiItemList_.Clear();
                uiItemList_ = null;
            }
            if(backupItemlList_ != null)
            {
                backupItemlList_.Clear();
                backupItemlList_ = null;
            }
            if(dropList_ != null)
            {
                dropList_.Clear();
            }
            if(expList_ != null)
            {
                expList_.Clear();
            }
            if(goldList_ != null)
            {
                goldList_.Clear();
            }
            if(mexpList_ != null)
            {
                mexpList_.Clear();
            }
            if(allDropList_ != null)
            {
                for (int i = 0; i < rewardTypeList_.Length; i++)
                {
                    allDropList_[rewardTypeList_[i]].Clear();
                }
                allDropList_.Clear();
            }
            if(unitIconSprite_ != null)
            {
                unitIconSprite_.Clear();
                unitIconSprite_ = null;
            }
            allExp_ = 0;
            allGold_ = 0;
            allMexp_ = 0;
            huntCount_ = 0;
            rewardTypeList_ = null;
        }

        // ビューだけ消す
        public void ViewClear()
        {

        }

        public void SetContent(GameObject _content)
        {
            this.targetContent_ = _content;
            this.grid_ = _content.GetComponent<UIGrid>();
        }

        // ロード
        public IEnumerator Loading()
        {
            yield return 0;
            for (int i = 0; i < MaxLog; i++)
            {
                GameObject obj = (GameObject)GameObject.Instantiate(templateObject_);
                obj.transform.parent = backupArea_.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = new Vector3(1,1,1);
                CmpDebugDropItem item = obj.GetComponent<CmpDebugDropItem>();
                backupItemlList_.Add(item);

                yield return 0;
            }
        }

        public void AddParse(JsonData _json)
        {
			// Counts every clear response passed in, including one without a drop array.
			huntCount_++;
			JsonData[] dropJson = _json.GetJsonArray("drop");
			if (dropJson != null)
			{
				RewardData[] dropDatas = new RewardData[dropJson.Length];

				// リワードデータを生成
				for (int i = 0; i < dropDatas.Length; i++)
				{
					dropDatas[i] = new RewardData(dropJson[i]);
				}
				// The whole parsed array for this hunt is kept in dropList_, separately from the
				// aggregates.
				dropList_.Add(dropDatas);
				for (int i = 0; i < dropDatas.Length; i++)
				{
					int type = (int)dropDatas[i].type_;
					// Drops whose type is not in rewardTypeList_ are kept in dropList_ but not
					// aggregated.
					if (allDropList_.ContainsKey(type))
					{
						Dictionary<int, RewardDataAggregation> list = allDropList_[type];
						int key = dropDatas[i].id_;
						// Repeated drops of the same id add to a single RewardDataAggregation.
						if (list.ContainsKey(key))
						{
							list[key].Add(dropDatas[i]);
						}
						else
						{
							list[key] = new RewardDataAggregation(dropDatas[i]);
						}
					}
				}
			}
			// exp, gold and m_exp come from the same clear response; the per-hunt values go into
			// the lists and the sums into the all* totals.
			int exp = _json.GetInt("exp");
			int gold = _json.GetInt("gold");
			int mexp = _json.GetInt("m_exp");
			expList_.Add(exp);
			goldList_.Add(gold);
			mexpList_.Add(mexp);
			allExp_ += exp;
			allGold_ += gold;
			allMexp_ += mexp;
		}

        public IEnumerator ShowView()
        {
            yield return 0;
            // 区分ごとにアイテムを吐き出す
            for (int i = 0; i < rewardTypeList_.Length; i++)
            {
                int type = rewardTypeList_[i];
                if (!allDropList_.ContainsKey(type))
                {
                    continue;
                }

                // 区分ごと
                Dictionary<int, RewardDataAggregation> itemList = allDropList_[type];
                foreach(KeyValuePair<int, RewardDataAggregation> pair in itemList)
                {
                    RewardDataAggregation data = pair.Value;
                    CmpDebugDropItem targetItem = null;

                    // 既存のからチェック
                    foreach(CmpDebugDropItem item in this.uiItemList_)
                    {
                        if(item.CheckData(data.rewardData_))
                        {
                            targetItem = item;
                            break;
                        }
                    }

                    // 既存のにデータあるか
                    if (targetItem != null)
                    {
                        targetItem.ViewUpdate();
                    }
                    else
                    {
                        // 新しいのあるか
                        targetItem = GetItem();
                        // When the pool is empty, this aggregate is not shown.
                        if (targetItem != null)
                        {
                            targetItem.SetData(data);
                            targetItem.ViewUpdate();
                            // The icon is drawn with null here; LoadingUnitIconSprite sets unit
                            // icons later.
                            targetItem.DrowIcon(null);
                        }
                    }
                    // Yields one frame per aggregate.
                    yield return 0;
                }
            }
            if (this.grid_ != null)
            {
                this.grid_.Reposition();
            }
        }

        // 足りなければバックアップから拾って、往復させる
        private CmpDebugDropItem GetItem()
        {
            CmpDebugDropItem ret = null;
            if(backupItemlList_ != null)
            {
                if(0 < backupItemlList_.Count)
                {
                    ret = backupItemlList_[0];
                    backupItemlList_.RemoveAt(0);
                }
            }

            // The taken item is appended to the visible list; if that brings it to ViewMax (50),
            // the oldest visible item goes back to the pool, so the pool of 60 always keeps items
            // available.
            if( ret != null)
            {
                ret.transform.parent = this.targetContent_.transform;
                ret.transform.localPosition = Vector3.zero;
                this.uiItemList_.Add(ret);

                // 溜まったら
                if(this.backupItemlList_ != null && this.uiItemList_ != null)
                {
                    if(ViewMax <= this.uiItemList_.Count)
                    {
                        CmpDebugDropItem itemBack = this.uiItemList_[0];
                        itemBack.transform.parent = backupArea_.transform;
                        itemBack.transform.localPosition = Vector3.zero;
                        this.uiItemList_.RemoveAt(0);
                        this.backupItemlList_.Add(itemBack);
                    }
                }
            }
            return ret;
        }

        // すべての変化リソースをロードする
        public IEnumerator LoadingUnitIconSprite()
        {
            yield return 0;
            foreach(CmpDebugDropItem item in this.uiItemList_)
            {
                if(item.CheckDataUnit())
                {
                    string spriteName = item.GetIconSpriteName();
                    // Each sprite name is loaded once and cached in unitIconSprite_, and later
                    // items with the same name reuse it.
                    if(unitIconSprite_ != null && !unitIconSprite_.ContainsKey(spriteName))
                    {
                        bool ret = false;
                        UnitAsset.Load(spriteName, (UnitAsset _res) =>
                        {
                            // 商品画像読み込み
                            _res.ReadIconSprite();
                            // The cache key is the loaded asset's ImgName; the icon below is drawn
                            // only if that key matches spriteName.
                            unitIconSprite_[_res.ImgName] = _res.GetIconSprite();
                            ret = true;
                            _res.CloseBundle();
                        });
                        // Polls one frame at a time until the load callback sets ret, so the loads
                        // run one after another.
                        while(!ret)
                        {
                            yield return 0;
                        }
                    }
                    if(unitIconSprite_ != null && unitIconSprite_.ContainsKey(spriteName))
                    {
                        item.DrowIcon(unitIconSprite_[spriteName]);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Each value picks an RGB colour in LogAccumulationManager.AddLog, always at full alpha.
    /// </summary>
    public enum LogColor {
        Default,
        Yellow,
        Red,
        Green,
        Blue,
        Black
    }
    public enum PopupType {
        Stage,
        Area
    }
    /// <summary>
    /// Indexes both templateList_ and tabContentList_ in _Setup.
    /// </summary>
    public enum TabType {
        Log,
        Drop // 獲得ドロップ
    }
}
