/*
 * Builds the present list for one view page inside an NGUI scroll view. SetData destroys the old
 * item objects under "Scroll View/Grid", then starts SetPresentData or SetHistoryData. Those can
 * fetch one server page into presentData_, take one half of it, load unit sprites through
 * _LoadUnit and spawn items in CreateItem, then report the server's per-page size through
 * endSetDataDelegate_. CreateDictionary must run first, because _LoadUnit and CreateItem use
 * unitAssetList_ without a null check. SetBaseScene must also run first, because a failed request
 * always calls cmpBaseScene_. presentItemList_ holds the spawned items for the check-box helpers
 * and for ChangeData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using API;

/// <summary>
/// 
/// プレゼント一覧を管理するScrollView
/// 
/// </summary>
public class CmpPresentBoxScrollView : MonoBehaviour
{
	// プロトタイプ生成用

	public GameObject prePresentItem_;
	// ユニットがいない時の表示
	public GameObject presentNoneText_;
	
	public delegate void EndSetData( int _prePage );
	/// <summary>
	/// Called at the end of SetPresentData and SetHistoryData without a null check, so it must be
	/// assigned before SetData runs.
	/// </summary>
	public EndSetData endSetDataDelegate_;
	
	private CmpBaseScene cmpBaseScene_ = null;
	// ユニットのアセット格納用
	private Dictionary<string,UnitAsset> unitAssetList_ = null;
	private UnitOptionAsset unitOptionAsset_ = null;
	
	// ページごとのチェック状況
	private Dictionary<int, bool> presentCheckList_ = null;
	// 生成したのアイテムを管理
	private ArrayList presentItemList_ = null;
	// ページサイズ
	private int prePage_ = 0;
	// APIで取得したプレゼントをすべて格納
	private ArrayList presentData_;
	
	void Start()
	{

	}
	
	void Update ()
	{
	}

	/// <summary>
	/// Clears and drops the cached collections when the component is destroyed.
	/// </summary>
	void OnDestroy()
	{
		if (unitAssetList_ != null)
		{
			unitAssetList_.Clear();
			unitAssetList_ = null;
		}
		
		if (presentData_ != null)
		{
			presentData_.Clear();
			presentData_ = null;
		}
		
		if (presentItemList_ != null)
		{
			presentItemList_.Clear();
			presentItemList_ = null;
		}
		
		if (presentCheckList_ != null)
		{
			presentCheckList_.Clear();
			presentCheckList_ = null;
		}
	}
	
	// ページ切り替え
	public IEnumerator SetData(int _numPage, PresentBoxData.TopTab _topTab, bool _history, UnitOptionAsset _unitOptionAsset, bool _connect, UIAtlas _atlas)
	{
		// presentData_ is kept between calls, so a later call with _connect false reuses the
		// server page fetched last time.
		if (presentData_ == null)
		{
			presentData_ = new ArrayList();
		}

		if(presentItemList_ == null)
		{
			presentItemList_ = new ArrayList();
		}
		else
		{
			presentItemList_.Clear();
		}

		// Destroy only takes effect at the end of the frame, so the one-frame yield below lets the
		// old items go before new ones are added to the same grid.
		CmpPresentItem[] cmpItems = transform.FindChild("Scroll View/Grid").GetComponentsInChildren<CmpPresentItem>();
		if(cmpItems.Length != 0)
		{
			for(int i = 0; i < cmpItems.Length; i++)
			{
				Destroy(cmpItems[i].gameObject);
			}
			yield return null;
		}
	
		unitOptionAsset_ = _unitOptionAsset;

		CmpTouchManager.SetTouchable(true);

		// Runs as a separate coroutine, so SetData finishes at once; completion is reported only
		// through endSetDataDelegate_.
		if(!_history)
		{
			StartCoroutine( SetPresentData(_numPage, _topTab, _connect, _atlas) );
		}
		else
		{
			StartCoroutine( SetHistoryData(_numPage, _connect, _atlas) );
		}

	}
	
	/************************************************
		ページ切り替え処理
	************************************************/
	// ページ切り替え
	private IEnumerator SetPresentData(int _numPage, PresentBoxData.TopTab _topTab, bool _connect, UIAtlas _atlas)
	{
		bool isConnect = false;

		API.PresentData[] presents = null;
		
		// Each server page holds two view pages, so view pages 0 and 1 map to server page 0, and
		// pages 2 and 3 map to server page 1 (3/2 = 1).
		int page = 0;
		if(_numPage >  1){
			page = _numPage/2;
		}
		
		TraceLogUtility.Log(_numPage+" -> "+page+" :"+_connect.ToString());
		// When _connect is false, no request is made and the presentData_ already held is sliced
		// again, e.g. when moving between pages 2 and 3.
		if(_connect)
		{
			presentData_.Clear();
			// The callback runs only on a successful response, including one from a retry started
			// in the error dialog; until then isConnect stays false.
			StartCoroutine(_GetPresents((PresentData[] _presents, int _totalCount, int _prePage) =>
			{
				if(_presents != null)
				{
					for(int i = 0; i < _presents.Length; i++)
					{
						presentData_.Add(_presents[i]);
					}
				}
				prePage_ = _prePage;
				isConnect = true;
			},
			page,
			_topTab,
			false,
			false));
		}
		else
		{
            isConnect = true;
		}
		while(isConnect == false)
		{
			yield return 0;
		}

		// The flag is reset so it can be reused to wait for unit loading below.
		isConnect = false;
		ArrayList pageData = new ArrayList();
		// Even pages (and 0) take indices below maxPageItem_ and odd pages take the rest. For
		// example, if maxPageItem_ were 10 and 20 presents were held, page 3 would get indices 10
		// to 19.
		for(int i = 0; i < presentData_.Count; i++)
		{
			if(_numPage == 0 ||
			   _numPage%2 == 0)
			{
				if(i < CmpPresentBoxSceneMain.maxPageItem_)
				{
					pageData.Add(presentData_[i]);
				}
			}
			else
			{
				if(i >= CmpPresentBoxSceneMain.maxPageItem_)
				{
					pageData.Add(presentData_[i]);
				}
			}
		}
		presents = CommonUtility.ListToArray<PresentData>(pageData);
		
		// An empty slice shows the "none" label instead of items; the delegate below is still
		// called.
		if(presents != null && presents.Length != 0)
		{		
			LoadUnit(() =>
			{
				CreateItem(presents, _atlas);
				isConnect = true;
			}, presents);
		}
		else
		{
			// プレゼントがありません。
			presentNoneText_.SetActive(true);
			string message = "ユニットはいません";
			if(_topTab == PresentBoxData.TopTab.Other)
			{
				message = "アイテムはありません";
			}
			presentNoneText_.GetComponent<UILabel>().text = message;
			
			isConnect = true;
		}

		while (isConnect == false)
		{
			yield return 0;
		}
		
		// On the _connect false path, prePage_ still holds the per-page value from the last fetch.
		endSetDataDelegate_(prePage_);
	}

	/// <summary>
	/// Follows the same flow as SetPresentData, but uses the history request, which takes no tab
	/// and has a single empty message.
	/// </summary>
	public IEnumerator SetHistoryData(int _numPage, bool _connect, UIAtlas _atlas)
	{
		bool isConnect = false;
		API.PresentData[] presents = null;

		int page = 0;
		if(_numPage >  1)
		{
			page = _numPage/2;
		}
		
		TraceLogUtility.Log("history "+_numPage+" -> "+page+" :"+_connect.ToString());
		if(_connect)
		{
			presentData_.Clear();
			StartCoroutine(_GetPresentsHistory((PresentData[] _presents, int _totalCount, int _prePage) =>
			{
				if(_presents != null)
				{
					for(int i = 0; i < _presents.Length; i++)
					{
						presentData_.Add(_presents[i]);
					}
				}
				prePage_ = _prePage;
				isConnect = true;
			}, 
			page,
			false,
			false));
		}
		else
		{
            isConnect = true;
		}
		while(isConnect == false)
		{
			yield return 0;
		}

		isConnect = false;
		ArrayList pageData = new ArrayList();
		for(int i = 0; i < presentData_.Count; i++)
		{
			if(_numPage == 0 ||
			   _numPage%2 == 0)
			{
				if(i < CmpPresentBoxSceneMain.maxPageItem_)
				{
					pageData.Add(presentData_[i]);
				}
			}
			else
			{
				if(i >= CmpPresentBoxSceneMain.maxPageItem_)
				{
					pageData.Add(presentData_[i]);
				}
			}
		}
		presents = CommonUtility.ListToArray<PresentData>(pageData);

		if(presents != null && presents.Length != 0)
		{		
			LoadUnit(() =>
			{
				CreateItem(presents, _atlas);
				isConnect = true;
			}, presents);
		}
		else
		{
			// プレゼントがありません。
			presentNoneText_.SetActive(true);
			presentNoneText_.GetComponent<UILabel>().text = "プレゼントがありません。";
			isConnect = true;
		}

		while (isConnect == false)
		{
			yield return 0;
		}

		endSetDataDelegate_(prePage_);
	}

	/// <summary>
	/// The coroutine only starts the request and ends after one frame. The result reaches _load
	/// later from the response callback, with total_count and per_page read from the JSON.
	/// </summary>
	public IEnumerator _GetPresents(System.Action<PresentData[], int, int> _load, 
									int _numPage, 
									PresentBoxData.TopTab _topTab, 
									bool _totalCount, 
									bool _connect)
	{
		API.PresentData[] presents = null;
		int totalCount = -1;
		int prePage = 0;


		// Only retries pass true here, so the first attempt shows no loading dialog while retries
		// do.
		if(_connect)
		{
			cmpBaseScene_.ShowLoadingDialog();
		}

		// The tab is sent as its enum value plus one; for example, a tab with value 0 is sent as
		// 1.
		Singleton<Connector>.instance.GetPresents((Response _res) =>
		{
			if(_res.isSuccess())
			{
				presents = _res.ReadPresents();
				totalCount = _res.json_.GetInt("total_count");
				prePage = _res.json_.GetInt("per_page");
				_load(presents, totalCount, prePage);
			}
			else
			{
				cmpBaseScene_.DismissLoadingDialgog(null);

				// Choosing the positive button restarts the same request with the same _load, so
				// the caller's wait ends only when a retry succeeds.
				Singleton<Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (Dialog.DialogButtonType _type) =>
				{
					if(_type == Dialog.DialogButtonType.Positive)
					{
						StartCoroutine( _GetPresents(_load, _numPage, _topTab, _totalCount, true) );
					}
				},
					false);
			}
		}, _numPage, (int)_topTab + 1, _totalCount);
		
		yield return 0;
	}

	// getPresentsと内容が同じなのでここはAPIが変わるだけ
	private IEnumerator _GetPresentsHistory(System.Action<API.PresentData[], int, int> _load, 
											int _numPage, 
											bool _totalCount, 
											bool _connect)
	{
		API.PresentData[] presents = null;

		int totalCount = -1;
		int prePage = 0;

		if(_connect)
		{
			cmpBaseScene_.ShowLoadingDialog();
		}

		// Works like _GetPresents, but calls the history request, which takes no tab argument.
		Singleton<Connector>.instance.GetPresentsHistory(
			(Response _res) =>
			{
				if(_res.isSuccess())
				{
					presents = _res.ReadPresents();
					totalCount = _res.json_.GetInt("total_count");
					prePage = _res.json_.GetInt("per_page");
					_load(presents, totalCount, prePage);
				}
				else
				{
					cmpBaseScene_.DismissLoadingDialgog(null);
					
					Singleton<Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), (Dialog.DialogButtonType _type) =>
					{
						if(_type == Dialog.DialogButtonType.Positive)
						{
							StartCoroutine( _GetPresentsHistory(_load, _numPage, _totalCount, true) );
						}
					},
						false);
				}
			},
			_numPage, 
			_totalCount
			);
		
		yield return 0;
	}
	
	/// <summary>
	/// Requests server page 0 for each tab, one after another. The inner loop waits for tab i's
	/// callback (isConnect reaching i+1) before the next request starts. It collects each tab's
	/// total_count, but takes per_page only from _nowTab.
	/// </summary>
	public IEnumerator _FirstDataLoad(System.Action<Dictionary<PresentBoxData.TopTab,int>, int> _load, PresentBoxData.TopTab _nowTab)
	{
		int isConnect = 0;
		//プレゼントの各属性数(UNIT、EXCHANGE、OTHER)
		int maxTab = CommonUtility.GetEnumLength<PresentBoxData.TopTab>();
		Dictionary<PresentBoxData.TopTab,int> totalCount = new Dictionary<PresentBoxData.TopTab,int>();
		int prePage = 0;

		for(int i = 0; i < maxTab; i++)
		{
			// The cast assumes the tab values run from 0 to maxTab-1 without gaps.
			PresentBoxData.TopTab tab = (PresentBoxData.TopTab)i;
			StartCoroutine(_GetPresents((PresentData[] _presents, int _totalCount, int _prePage) =>
			{
				if(_nowTab == tab)
				{
					prePage = _prePage;
				}
				totalCount[tab] = _totalCount;
				isConnect++;
			},
			0,
			tab,
			true,
			false));
			while(isConnect != i+1)
			{
				yield return 0;
			}
		}
		
		while(isConnect != maxTab)
		{
			yield return 0;
		}
		_load(totalCount, prePage);
	}
	
	/// <summary>
	/// Makes one history request for page 0 with the total-count flag set and passes total_count
	/// and per_page to _load.
	/// </summary>
	public IEnumerator _FirstDataLoadHistory(System.Action<int, int> _load)
	{
		int totalCount = -1;
		int prePage = 0;
		bool isConnect = false;

		StartCoroutine(_GetPresentsHistory((PresentData[] _presents, int _totalCount, int _prePage) =>
		{
			prePage = _prePage;
			totalCount = _totalCount;
			isConnect = true;
		},
	    0,
		true,
		false));
		while(isConnect == false)
		{
			yield return 0;
		}
		_load(totalCount, prePage);
	}
	
	/*******************************************
		ユニットデータ読み込み
	*******************************************/
	// ユニット取得
	private void LoadUnit(System.Action _loded, PresentData[] _present)
	{
		StartCoroutine(_LoadUnit(_loded,_present));
	}

	/// <summary>
	/// Units are loaded one at a time, each waiting for its callback. Image names already in
	/// unitAssetList_ are skipped, so a unit that appears twice, or again on a later page, is
	/// loaded only once.
	/// </summary>
	private IEnumerator _LoadUnit(System.Action _loded, PresentData[] _present)
	{
		Dictionary<int, MasterUnitData> allUnit = MasterUnitData.Load();
		yield return 0;
		for (int i = 0; i < _present.Length; i++)
		{
			bool ret = false;
			if(_present[i].reward_.type_ != RewardData.TYPE.Unit)
			{
				continue;
			}

			if(!allUnit.ContainsKey(_present[i].reward_.id_))
			{
				continue;
			}

			string imgName = allUnit[_present[i].reward_.id_].imgName_;
			if (unitAssetList_.ContainsKey(imgName))
			{
				continue;
			}
			
			UnitAsset.Load(imgName, (UnitAsset _data) =>
				{
					if (_data.isSuccess())
					{
						// The sprites are read into the asset before its bundle is closed, and the
						// asset is then cached by image name. A failed load is not cached, so
						// CreateItem leaves that unit's sprites null.
						_data.ReadIconSprite();
						_data.ReadFrontSprite();
						_data.CloseBundle();
						unitAssetList_.Add(imgName, _data);
					}
					ret = true;
				}
			);

			while (ret == false)
			{
				yield return 0;
			}
		}
		
		_loded();
	}
	
	// アイテム生成
	private void CreateItem(API.PresentData[] _presents, UIAtlas _atlas)
	{
		// Items are parented to the grid from the prefab. Unit rewards get the cached sprites, or
		// null ones if the id is missing from the master data or no asset was cached.
		presentNoneText_.SetActive(false);

		Dictionary<int, MasterUnitData> allData = MasterUnitData.Load();

		for (int i = 0; i < _presents.Length; i++)
		{
			GameObject obj = NGUITools.AddChild(transform.FindChild("Scroll View/Grid").gameObject, prePresentItem_);
			CmpPresentItem item = obj.GetComponent<CmpPresentItem>();

			//データ登録
			if(_presents[i].reward_.type_ == RewardData.TYPE.Unit)
			{
				UnityEngine.Sprite iconSprite = null;
				UnityEngine.Sprite frontSprite = null;
				
				if(allData.ContainsKey(_presents[i].reward_.id_))
				{
					string imgName = allData[_presents[i].reward_.id_].imgName_;
				
					if (unitAssetList_.ContainsKey(imgName))
					{
						UnitAsset data = unitAssetList_[imgName];
						
						iconSprite = data.GetIconSprite();
						frontSprite = data.GetFrontSprite();
					}
				}
				
				item.SetData(_presents[i], iconSprite, frontSprite, _atlas);
			}
			else
			{
				item.SetData(_presents[i], null, null, _atlas);
			}
			// Check-box changes on each item update presentCheckList_ through CheckStateChange.
			item.checkStateChangeDelegate_ = this.CheckStateChange;
			obj.name = "PresentItem"+i.ToString();
			// Gives each item a distinct y before UIGrid.Reposition lays out the grid; for
			// example, 3 items get y = 3, 2 and 1.
			obj.transform.localPosition = new Vector3(0, _presents.Length-i, 0);
            presentItemList_.Add(item);
		}
		transform.FindChild("Scroll View/Grid").GetComponent<UIGrid>().Reposition();
	}
	
	/*********************************************
		プレゼント取得した時の持ち数チェック
	*********************************************/
	public void ChangeData(PresentBoxData.SubTab _tapButton, int _myNumUnit, API.UserStatusData _userData, Dictionary<int, int> _myMaterial, Dictionary<int, int> _myFitment)
	{
		//プレゼントアイテムリストをチェック
		CmpPresentItem[] items = CommonUtility.ListToArray<CmpPresentItem>(presentItemList_);
        // For each item, this works out whether taking the reward would go over a holding limit
        // and passes that flag with the sub tab to the item. Types not handled in the switch keep
        // false.
        foreach (CmpPresentItem item in items)
        {
			bool dismissFlg = false;
			if(item == null)
			{
				continue;
			}

			RewardData reward = item.presentData.reward_;
			
			switch(reward.type_)
			{
			//ユニット所持上限チェック
			case RewardData.TYPE.Unit:
				// The check uses strict greater-than, so reaching the limit exactly is allowed.
				// For example, with MaxUnit 100, owning 99 and receiving 2 gives 101 > 100 and
				// sets the flag.
				dismissFlg = (Singleton<UserDataManager>.instance.MaxUnit	  <  _myNumUnit + reward.volume_);
				break;
			//素材999個チェック
			case RewardData.TYPE.Material:
				// A material or fitment the player does not own yet never sets the flag.
				if( _myMaterial.ContainsKey(reward.id_) )
				{
					dismissFlg = (999 <  _myMaterial[reward.id_] + reward.volume_);
				}
				break;
			//家具999個チェック
			case RewardData.TYPE.Fitment:
				if( _myFitment.ContainsKey(reward.id_) )
				{
					dismissFlg = (999 < _myFitment[reward.id_] + reward.volume_);
				}
				break;
			//上限チェック
			case RewardData.TYPE.Gold:
				dismissFlg = (Singleton<UserDataManager>.instance.MaxGold   <  _userData.money_        + reward.volume_);
				break;
			//上限チェック
			case RewardData.TYPE.Food:
				dismissFlg = (Singleton<UserDataManager>.instance.MaxFood   <  _userData.food_         + reward.volume_);
				break;
			//上限チェック
			case RewardData.TYPE.Stone:
				dismissFlg = (99999999 <  _userData.sstone_     + reward.volume_);
				break;
			//上限10000
			case RewardData.TYPE.FriendPoint:
				dismissFlg = (10000 <  _userData.friend_point_ + reward.volume_);
				break;
			//上限99999999
			case RewardData.TYPE.ConstructionMaterial:
				dismissFlg = (99999999 < _userData.facilitySutff_ + reward.volume_);
				break;
			}
			item.ChangeData(_tapButton, dismissFlg);
		}
	}
	
	/*********************************************
		現在の状態をチェックボックスに反映
	*********************************************/
	public void SetPresentCheck()
	{
		if(presentItemList_ == null)
		{
			return;
		}
		
		foreach(CmpPresentItem item in presentItemList_)
		{
			if(item == null)
			{
				continue;
			}

			if(item.presentData == null)
			{
				continue;
			}

			// Ids that have no recorded state count as checked, so TapCheckBox(false) is called
			// only for items recorded as unchecked.
			if(!SearchCheckList(item.presentData.id_))
			{
				item.TapCheckBox(false);
			}
		}
	}

	// 該当IDのcheckボックスが選択されているか
	private bool SearchCheckList(int _id)
	{
		// Returns true when the dictionary has not been created yet or holds no entry for the id.
		if(presentCheckList_ != null &&
		   presentCheckList_.ContainsKey(_id))
		{
			return presentCheckList_[_id];
		}
		else
		{
			return true;	
		}
	}
	
	/*********************************************
		チェックボックスのチェック状態の切り替え
	*********************************************/
	// チェック状態チェック
	public void CheckStateChange(int _id, bool _check)
	{
		// A state is recorded only after CreateDictionary has run; before that, changes are
		// ignored.
		if(presentCheckList_ != null)
		{
			presentCheckList_[_id] = _check;
		}
	}

	public void RemoveCheckList(int _id)
	{
		if(presentCheckList_ != null &&
		   presentCheckList_.ContainsKey(_id))
		{
			presentCheckList_.Remove(_id);
		}
	}

	public CmpPresentItem[] GetPageItem()
	{
		CmpPresentItem[] ret = CommonUtility.ListToArray<CmpPresentItem>(presentItemList_);

		return ret;
	}

	public CmpPresentItem[] GetCheckPageItem()
	{
		CmpPresentItem[] allItems = CommonUtility.ListToArray<CmpPresentItem>(presentItemList_);

		List<CmpPresentItem> list = new List<CmpPresentItem>();

		for(int i = 0; i < allItems.Length; i++)
		{
			// An item counts as checked when its check_ object is active in the hierarchy, so an
			// inactive parent makes it count as unchecked.
			if(allItems[i].check_.activeInHierarchy)
			{
				list.Add(allItems[i]);
			}
		}

		CmpPresentItem[] ret = list.ToArray();
		list.Clear();
		list = null;
		return ret;
	}

	public bool GetAllCheckPageItem()
	{
		CmpPresentItem[] allItems = CommonUtility.ListToArray<CmpPresentItem>(presentItemList_);

		List<CmpPresentItem> list = new List<CmpPresentItem>();

		for(int i = 0; i < allItems.Length; i++)
		{
			if(allItems[i].check_.activeInHierarchy)
			{
				list.Add(allItems[i]);
			}
		}

		// With no items this returns true, because 0 equals 0.
		bool ret = (allItems.Length == list.Count);
		list.Clear();
		list = null;
		return ret;
	}

	//同じチェック状態のアイテムが存在しない場合そのまま抜ける
	public void SetCheckPageItem(bool _check)
	{
		CmpPresentItem[] allItems = CommonUtility.ListToArray<CmpPresentItem>(presentItemList_);

		for(int i = 0; i < allItems.Length; i++)
		{
			// Only items whose state differs from _check are tapped, so an item already in the
			// wanted state is left alone.
			if(_check != allItems[i].check_.activeInHierarchy)
			{
				allItems[i].TapCheckBox(false);
			}
		}
	}

	// ディクショナリー生成
	public void CreateDictionary()
	{
		// Each dictionary is created only once and then kept, so the unit asset cache and the
		// check states persist across page changes.
		if(unitAssetList_ == null)
		{
			unitAssetList_ = new Dictionary<string,UnitAsset>();
		}

		if(presentCheckList_ == null)
		{
			presentCheckList_ = new Dictionary<int, bool>();
		}
	}

	public void SetBaseScene(CmpBaseScene _cmpBase)
	{
		cmpBaseScene_ = _cmpBase;
	}
}
