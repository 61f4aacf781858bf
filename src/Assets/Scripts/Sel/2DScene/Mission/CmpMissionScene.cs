/*
 * Runs the mission screen: it loads assets, fetches the player's mission list from the server,
 * sorts each entry into one of four tabs, builds a scrolling list of item prefabs for the selected
 * tab, and claims rewards one at a time or all at once. A per-frame state machine in _Update
 * drives startup, and coroutines and server callbacks move it between states. Loaded mission data
 * lives in four lists, and the item components built from them live in four parallel lists; both
 * sets of lists, and every per-tab UI array, are indexed by the MissionType value cast to int.
 * After a claim, the claimed entries are removed from the data lists and the list for the current
 * tab is rebuilt. Reward claims that contain units feed a queue of "new unit" effects, which play
 * one after another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mission;

/// <summary>
/// シーンのクラス
/// </summary>
public class CmpMissionScene : CmpBaseScene, Dialog.DialogCallbackListener
{
	/// <summary>
	/// When true, DebugSetMissionData appends sample missions, and a failed reward response is
	/// handled as if it had succeeded.
	/// </summary>
	private static readonly bool USE_DEBUG_DATA = false;

	public GameObject mainPanel_ = null;
	public GameObject sceneFilter_ = null;				// フェードとかに使う
	public GameObject parentDialog_ = null;

	/// <summary>
	/// The three tab arrays are sized by TOP_TAB_NUM and indexed by (int)MissionType, so each tab
	/// slot has to line up with its enum value.
	/// </summary>
	public GameObject[] frameTopTabs_ = new GameObject[TOP_TAB_NUM];
	public CmpSEButton[] seTopTabs_ = new CmpSEButton[TOP_TAB_NUM];
	public GameObject[] newIconTopTabs_ = new GameObject[TOP_TAB_NUM];

	/// <summary>
	/// The list containers, grids, scroll views and scrollbars are also indexed by
	/// (int)MissionType; one of each exists per tab.
	/// </summary>
	public GameObject[] objMissionListParent_ = null;
	public UIGrid[] gridMissionList_ = null;
	public UIScrollView[] scrollMissionList_ = null;
	public UIScrollBar[] scrollbarMissionList_ = null;

	public UIButton buttonAllGet_ = null;

	public GameObject labelNoneList_ = null;

	public CmpRewardDialog cmpRewardDialog_ = null;
	/// <summary>
	/// Dialog built from cmpRewardDialog_ in _Start and shown after the reward popup reports a
	/// positive result; it is destroyed in _OnDestroy.
	/// </summary>
	private Dialog.DialogItem rewardDialog_ = null;
	/// <summary>
	/// Reward of the mission most recently tapped in OnItemClick; the single-claim branch of
	/// _ConnectionGetReward reads it after the server replies.
	/// </summary>
	private RewardData selectRewardItem_ = null;

	//*****************************************
	//!	ミッションアイテム
	//*****************************************
	public GameObject prefabMissionItem_ = null;					// ミッションアイテム

	/// <summary>
	/// On-screen item components for each tab. They are built lazily by _CreateMissionList only
	/// while the list is empty, and ClearMissionItems destroys them.
	/// </summary>
	private List<CmpMissionItem> missionItemsNormal_ = new List<CmpMissionItem>();
	private List<CmpMissionItem> missionItemsDaily_ = new List<CmpMissionItem>();
	private List<CmpMissionItem> missionItemsWeekly_ = new List<CmpMissionItem>();
	private List<CmpMissionItem> missionItemsLimited_ = new List<CmpMissionItem>();

	/// <summary>
	/// Server entries split by mission type in _StartConnection. Claimed entries are removed from
	/// these lists after each successful reward request.
	/// </summary>
	private List<API.MissionStatusList> normalMissionDatas_ = new List<API.MissionStatusList>();
	private List<API.MissionStatusList> limitedMissionDatas_ = new List<API.MissionStatusList>();
	private List<API.MissionStatusList> dailyMissionDatas_ = new List<API.MissionStatusList>();
	private List<API.MissionStatusList> weeklyMissionDatas_ = new List<API.MissionStatusList>();

    public static readonly int TOP_TAB_NUM = 4;

	/// <summary>
	/// シーンの状態
	/// </summary>
	public enum SceneState {
		/// <summary>
		/// Startup runs Idle → Loading → SceneStartConnectSetup → SceneStartConnecting → SceneInit
		/// → SceneMain, and SceneFinish is never entered here.
		/// </summary>
		Idle = 0,
		Loading,
		SceneStartConnectSetup,
		SceneStartConnecting,
		SceneInit,
		SceneMain,
		SceneFinish,
	};

	//*******************************************
	//!	シーンの制御用
	//*******************************************
	public SceneState sceneState_ { get; private set; }

	private UIAtlas materialAtlas_ = null;
	private FadeManager fadeManager_ = null;
	/// <summary>
	/// Set while a mission-list or reward request is in flight; StartConnection and
	/// ConnectionGetReward return early while it is true, so requests never overlap.
	/// </summary>
	public bool isConnect_ = false;
	/// <summary>
	/// Shared drag area whose target scroll view ChangeMissionType switches to the active tab's
	/// scroll view.
	/// </summary>
	public UIDragScrollView dragScrollView_ = null;
	public CmpNewUnitControl cmpNewUnitControl_ = null;
	/// <summary>
	/// Cache of loaded unit assets keyed by image name, so a unit reward's icon is loaded only once
	/// across list rebuilds.
	/// </summary>
	public Dictionary<string, UnitAsset> unitAssetList_ = null;
	/// <summary>
	/// Pending new-unit effects keyed by image name. Each entry is removed as its effect plays, and
	/// OnNewUnitFinish starts the next one.
	/// </summary>
	public Dictionary<string, RewardData> unitNewEffectList_ = null;

	public MissionType missionType_ { get; private set; }

	//************************************************
    public override void _Awake()
    {
        // The filter stays on until Initialize turns it off when fading in. Switching to
        // MissionType.Wait hides the main panel until the data has arrived.
        sceneFilter_.SetActive(true);

        isConnect_ = false;
        unitAssetList_ = new Dictionary<string, UnitAsset>();

        sceneState_ = SceneState.Idle;
				ChangeMissionType(MissionType.Wait);

		fadeManager_ = Singleton<FadeManager>.instance;
    }
    public override void _Start()
    {
        PlaySceneBGM(1.0f);

		// The reward dialog wrapper is only created when the component is assigned; rewardDialog_
		// stays null otherwise, and _ShowRewardGetDialog checks for that.
		if (cmpRewardDialog_) {
			rewardDialog_ = Dialog.DialogManager.CustomDialog(cmpRewardDialog_, this);
		}

		for(int i = 0; i < scrollMissionList_.Length; ++i) {
			scrollMissionList_[i].onDragStarted = this.onDragStarted;
		}

		// Chaining hook: each time a new-unit effect finishes, OnNewUnitFinish plays the next
		// queued one.
		if (cmpNewUnitControl_) {
			cmpNewUnitControl_.newUnitFinishDelegate_ = OnNewUnitFinish;
		}
    }

    //************************************************
    public override void _Update()
    {
    	// Idle and SceneStartConnectSetup each switch state before starting async work, so the
    	// work starts only once. Loading and SceneStartConnecting just wait, because the coroutine
    	// or server callback advances the state.
    	switch(sceneState_) {
        case SceneState.Idle:
            sceneState_ = SceneState.Loading;
            this.Loading();
            break;
        case SceneState.Loading:
            break;
		case SceneState.SceneStartConnectSetup:
			sceneState_ = SceneState.SceneStartConnecting;
			StartConnection();
			break;
        case SceneState.SceneStartConnecting:
        	break;
        case SceneState.SceneInit:
            // Runs exactly once, after the server callback has sorted the data, and then leaves
            // the machine parked in SceneMain.
            this.Initialize(true);
            sceneState_ = SceneState.SceneMain;
            break;
        case SceneState.SceneMain:
            break;
        case SceneState.SceneFinish:
            break;
        }
    }
    public override void _OnDestroy()
    {
        // Drops every scene reference. The reward dialog is destroyed, and the item GameObjects
        // are destroyed through ClearMissionItems before their lists are nulled.
        mainPanel_ = null;
        sceneFilter_ = null;
		parentDialog_ = null;

		fadeManager_ = null;
		materialAtlas_ = null;

		cmpNewUnitControl_ = null;
		if (unitNewEffectList_ != null) {
			unitNewEffectList_.Clear();
			unitNewEffectList_ = null;
		}

		if (objMissionListParent_ != null) {
			for(int i = 0 ; i < objMissionListParent_.Length ; ++i) {
				objMissionListParent_[i] = null;
			}
		}
		objMissionListParent_ = null;
		if (gridMissionList_ != null) {
			for(int i = 0 ; i < gridMissionList_.Length ; ++i) {
				gridMissionList_[i] = null;
			}
		}
		gridMissionList_ = null;
		if (scrollMissionList_ != null) {
			for(int i = 0 ; i < scrollMissionList_.Length ; ++i) {
				scrollMissionList_[i] = null;
			}
		}
		scrollMissionList_ = null;
		if (scrollbarMissionList_ != null) {
			for(int i = 0 ; i < scrollbarMissionList_.Length ; ++i) {
				scrollbarMissionList_[i] = null;
			}
		}
		scrollbarMissionList_ = null;

		buttonAllGet_ = null;
		labelNoneList_ = null;

		cmpRewardDialog_ = null;

		if (rewardDialog_ != null) {
			rewardDialog_.Destroy();
			rewardDialog_ = null;
		}

        if (frameTopTabs_ != null) {
            for(int i = 0 ; i < frameTopTabs_.Length ; ++i) {
                frameTopTabs_[i] = null;
            }
        }
        frameTopTabs_ = null;
        if (seTopTabs_ != null) {
            for(int i = 0 ; i < seTopTabs_.Length ; ++i) {
                seTopTabs_[i] = null;
            }
        }
        seTopTabs_ = null;
        if (newIconTopTabs_ != null) {
            for(int i = 0 ; i < newIconTopTabs_.Length ; ++i) {
                newIconTopTabs_[i] = null;
            }
        }
        newIconTopTabs_ = null;

		// ミッションデータ
		ClearMissionItems(MissionType.Normal);
		missionItemsNormal_ = null;
		ClearMissionItems(MissionType.Daily);
		missionItemsDaily_ = null;
		ClearMissionItems(MissionType.Weekly);
		missionItemsWeekly_ = null;
		ClearMissionItems(MissionType.Limited);
		missionItemsLimited_ = null;
		if (normalMissionDatas_ != null) {
			normalMissionDatas_.Clear();
		}
		normalMissionDatas_ = null;
		if (limitedMissionDatas_ != null) {
			limitedMissionDatas_.Clear();
		}
		limitedMissionDatas_ = null;
		if (dailyMissionDatas_ != null) {
			dailyMissionDatas_.Clear();
		}
		dailyMissionDatas_ = null;
		if (weeklyMissionDatas_ != null) {
			weeklyMissionDatas_.Clear();
		}
		weeklyMissionDatas_ = null;
		prefabMissionItem_ = null;
		if (unitAssetList_ != null) {
			unitAssetList_.Clear();
			unitAssetList_ = null;
		}
    }
    /// <summary>
    /// Entered from _Update in state Loading; the coroutine it starts moves the machine on.
    /// </summary>
    private void Loading()
    {
        TraceLogUtility.Log("MissionScene : Loading");
		StartCoroutine(_Loading());
    }
	// ロード
    private IEnumerator _Loading()
    {
        // Waits one frame, then waits for the new-unit control to finish loading before allowing
        // the server connection to start.
        yield return 0;

		yield return StartCoroutine(cmpNewUnitControl_.Load());

        sceneState_ = SceneState.SceneStartConnectSetup;

        yield break;
    }
    //************************************************
    private void StartConnection()
    {
        // The icon atlas is fetched first, so materialAtlas_ is set before any item is built with
        // it.
        if (isConnect_) {
            return;
        }

        Singleton<MaterialIconManager>.instance.GetIconAtlas((_atlas) => {
            materialAtlas_ = _atlas;
            StartCoroutine(_StartConnection());
        });
    }
    /// <summary>
    /// Requests the valid mission list and keeps the coroutine alive until the callback sets res.
    /// Both branches clear isConnect_ and set res.
    /// </summary>
    private IEnumerator _StartConnection()
    {
        TraceLogUtility.Log("StartConnection : start");
        ShowLoadingDialog();
        bool res = false;
        isConnect_ = true;
        API.MissionStatusList[] missionDataArr = null;
        Singleton<API.Connector>.instance.GetValidMissionList((_res) => {
            DismissLoadingDialgog();
            if (_res.isSuccess()) {
                TraceLogUtility.Log("StartConnection : success");
                res = true;
                isConnect_ = false;
                // Tab "new" icons are turned off here and recomputed by ChangeMissionType once the
                // data has been sorted.
                for(int i = 0; i < newIconTopTabs_.Length; ++i) {
                    newIconTopTabs_[i].SetActive(false);
                }
                normalMissionDatas_.Clear();
                limitedMissionDatas_.Clear();
                dailyMissionDatas_.Clear();
                weeklyMissionDatas_.Clear();

                missionDataArr = _res.ReadMissionStatusList();
                if (missionDataArr != null) {
                    foreach(var missionData in missionDataArr) {
                        var missionInfo = missionData.missionInfo_;
                        if (missionInfo != null) {
                            TraceLogUtility.Log("missionId_ : " + missionData.missionId_);
                            // Type 2 goes to limited, 3 to daily and 4 to weekly; null or any
                            // other value falls back to normal. Entries without missionInfo_ are
                            // dropped.
                            int? missionType = missionInfo.type_;
                            TraceLogUtility.Log("missionType : " + missionType);
                            if (missionType != null && missionType == 2) {
                                limitedMissionDatas_.Add(missionData);
                            }else if (missionType != null && missionType == 3) {
                                dailyMissionDatas_.Add(missionData);
                            }else if (missionType != null && missionType == 4) {
                                weeklyMissionDatas_.Add(missionData);
                            }else {
                                normalMissionDatas_.Add(missionData);
                            }
                        }
                    }
                }

                TraceLogUtility.Log("normalMissionDatas_ num : " + normalMissionDatas_.Count);
                TraceLogUtility.Log("limitedMissionDatas_ num : " + limitedMissionDatas_.Count);
                TraceLogUtility.Log("dailyMissionDatas_ num : " + dailyMissionDatas_.Count);
                TraceLogUtility.Log("weeklyMissionDatas_ num : " + weeklyMissionDatas_.Count);

                // _Update acts on this no earlier than the next frame, so the debug data and the
                // sort below are finished before Initialize builds the list.
                sceneState_ = SceneState.SceneInit;

                DebugSetMissionData();
                SortMissionData();
            }else {
                TraceLogUtility.Log("StartConnection : error");
                res = true;
                isConnect_ = false;
                // On failure the error dialog's positive button retries StartConnection; because
                // isConnect_ was cleared just before, the retry is not blocked.
                Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(Dialog.DialogButtonType _type) {
                    if (_type == Dialog.DialogButtonType.Positive) {
                        StartConnection();
                    }
                } );
            }
        });
        while (!res)
        {
            yield return 0;
        }
    }

    //************************************************
	private void SortMissionData()
	{
		// Each list is sorted in place with CompareByCleared, so status-2 entries come first and
		// the rest follow in sortNum_ order.
		limitedMissionDatas_.Sort(CompareByCleared);
        normalMissionDatas_.Sort(CompareByCleared);
        dailyMissionDatas_.Sort(CompareByCleared);
        weeklyMissionDatas_.Sort(CompareByCleared);
	}
	/// <summary>
	/// Ranks status 2 above everything else, then by ascending sortNum_. Example: a has status 2
	/// and sortNum 5, b has status 1 and sortNum 1, so numA=1, numB=0, resA=-1 and a sorts first. A
	/// failing status read only logs and counts as not status 2.
	/// </summary>
	private static int CompareByCleared(API.MissionStatusList a, API.MissionStatusList b)
	{
		var numA = 0;
		var numB = 0;
		try {
			if (a.status_ == 2) {
				numA = 1;
			}
		}catch(System.Exception e) {
			TraceLogUtility.Log(e.ToString());
		}
		try {
			if (b.status_ == 2) {
				numB = 1;
			}
		}catch(System.Exception e) {
			TraceLogUtility.Log(e.ToString());
		}

		var resA = numB - numA;
		if (resA != 0) {
			return resA;
		}
		// Reached only when both entries have the same status rank; the sortNum_ difference gives
		// ascending order.
		return a.missionInfo_.sortNum_ - b.missionInfo_.sortNum_;
	}

    //************************************************
    public void Initialize(bool _isFade)
    {
		// 初期化
		ChangeMissionType(MissionType.Normal);

        // Only when fading: the filter is hidden, and the fade manager either finishes a scene
        // transition or starts a plain fade-out, depending on its current type.
        if(_isFade) {
            this.sceneFilter_.SetActive(false);
            if(fadeManager_) {
                if (fadeManager_.type_ == FadeManager.Type.Scene)
                {
                    fadeManager_.SceneFadeOutStart();
                }
                else
                {
                    fadeManager_.FadeStart(FadeManager.Type.FadeOut);
                }
            }
        }
    }

	//************************************************
	public void ChangeMissionType(MissionType _missionType)
	{
		// Switches tabs without discarding existing items, so a tab that has been built before
		// reuses its items.
		ChangeMissionType(_missionType, false);
	}
	/// <summary>
	/// Shows the panel for a real tab, highlights the tab, optionally destroys that tab's items so
	/// they rebuild from the current data, starts the list build, refreshes the all-get button and
	/// recomputes all four "new" icons.
	/// </summary>
	public void ChangeMissionType(MissionType _missionType, bool _needUpdate)
	{
		if (_missionType == MissionType.Wait) {
			mainPanel_.SetActive(false);
		}else{
			mainPanel_.SetActive(true);

			if (dragScrollView_) {
				var index = (int)_missionType;
				// The index check keeps a MissionType outside the scroll array from being used to
				// retarget the drag area.
				if (0 <= index && index < scrollMissionList_.Length) {
					dragScrollView_.scrollView = scrollMissionList_[(int)_missionType];
				}
			}
		}

		missionType_ = _missionType;
		UpdateTopTab(missionType_);
		if (_needUpdate) {
			ClearMissionItems(missionType_);
		}
		CreateMissionList(missionType_);
		UpdateAllGetButton();

		// A tab shows its icon when any of its entries has status 2, the same state the all-get
		// button claims.
		newIconTopTabs_[(int)MissionType.Limited].SetActive(IsCompletedInList(limitedMissionDatas_));
		newIconTopTabs_[(int)MissionType.Normal].SetActive(IsCompletedInList(normalMissionDatas_));
		newIconTopTabs_[(int)MissionType.Daily].SetActive(IsCompletedInList(dailyMissionDatas_));
		newIconTopTabs_[(int)MissionType.Weekly].SetActive(IsCompletedInList(weeklyMissionDatas_));
	}
	/// <summary>
	/// Returns true on the first status-2 entry; an empty list gives false. Unlike IsGetReward it
	/// has no null or exception guard.
	/// </summary>
	private bool IsCompletedInList(List<API.MissionStatusList> _missionList)
	{
		for(int i = 0; i < _missionList.Count; ++i) {
			if (_missionList[i].status_ == 2) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Example: selecting tab 1 puts tab 1 at y=-18 with scale 1, and tabs 0, 2 and 3 at y=0 with
	/// scale 0.9,0.9,1.
	/// </summary>
	private void UpdateTopTab(MissionType _missionType)
	{
		for(int i = 0; i < TOP_TAB_NUM; ++i) {
			var localPos = frameTopTabs_[i].transform.localPosition;
			var localScale = frameTopTabs_[i].transform.localScale;
			if ((int)_missionType == i) {
				localPos.y = -18.0f;
				localScale = Vector3.one;
			}else{
				localPos.y = 0.0f;
				localScale = new Vector3(0.9f, 0.9f, 1.0f);
			}
			frameTopTabs_[i].transform.localPosition = localPos;
			frameTopTabs_[i].transform.localScale = localScale;
		}
	}
	private void CreateMissionList(MissionType _missionType)
	{
        StartCoroutine(_CreateMissionList(_missionType));
	}
	/// <summary>
	/// Picks the data and item lists for the tab, shows only that tab's scroll view, and builds one
	/// item per data entry if none exist yet. It then resets the scrollbar and repositions the
	/// grid. For Wait both lists stay null and only the visibility changes happen.
	/// </summary>
	private IEnumerator _CreateMissionList(MissionType _missionType)
	{
		var res = false;
		List<API.MissionStatusList> missionList = null;
		List<CmpMissionItem> missionItems = null;
		switch(_missionType) {
		case MissionType.Limited:
			missionList = limitedMissionDatas_;
			missionItems = missionItemsLimited_;
			break;
		case MissionType.Normal:
			missionList = normalMissionDatas_;
			missionItems = missionItemsNormal_;
			break;
		case MissionType.Daily:
			missionList = dailyMissionDatas_;
			missionItems = missionItemsDaily_;
			break;
		case MissionType.Weekly:
			missionList = weeklyMissionDatas_;
			missionItems = missionItemsWeekly_;
			break;
		}

		// All scrollbars are hidden first; only the active tab's scrollbar is shown again at the
		// end, and only if the tab has items.
		for (int i = 0; i < scrollMissionList_.Length; ++i) {
			scrollMissionList_[i].gameObject.SetActive(false);
		}
		if (_missionType != MissionType.Wait) {
			scrollMissionList_[(int)_missionType].gameObject.SetActive(true);
		}

		for (int i = 0; i < scrollbarMissionList_.Length; ++i) {
			scrollbarMissionList_[i].gameObject.SetActive(false);
		}

		if (missionList != null) {
			// The "none" label is shown first and hidden as soon as one item is added, so it stays
			// visible only for an empty list.
			labelNoneList_.SetActive(true);
			// Existing items are reused as they are, so a rebuild needs ClearMissionItems first,
			// as in ChangeMissionType with _needUpdate.
			if (missionItems.Count <= 0) {
				for (int i = 0; i < missionList.Count; ++i) {
					// For unit rewards the unit's icon asset is loaded and cached in
					// unitAssetList_ before the item is made, and the coroutine yields each frame
					// until the load callback fires.
					if (missionList[i].missionInfo_.rewardType_ == (int)RewardData.TYPE.Unit) {
						var unitMasterList = MasterUnitData.Load();
						var unit = unitMasterList[missionList[i].missionInfo_.rewardId_];
						string name = unit.imgName_;
						Sprite readSprite = null;
						bool readSpriteEnd = false;

						if (!unitAssetList_.ContainsKey(name)) {
							UnitAsset.Load(name, (_data) => {
								if(_data.isSuccess()) {
									_data.ReadIconSprite();
									_data.CloseBundle();
									readSprite = _data.GetIconSprite();
									unitAssetList_[name] = _data;
								}
								readSpriteEnd = true;
							});
						}else{
							readSpriteEnd = true;
						}
						while(!readSpriteEnd) {
							yield return 0;
						}
					}
					// 待つ間に別の作成が並べていたら任せる
					if (missionItems.Count != i) {
						yield break;
					}

					// Uses the assigned prefab, or else loads the default item prefab by path.
					GameObject missionItem =  (GameObject)Instantiate((prefabMissionItem_ == null)? Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpMissionItem.PrefabPath) : prefabMissionItem_,
																	Vector3.zero,
																	Quaternion.identity);
					missionItem.transform.parent = objMissionListParent_[(int)_missionType].transform;
					// Items are spaced 160 units apart and named by their index, so i=3 sits at
					// y=-480 and is named MissionItem_0003. The grid Reposition at the end then
					// lays them out.
					missionItem.transform.localPosition = new Vector3(0.0f, -160.0f * i, 0.0f);
					missionItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					missionItem.transform.name = "MissionItem_" + string.Format("{0:0000}", missionItems.Count);

					CmpMissionItem itemData = missionItem.GetComponent<CmpMissionItem>();
					if (itemData) {
						itemData.SetData(this, missionList[i], _missionType, materialAtlas_);
						// Item taps go to OnItemClick, and its moving state toggles the loading
						// dialog through ChangeItemMoving.
						itemData.clickDelegate_ = new CmpMissionItem.OnItemClickDelegate(this.OnItemClick);
						itemData.movingDelegate_ = new CmpMissionItem.ChangeItemtMovingDelegate(this.ChangeItemMoving);
						itemData.SetListPos(missionItems.Count);
					}

					// The item is added even if it has no CmpMissionItem component, so Count keeps
					// matching i for the check above.
					missionItems.Add(itemData);
					labelNoneList_.SetActive(false);
				}
			}else {
				labelNoneList_.SetActive(false);
			}
			res = true;
		}else{
			res = true;
			labelNoneList_.SetActive(false);
		}
		// res is always true by this point, so this loop never waits.
		while(!res)
		{
			yield return 0;
		}

		if (_missionType != MissionType.Wait) {
			// The scrollbar value is reset to 0 on every build.
			scrollbarMissionList_[(int)_missionType].value = 0.0f;
			if (missionItems.Count > 0) {
				scrollbarMissionList_[(int)_missionType].gameObject.SetActive(true);
			}else{
				scrollbarMissionList_[(int)_missionType].gameObject.SetActive(false);
			}
			gridMissionList_[(int)_missionType].enabled = true;
			gridMissionList_[(int)_missionType].Reposition();
		}
	}
    /// <summary>
    /// Destroys each non-null item's GameObject and empties the tab's list; null lists and Wait are
    /// ignored.
    /// </summary>
    public void ClearMissionItems(MissionType _missionType)
    {
    	switch(_missionType) {
		case MissionType.Normal:
	    	if (missionItemsNormal_ != null) {
	        	foreach (CmpMissionItem itemData in missionItemsNormal_) {
	            	if (itemData != null) {
		            	Destroy(itemData.gameObject);
	            	}
	        	}
	        	missionItemsNormal_.Clear();
	    	}
			break;
		case MissionType.Daily:
	    	if (missionItemsDaily_ != null) {
	        	foreach (CmpMissionItem itemData in missionItemsDaily_) {
	            	if (itemData != null) {
		            	Destroy(itemData.gameObject);
	            	}
	        	}
	        	missionItemsDaily_.Clear();
	    	}
			break;
		case MissionType.Weekly:
	    	if (missionItemsWeekly_ != null) {
	        	foreach (CmpMissionItem itemData in missionItemsWeekly_) {
	            	if (itemData != null) {
		            	Destroy(itemData.gameObject);
	            	}
	        	}
	        	missionItemsWeekly_.Clear();
	    	}
			break;
		case MissionType.Limited:
	    	if (missionItemsLimited_ != null) {
	        	foreach (CmpMissionItem itemData in missionItemsLimited_) {
	            	if (itemData != null) {
		            	Destroy(itemData.gameObject);
	            	}
	        	}
	        	missionItemsLimited_.Clear();
	    	}
			break;
		}
    }
	/// <summary>
	/// Claims a single mission: the reward is stored in selectRewardItem_ for the success dialog,
	/// then one mission id is sent.
	/// </summary>
	public void OnItemClick(API.MissionStatusList _missionData, int _listPos)
	{
		TraceLogUtility.Log("OnItemClick:" + _listPos);
		//報酬受け取り
		var missionIds = new int[1];
		missionIds[0] = _missionData.missionId_;
		selectRewardItem_ = new RewardData(_missionData.missionInfo_.rewardType_, _missionData.missionInfo_.rewardId_, _missionData.missionInfo_.rewardVolume_);
		ConnectionGetReward(missionIds, false);
	}
	/// <summary>
	/// Called by an item while it animates, so input is blocked by the loading dialog until it
	/// stops.
	/// </summary>
	public void ChangeItemMoving(bool _isMoving)
	{
		if (_isMoving) {
			ShowLoadingDialog();
		}else{
			DismissLoadingDialgog();
		}
	}
	//全受取ボタンの更新
	private void UpdateAllGetButton()
	{
		// For any real tab the button is enabled when any of the four lists, not just the current
		// tab, has a status-2 entry; on Wait it is disabled.
		switch(missionType_)
		{
		case MissionType.Limited:
		case MissionType.Normal:
		case MissionType.Daily:
		case MissionType.Weekly:
		default:
			buttonAllGet_.isEnabled = IsGetRewardAll();
			break;
		case MissionType.Wait:
			buttonAllGet_.isEnabled = false;
			break;
		}
	}
	/// <summary>
	/// Null-safe check for any status-2 entry; an exception while reading an entry is logged and
	/// that entry is skipped.
	/// </summary>
	private bool IsGetReward(List<API.MissionStatusList> _missionList)
	{
		if (_missionList != null) {
			for(int i = 0; i < _missionList.Count; ++i) {
				try {
					if (_missionList[i].status_ == 2) {
						return true;
					}
				}catch(System.Exception e) {
					TraceLogUtility.Log(e.ToString());
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Checks the four lists in turn and stops at the first one with a status-2 entry.
	/// </summary>
	private bool IsGetRewardAll()
	{
		if (IsGetReward(limitedMissionDatas_)) {
			return true;
		}
		if (IsGetReward(normalMissionDatas_)) {
			return true;
		}
		if (IsGetReward(dailyMissionDatas_)) {
			return true;
		}
		if (IsGetReward(weeklyMissionDatas_)) {
			return true;

		}
		return false;
	}

	/// <summary>
	/// Iterates from the end so RemoveAt does not shift entries that have not been visited yet.
	/// </summary>
	private void RemoveGotReward(List<API.MissionStatusList> _missionList)
	{
		if (_missionList != null) {
			for(int i = (_missionList.Count - 1); i >= 0; --i) {
				try {
					if (_missionList[i].status_ == 2) {
						_missionList.RemoveAt(i);
					}
				}catch(System.Exception e) {
					TraceLogUtility.Log(e.ToString());
				}
			}
		}
	}
	/// <summary>
	/// Used after a successful all-get so the claimed entries disappear from every tab.
	/// </summary>
	private void RemoveGotRewardAll()
	{
		RemoveGotReward(limitedMissionDatas_);
		RemoveGotReward(normalMissionDatas_);
		RemoveGotReward(dailyMissionDatas_);
		RemoveGotReward(weeklyMissionDatas_);
	}
	/// <summary>
	/// Removes only the last-positioned entry that matches both the id and status 2, then stops.
	/// </summary>
	private void RemoveGotRewardFromId(List<API.MissionStatusList> _missionList, int _removeId)
	{
		if (_missionList != null) {
			for(int i = (_missionList.Count - 1); i >= 0; --i) {
				try {
					if (_missionList[i].status_ == 2 && _missionList[i].missionId_ == _removeId) {
						_missionList.RemoveAt(i);
						break;
					}
				}catch(System.Exception e) {
					TraceLogUtility.Log(e.ToString());
				}
			}
		}
	}
	//報酬受け取り
	private void ConnectionGetReward(int[] _missionIds, bool _isGetAll)
	{
        // Ignored while another request is in flight; the retry path works because the error
        // branch clears isConnect_ first.
        if (isConnect_) {
            return;
        }
        StartCoroutine(_ConnectionGetReward(_missionIds, _isGetAll));
	}
    /// <summary>
    /// Sends the ids and keeps the coroutine alive until the callback sets res. On success it
    /// queues new-unit effects, removes claimed data and rebuilds the lists. On failure it shows
    /// the error dialog with a retry option.
    /// </summary>
    private IEnumerator _ConnectionGetReward(int[] _missionIds, bool _isGetAll)
    {
        TraceLogUtility.Log("ConnectionGetReward : start");
        ShowLoadingDialog();
        bool res = false;
        isConnect_ = true;
        Singleton<API.Connector>.instance.AcceptMissionReward((_res) => {
			DismissLoadingDialgog();
            if (_res.isSuccess() || USE_DEBUG_DATA) {
                TraceLogUtility.Log("ConnectionGetReward : success");
                res = true;
                isConnect_ = false;
				// The effect queue is reset for each claim, so effects still waiting from an
				// earlier claim are dropped.
				if(unitNewEffectList_ == null) {
					unitNewEffectList_ = new Dictionary<string, RewardData>();
				}else{
					unitNewEffectList_.Clear();
				}

				if (_isGetAll) {
					// These calls gather one unit reward per image name from every status-2 entry,
					// keeping the highest rarity, and they must run before RemoveGotRewardAll
					// deletes those entries.
					CheckCompleteRewardUnit(ref unitNewEffectList_, limitedMissionDatas_);
					CheckCompleteRewardUnit(ref unitNewEffectList_, normalMissionDatas_);
					CheckCompleteRewardUnit(ref unitNewEffectList_, dailyMissionDatas_);
					CheckCompleteRewardUnit(ref unitNewEffectList_, weeklyMissionDatas_);

					var masterList = MasterUnitData.Load();
					List<string> imgNameList = new List<string>();
					foreach(var unitNewItem in unitNewEffectList_) {
						if (unitNewItem.Value == null) {
							continue;
						}
						if (!masterList.ContainsKey(unitNewItem.Value.id_)) {
							continue;
						}
						string imgName = masterList[unitNewItem.Value.id_].imgName_;
						if (!imgNameList.Contains(imgName)) {
							imgNameList.Add(imgName);
						}
					}

					// Locally saved "new" flags are read for the queued image names, and any unit
					// whose flag is already 1 is dropped from the queue.
					var checkList = LocalSaveAccess.GetHuntUnitNewData(imgNameList);
					string keyImgName = LocalSaveAccess.HuntUnitNewParam.image_name.ToString();
					string keyNewFlag = LocalSaveAccess.HuntUnitNewParam.flag.ToString();
					foreach(var result in checkList) {
						var imgResult = (string)result.Values[keyImgName];
						if (unitNewEffectList_.ContainsKey(imgResult) && (int)result.Values[keyNewFlag] == 1) {
							unitNewEffectList_.Remove(imgResult);
						}
					}

					// Only the first queued effect starts here; the rest start one at a time
					// through OnNewUnitFinish.
					if (0 < unitNewEffectList_.Count) {
						var keys = new string[unitNewEffectList_.Keys.Count];
						unitNewEffectList_.Keys.CopyTo(keys, 0);
						if (0 < keys.Length) {
							var newAfter = false;
							StartCoroutine(ShowUnitNewEffect(unitNewEffectList_[keys[0]], newAfter));
						}
					}

					RemoveGotRewardAll();
					// All four tabs are cleared, then ChangeMissionType rebuilds only the current
					// tab; the others rebuild when they are next opened.
					ClearMissionItems(MissionType.Normal);
					ClearMissionItems(MissionType.Daily);
					ClearMissionItems(MissionType.Weekly);
					ClearMissionItems(MissionType.Limited);
					ChangeMissionType(missionType_);

					// Confirmation dialog parented under parentDialog_ with panel depth 15.
					Dialog.DialogItem dialog = Dialog.DialogManager.CreateDialog("一括受取", string.Empty, "報酬を受け取りました。", null, "OK", true, this, false, parentDialog_.transform);
					dialog.SetPanelDepth(15);
					dialog.Show();
				} else {
					// Opens the reward popup for the tapped mission; it returns at once if no
					// reward was stored.
					ShowRewardGetDialog(selectRewardItem_);

					if (selectRewardItem_ != null && selectRewardItem_.type_ == RewardData.TYPE.Unit) {
						var masterList = MasterUnitData.Load();
						if (masterList.ContainsKey(selectRewardItem_.id_)) {
							// The single claimed unit is queued under its image name and then
							// filtered against the saved "new" flags the same way as in the
							// all-get path.
							unitNewEffectList_[masterList[selectRewardItem_.id_].imgName_] = selectRewardItem_;

							List<string> imgNameList = new List<string>();
							foreach(var unitNewItem in unitNewEffectList_) {
								if (unitNewItem.Value == null) {
									continue;
								}
								if (!masterList.ContainsKey(unitNewItem.Value.id_)) {
									continue;
								}
								string imgName = masterList[unitNewItem.Value.id_].imgName_;
								if (!imgNameList.Contains(imgName)) {
									imgNameList.Add(imgName);
								}
							}

							var checkList = LocalSaveAccess.GetHuntUnitNewData(imgNameList);
							string keyImgName = LocalSaveAccess.HuntUnitNewParam.image_name.ToString();
							string keyNewFlag = LocalSaveAccess.HuntUnitNewParam.flag.ToString();
							foreach(var result in checkList) {
								var imgResult = (string)result.Values[keyImgName];
								if (unitNewEffectList_.ContainsKey(imgResult) && (int)result.Values[keyNewFlag] == 1) {
									unitNewEffectList_.Remove(imgResult);
								}
							}

							if (0 < unitNewEffectList_.Count) {
								var newAfter = false;
								StartCoroutine(ShowUnitNewEffect(selectRewardItem_, newAfter));
							}
						}
					}

					// Only the tapped mission is removed, and only from the current tab's list,
					// before that tab is rebuilt with _needUpdate set.
					switch (missionType_){
					case MissionType.Limited:
						RemoveGotRewardFromId(limitedMissionDatas_, _missionIds[0]);
						break;
					case MissionType.Normal:
						RemoveGotRewardFromId(normalMissionDatas_, _missionIds[0]);
						break;
					case MissionType.Daily:
						RemoveGotRewardFromId(dailyMissionDatas_, _missionIds[0]);
						break;
					case MissionType.Weekly:
						RemoveGotRewardFromId(weeklyMissionDatas_, _missionIds[0]);
						break;
					}
					ChangeMissionType(missionType_, true);
				}
            }else {
                TraceLogUtility.Log("ConnectionGetReward : error");
                res = true;
                isConnect_ = false;
                Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(Dialog.DialogButtonType _type) {
                    if (_type == Dialog.DialogButtonType.Positive) {
                        ConnectionGetReward(_missionIds, _isGetAll);
                    }
                } );
            }
        },
		_missionIds);

        while (!res)
        {
            yield return 0;
        }
    }
	/// <summary>
	/// Adds one entry per image name for each status-2 unit reward whose id exists in the unit
	/// master. A candidate replaces an existing entry only if its rarity is strictly higher, so
	/// with equal rarity the first one found is kept.
	/// </summary>
	private void CheckCompleteRewardUnit(ref Dictionary<string, RewardData> _unitList, List<API.MissionStatusList> _missionList)
	{
		if (_unitList == null) {
			_unitList = new Dictionary<string, RewardData>();
		}
		if (_missionList != null) {
			var masterList = MasterUnitData.Load();
			foreach(var item in _missionList) {
				if (item.status_ != 2) {
					continue;
				}
				var missionInfo = item.missionInfo_;
				if (missionInfo == null) {
					continue;
				}
				if (missionInfo.rewardType_ == (int)RewardData.TYPE.Unit) {
					var masterId = missionInfo.rewardId_;
					if (!masterList.ContainsKey(masterId)) {
						continue;
					}
					RewardData reward = new RewardData(missionInfo.rewardType_, masterId, missionInfo.rewardVolume_);
					var imgName = masterList[masterId].imgName_;
					if (_unitList.ContainsKey(imgName)) {
						var registeredReward = _unitList[imgName];
						if (registeredReward != null && masterList.ContainsKey(registeredReward.id_)) {
							if (masterList[masterId].rarity_ <= masterList[registeredReward.id_].rarity_) {
								continue;
							}
						}
					}
					_unitList[imgName] = reward;
				}
			}
		}
	}
	/// <summary>
	/// Loads the unit's icon, big and front sprites, hands them to the new-unit control and sets
	/// its close mode. If the unit is still queued, it is removed from the queue and its "new" flag
	/// is saved. Non-unit or null rewards return at once.
	/// </summary>
	private IEnumerator ShowUnitNewEffect(RewardData _unitReward, bool _newEffectManualClose = true)
	{
		if (_unitReward == null || _unitReward.type_ != RewardData.TYPE.Unit) {
			yield break;
		}
		yield return 0;
		int unitId = _unitReward.id_;

        if (cmpNewUnitControl_ != null) {
            var master = MasterUnitData.Load();
            if (master.ContainsKey(unitId) && master[unitId] != null) {
                AllInOneUnitData unit = AllInOneUnitData.Parse(master[unitId]);
                string imgName = unit.master_.imgName_;
                UnitAsset asset = null;
				bool res = false;

				UnitAsset.Load(imgName, (_data) => {
					if (_data != null) {
						_data.ReadIconSprite();
						_data.ReadBigSprite();
						_data.ReadFrontSprite();
					}
					asset = _data;
					res = true;
				});
				// Waits for the asset callback, which can pass a null asset; the null asset is
				// handed to SetupNewEffect as it is.
				while(!res) {
					yield return 0;
				}

				cmpNewUnitControl_.SetupNewEffect(unit, asset);
				cmpNewUnitControl_.SetupInfoDepth(18);
				cmpNewUnitControl_.ExternalManualClose = _newEffectManualClose;
				// Removing the entry here moves the queue along, so the next OnNewUnitFinish picks
				// the following key.
				if (unitNewEffectList_ != null) {
					if (unitNewEffectList_.ContainsKey(imgName)) {
						StartCoroutine(SaveUnitNewFlag(unitId));
						unitNewEffectList_.Remove(imgName);
					}
				}
            }
        }
	}
	/// <summary>
	/// Waits a frame, then stores the "new" flag as 1 for the unit's image name, so later claims
	/// skip the effect for that image.
	/// </summary>
	private IEnumerator SaveUnitNewFlag(int _unitId)
	{
		yield return 0;
		var master = MasterUnitData.Load();
		if (master != null && master.ContainsKey(_unitId)) {
			string imgName = master[_unitId].imgName_;
			LocalSaveAccess.UpdateUnitNewData(imgName, 1);
		}
	}
	//ミッションIDリストの取得
	private List<int> GetRewardIdsList(List<API.MissionStatusList> _missionList)
	{
		// Collects the missionId_ of every status-2 entry in list order; a null list gives an
		// empty list.
		List<int> retIdList = new List<int>();
		if (_missionList != null) {
			for(int i = 0; i < _missionList.Count; ++i) {
				try {
					if (_missionList[i].status_ == 2) {
						retIdList.Add(_missionList[i].missionId_);
					}
				}catch(System.Exception e) {
					TraceLogUtility.Log(e.ToString());
				}
			}
		}
        return retIdList;
	}

	//報酬獲得ダイアログ表示
	private void ShowRewardGetDialog(RewardData _reward)
	{
		// Null rewards are skipped, which covers an all-get with no tapped item.
		if (_reward == null) {
			return;
		}
		StartCoroutine(_ShowRewardGetDialog(_reward));
	}
	/// <summary>
	/// The popup is activated off screen at y=1200 for a frame while the reward is set, and after
	/// its callback it is moved back and hidden.
	/// </summary>
	private IEnumerator _ShowRewardGetDialog(RewardData _reward)
	{
		yield return 0;
		cmpRewardDialog_.gameObject.SetActive(true);
		cmpRewardDialog_.transform.localPosition = new Vector3(0.0f, 1200.0f, 0.0f);
		yield return 0;
		bool fin = false;
		bool ret = false;
		cmpRewardDialog_.SetRewardItem(_reward, (_ret) => {
			ret = _ret;
			fin = true;
		});
		while(!fin) {
			yield return 0;
		}
		yield return 0;
		cmpRewardDialog_.transform.localPosition = Vector3.zero;
		cmpRewardDialog_.gameObject.SetActive(false);

		yield return 0;
		if (cmpRewardDialog_) {
			// The popup is retitled after use, and the separate rewardDialog_ is shown only if the
			// popup's callback reported true.
			cmpRewardDialog_.SetTitle("GET！");
			cmpRewardDialog_.SetRewardText("クリア報酬をアイテムボックスに送りました！");
		}

		// 報酬獲得ダイアログ表示
		if (ret && rewardDialog_ != null) {
			rewardDialog_.Show();
		}
	}

    /// <summary>
    /// Dialog listener callback; returns true for every button and does nothing else.
    /// </summary>
    public bool OnClickDialog( int _id, Dialog.DialogButtonType _type )
    {
        return true;
    }

    public void OnDismissDialog( int _id )
    {
    }

	//************************************************
	private void onDragStarted() {
	}

	//************************************************
	// ボタン判定データ
	public void OnClickAllGetButton()
	{
		// Sends the ids of all status-2 entries in limited, normal, daily, weekly order as one
		// all-get request.
		GoogleAnalyticsEvent("一括受取");
		Singleton<SoundManager>.instance.Play(SoundType.SE,
												SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.GET_REWARD),
												1.0f);

		var limitedIdList = GetRewardIdsList(limitedMissionDatas_);
		var normalIdList = GetRewardIdsList(normalMissionDatas_);
		var dailyIdList = GetRewardIdsList(dailyMissionDatas_);
		var weeklyIdList = GetRewardIdsList(weeklyMissionDatas_);
		List<int> sendIdList = new List<int>();
		for(int i = 0; i < limitedIdList.Count; ++i) {
			sendIdList.Add(limitedIdList[i]);
		}
		for(int i = 0; i < normalIdList.Count; ++i) {
			sendIdList.Add(normalIdList[i]);
		}
		for(int i = 0; i < dailyIdList.Count; ++i) {
			sendIdList.Add(dailyIdList[i]);
		}
		for(int i = 0; i < weeklyIdList.Count; ++i) {
			sendIdList.Add(weeklyIdList[i]);
		}

		ConnectionGetReward(sendIdList.ToArray(), true);
	}
	// アイテムボックスへボタンを押したとき
	public void OnClickToPresentButton()
	{
		//画面遷移(アイテムBOX)
		GoogleAnalyticsEvent("アイテムボックスへ");
		// Goes to the item box scene through the fade manager.
		Singleton<FadeManager>.instance.LoadLevel("PresentBoxScene");
	}

	// 期間限定タブ
	public void OnClickTabLimited()
	{
		// Each tab handler ignores taps on the tab already shown, plays the tab's SE if assigned,
		// then switches tabs.
		if (missionType_ != MissionType.Limited) {
			GoogleAnalyticsEvent("期間限定");
			if (seTopTabs_[(int)MissionType.Limited] != null) {
				seTopTabs_[(int)MissionType.Limited].OnClickSE();
			}
			ChangeMissionType(MissionType.Limited);
		}
	}
	// 通常タブ
	public void OnClickTabNormal()
	{
		if (missionType_ != MissionType.Normal) {
			GoogleAnalyticsEvent("通常");
			if (seTopTabs_[(int)MissionType.Normal] != null) {
				seTopTabs_[(int)MissionType.Normal].OnClickSE();
			}
			ChangeMissionType(MissionType.Normal);
		}
	}
	// デイリータブ
	public void OnClickTabDaily()
	{
		if (missionType_ != MissionType.Daily) {
			GoogleAnalyticsEvent("デイリー");
			if (seTopTabs_[(int)MissionType.Daily] != null) {
				seTopTabs_[(int)MissionType.Daily].OnClickSE();
			}
			ChangeMissionType(MissionType.Daily);
		}
	}
	// ウィークリータブ
	public void OnClickTabWeekly()
	{
		if (missionType_ != MissionType.Weekly) {
			GoogleAnalyticsEvent("ウィークリー");
			if (seTopTabs_[(int)MissionType.Weekly] != null) {
				seTopTabs_[(int)MissionType.Weekly].OnClickSE();
			}
			ChangeMissionType(MissionType.Weekly);
		}
	}

	/// <summary>
	/// Called when a new-unit effect ends; plays the effect for the first remaining key, if any.
	/// Effects therefore run one by one until ShowUnitNewEffect has removed every entry.
	/// </summary>
	public void OnNewUnitFinish(int _unitId)
	{
		if (unitNewEffectList_ != null && 0 < unitNewEffectList_.Count) {
			var keys = new string[unitNewEffectList_.Keys.Count];
			unitNewEffectList_.Keys.CopyTo(keys, 0);
			if (0 < keys.Length) {
				var newAfter = false;
				StartCoroutine(ShowUnitNewEffect(unitNewEffectList_[keys[0]], newAfter));
			}
		}
	}
    //************************************************
    private void DebugSetMissionData()
    {
		// Returns at once unless USE_DEBUG_DATA is set; otherwise it appends fixed sample entries
		// to the limited and normal lists before SortMissionData runs.
		if (!USE_DEBUG_DATA) {
			return;
		}

        API.MissionStatusList missionStatus = null;
        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "素材を1000個集めよう";
        missionStatus.currentNum_ = 100;
        missionStatus.missionInfo_.ruleNum_ = 1000;
        missionStatus.missionInfo_.rewardVolume_ = 5000;
		missionStatus.missionId_ = 10;
		missionStatus.missionInfo_.sortNum_ = 6;
        missionStatus.missionInfo_.rewardType_ = 6;
        missionStatus.missionInfo_.rewardId_ = 1;
        missionStatus.status_ = 1;
		missionStatus.missionInfo_.startDate_ = System.DateTime.Parse("2016/02/15");
		missionStatus.missionInfo_.endDate_ = System.DateTime.Parse("2016/03/15");
        limitedMissionDatas_.Add(missionStatus);

        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "素材を100個集めよう";
        missionStatus.currentNum_ = 100;
        missionStatus.missionInfo_.ruleNum_ = 100;
        missionStatus.missionInfo_.rewardVolume_ = 1000;
        missionStatus.missionId_ = 11;
		missionStatus.missionInfo_.sortNum_ = 5;
        missionStatus.missionInfo_.rewardType_ = 5;
        missionStatus.missionInfo_.rewardId_ = 1;
        missionStatus.status_ = 2;
		missionStatus.missionInfo_.startDate_ = System.DateTime.Parse("2016/02/15");
		missionStatus.missionInfo_.endDate_ = System.DateTime.Parse("2016/03/15");
        limitedMissionDatas_.Add(missionStatus);

        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "狩りを3回クリアしよう";
        missionStatus.currentNum_ = 1;
        missionStatus.missionInfo_.ruleNum_ = 3;
        missionStatus.missionInfo_.rewardVolume_ = 5;
        missionStatus.missionId_ = 1;
		missionStatus.missionInfo_.sortNum_ = 1;
        missionStatus.missionInfo_.rewardType_ = 3;
        missionStatus.missionInfo_.rewardId_ = 1;
        missionStatus.status_ = 1;
        normalMissionDatas_.Add(missionStatus);

        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "狩りを1回クリアしよう";
        missionStatus.currentNum_ = 1;
        missionStatus.missionInfo_.ruleNum_ = 1;
        missionStatus.missionInfo_.rewardVolume_ = 1;
        missionStatus.missionId_ = 2;
		missionStatus.missionInfo_.sortNum_ = 2;
        missionStatus.missionInfo_.rewardType_ = 1;
        missionStatus.missionInfo_.rewardId_ = 5;
        missionStatus.status_ = 2;
        normalMissionDatas_.Add(missionStatus);

        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "狩りを5回クリアしよう";
        missionStatus.currentNum_ = 5;
        missionStatus.missionInfo_.ruleNum_ = 5;
        missionStatus.missionInfo_.rewardVolume_ = 10;
        missionStatus.missionId_ = 3;
		missionStatus.missionInfo_.sortNum_ = 3;
        missionStatus.missionInfo_.rewardType_ = 2;
        missionStatus.missionInfo_.rewardId_ = 1;
        missionStatus.status_ = 2;
        normalMissionDatas_.Add(missionStatus);

        missionStatus = new API.MissionStatusList(null);
        missionStatus.missionInfo_ = new API.MissionInfo(null);
        missionStatus.missionInfo_.name_ = "狩りを10回クリアしよう";
        missionStatus.currentNum_ = 10;
        missionStatus.missionInfo_.ruleNum_ = 10;
        missionStatus.missionInfo_.rewardVolume_ = 20;
        missionStatus.missionId_ = 4;
		missionStatus.missionInfo_.sortNum_ = 4;
        missionStatus.missionInfo_.rewardType_ = 4;
        missionStatus.missionInfo_.rewardId_ = 1;
        missionStatus.status_ = 2;
        normalMissionDatas_.Add(missionStatus);
    }
	//GoogleAnalyticsイベント
	private void GoogleAnalyticsEvent(string _label)
	{
		// Logs an event with a fixed category and action, the given label and value 1.
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ミッション画面", _label, 1);
	}
}
