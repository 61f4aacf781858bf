/*
 * Runs the friend screen. On start it spawns the message windows, loads option icons and fetches
 * the friend and incoming-request counts, then selects the Friend tab. Every tab switch goes
 * through TapTab, which updates the tab toggles and calls LoadFriendsList; that coroutine destroys
 * the old rows, fetches the tab's list, fills a sprite cache keyed by image name and builds new
 * rows. A friend action is staged in connectType_ and actionFriendId_ by SetWindow or
 * RequestSearchFriend, confirmed in OnClickDialog and run by _FriendDataAction, which reloads the
 * current tab when it succeeds. Each server wait sets a captured flag that the coroutine polls
 * once per frame, with a loading dialog shown around it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using API;
using System;
using Dialog;

public class CmpFriendSceneMain : CmpBaseScene, DialogCallbackListener
{
	public GameObject preFriendItem_;

	public GameObject preInfoWindow_;

	public GameObject preMessageSendWindow_;

	public GameObject preMessageListWindow_;

	public GameObject objTopTab_;

	public GameObject objIDSearch_;

	public UIScrollView scrollView_;

	public UILabel label_maxFriendCount_;

	public UILabel label_friendCount_;

	public UILabel label_nullText_;

	public CmpPresentBoxTopTabNotification notification_;

	public UIInput inputText_;

	public GameObject messageNewObj_;

	/// <summary>
	/// Rows in the scroll grid. CreateFriendItem rebuilds the list, and _LoadFriendsList destroys
	/// the rows' GameObjects before each reload.
	/// </summary>
	private List<CmpFriendSceneItem> itemList_;

	/// <summary>
	/// The single row under the ID search panel. A successful search destroys the old row before it
	/// creates a new one.
	/// </summary>
	private CmpFriendSceneItem searchItem_;

	/// <summary>
	/// Loaded unit assets keyed by image name. An entry is added only when its load succeeds, so a
	/// name that failed is tried again on the next load.
	/// </summary>
	private Dictionary<string, UnitAsset> unitAssetList_;

	/// <summary>
	/// Loaded lazily by _LoadUnitPieceAssets with its flag set to true. CreateInfoWindow reads the
	/// frame and type icons from it.
	/// </summary>
	private UnitOptionAsset unitOptionAsset_;

	/// <summary>
	/// The current tab. _FriendDataAction reloads this tab on success, and CreateErrorWindow
	/// re-taps it for some error codes.
	/// </summary>
	private CmpFriendSceneMain.Tab tab_ = CmpFriendSceneMain.Tab.Friend;

	/// <summary>
	/// Stays false until the first load finishes, so the tab selected at startup plays no select
	/// sound.
	/// </summary>
	private bool TapSoundFlag;

	/// <summary>
	/// The pending action. _FriendDataAction reads it each time it runs, retries included, so
	/// changing it before a retry changes what gets retried.
	/// </summary>
	private CmpFriendSceneMain.ConnectType connectType_;

	/// <summary>
	/// The confirmation dialog for the pending action. OnClickDialog acts only on a button press
	/// from a dialog with this id.
	/// </summary>
	private DialogItem dialogItem_;

	private int actionFriendId_;

	/// <summary>
	/// The open info window, if any. It is closed after a successful Remove and set to null by the
	/// window's close delegate.
	/// </summary>
	private CmpUnitInfoWindow cmpUnitInfoWindow_;

	/// <summary>
	/// Count fields mirrored in labels or the notification badge by the Set* methods below.
	/// </summary>
	private int maxFriend_;

	private int numFriend_;

	private int numNotification_;

	private GameObject messageSendWindow_;

	private GameObject messageListWindow_;

	/// <summary>
	/// Loaded by Load with its flag set to false and its icons read. It is handed to every row
	/// built by CreateFriendItem and CreateSearchUserItem.
	/// </summary>
	private UnitOptionAsset optionAsset_;

	/// <summary>
	/// TapTab compares each value's name with the names of the child objects under objTopTab_ and
	/// loops over exactly four values, so names and order must match the scene.
	/// </summary>
	public enum Tab
	{
		Friend,
		Notification,
		Request,
		Search
	}

	/// <summary>
	/// Selects the server call in _FriendDataAction and the title and verb in CreateErrorWindow.
	/// </summary>
	public enum ConnectType
	{
		Request,
		Approve,
		Refuse,
		Remove,
		Cancel
	}

	/// <summary>
	/// Hides the new-message badge; _Start turns it back on when the user data reports a new
	/// message.
	/// </summary>
	public override void _Awake()
	{
		if (this.messageNewObj_ != null)
		{
			this.messageNewObj_.SetActive(false);
		}
	}

	public override void _OnDestroy()
	{
		// Drops references and empties the caches. optionAsset_ is only set to null, not cleared.
		this.preMessageSendWindow_ = null;
		this.preMessageListWindow_ = null;
		this.messageSendWindow_ = null;
		this.messageListWindow_ = null;
		if (this.unitAssetList_ != null)
		{
			this.unitAssetList_.Clear();
			this.unitAssetList_ = null;
		}
		if (this.unitOptionAsset_ != null)
		{
			this.unitOptionAsset_.Clear();
			this.unitOptionAsset_ = null;
		}
		if (this.itemList_ != null)
		{
			this.itemList_.Clear();
			this.itemList_ = null;
		}
		if (this.optionAsset_ != null)
		{
			this.optionAsset_ = null;
		}
		if (this.messageNewObj_ != null)
		{
			this.messageNewObj_ = null;
		}
	}

	public override void _Start()
	{
		// Both windows are spawned once under the UI root and reused by the message button
		// handlers.
		this.messageSendWindow_ = NGUITools.AddChild(GameObject.Find("UI Root"), this.preMessageSendWindow_);
		this.messageListWindow_ = NGUITools.AddChild(GameObject.Find("UI Root"), this.preMessageListWindow_);
		this.itemList_ = new List<CmpFriendSceneItem>();
		this.unitAssetList_ = new Dictionary<string, UnitAsset>();
		this.maxFriend_ = 0;
		this.numFriend_ = 0;
		this.numNotification_ = 0;
		// Load and FirstLoad run at the same time; rows built before Load finishes receive
		// whatever optionAsset_ holds at that moment.
		base.StartCoroutine(this.Load());
		// This runs only after both the friend fetch and the request fetch succeed, including
		// success after a retry.
		this.FirstLoad(delegate
		{
			this.tab_ = CmpFriendSceneMain.Tab.Friend;
			// Selecting the tab through TapTab also loads its list. TapSoundFlag is set afterwards
			// so this first selection plays no sound.
			this.TapTab(this.objTopTab_.transform.Find(this.tab_.ToString()).gameObject);
			this.TapSoundFlag = true;
			this.SetMyID(Singleton<UserDataManager>.instance.SeachKey);
			base.PlaySceneBGM(1f);
		});
		if (this.messageNewObj_ != null && Singleton<UserDataManager>.instance.NewFriendMessage)
		{
			this.messageNewObj_.SetActive(true);
		}
	}

	public override void _Update()
	{
	}

	private IEnumerator Load()
	{
		// Waits one frame, then polls until the option asset callback fires.
		yield return null;
		bool ret = false;
		UnitOptionAsset.Load(delegate(UnitOptionAsset _data)
		{
			ret = true;
			this.optionAsset_ = _data;
		}, false);
		while (!ret)
		{
			yield return null;
		}
		// If the load returned nothing, icon reading and bundle closing are skipped.
		if (this.optionAsset_ != null)
		{
			yield return base.StartCoroutine(this.optionAsset_.ReadIcon());
			this.optionAsset_.CloseBundle();
		}
		yield break;
	}

	private void FirstLoad(Action _load)
	{
		// Fetches friends first, then incoming requests inside the first callback, so the two
		// requests run one after the other and both counts are set before _load runs.
		this.LoadFriends(delegate(API.FriendData[] _friends)
		{
			// A null or empty result counts as zero.
			if (_friends == null || _friends.Length == 0)
			{
				this.SetNumFriend(0);
			}
			else
			{
				this.SetNumFriend(_friends.Length);
			}
			this.LoadFriends(delegate(API.FriendData[] _notification)
			{
				if (_notification == null || _notification.Length == 0)
				{
					this.SetNumNotification(0);
				}
				else
				{
					this.SetNumNotification(_notification.Length);
				}
				_load.Invoke();
			}, CmpFriendSceneMain.Tab.Notification);
		}, CmpFriendSceneMain.Tab.Friend);
	}

	private void LoadFriends(Action<API.FriendData[]> _load, CmpFriendSceneMain.Tab _Tab)
	{
		base.StartCoroutine(this._LoadFriends(_load, _Tab));
	}

	private IEnumerator _LoadFriends(Action<API.FriendData[]> _load, CmpFriendSceneMain.Tab _Tab)
	{
		// Shows the loading dialog and waits a frame so the dialog can appear before the request
		// starts.
		this.ShowLoadingDialog();
		yield return null;
		bool isConnectFin = false;
		bool isConnectSuccess = false;
		API.FriendData[] friends = null;
		// Each tab maps to its own endpoint. The Notification and Request tabs both read the
		// "requests" array from different calls.
		switch (_Tab)
		{
		case CmpFriendSceneMain.Tab.Friend:
			Singleton<API.Connector>.instance.GetFriendList(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					friends = _res.ReadFriends("friends");
					// Only the Friend tab response updates the maximum-friend label.
					this.SetMaxFriend(_res.json_.GetInt("friend_max"));
					isConnectFin = true;
					isConnectSuccess = true;
				}
				else
				{
					TraceLogUtility.Log("FriendList: error");
					// Marks the wait done without success, so _load is skipped here. The positive
					// error button starts a fresh LoadFriends with the same callback, which keeps
					// any waiting caller's chain alive.
					isConnectFin = true;
					Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
					{
						if (_type == DialogButtonType.Positive)
						{
							this.LoadFriends(_load, _Tab);
						}
					}, false);
				}
			});
			break;
		case CmpFriendSceneMain.Tab.Notification:
			Singleton<API.Connector>.instance.GetFriendRequestList(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					friends = _res.ReadFriends("requests");
					isConnectFin = true;
					isConnectSuccess = true;
				}
				else
				{
					TraceLogUtility.Log("FriendList: error");
					isConnectFin = true;
					Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
					{
						if (_type == DialogButtonType.Positive)
						{
							this.LoadFriends(_load, _Tab);
						}
					}, false);
				}
			});
			break;
		case CmpFriendSceneMain.Tab.Request:
			Singleton<API.Connector>.instance.GetFriendApplyingList(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					friends = _res.ReadFriends("requests");
					isConnectFin = true;
					isConnectSuccess = true;
				}
				else
				{
					TraceLogUtility.Log("FriendList: error");
					isConnectFin = true;
					Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
					{
						if (_type == DialogButtonType.Positive)
						{
							this.LoadFriends(_load, _Tab);
						}
					}, false);
				}
			});
			break;
		// The Search tab makes no request and succeeds at once with a null array, which
		// CreateFriendItem shows as an empty list.
		case CmpFriendSceneMain.Tab.Search:
			isConnectFin = true;
			isConnectSuccess = true;
			break;
		}
		while (!isConnectFin)
		{
			yield return null;
		}
		// Waits one more frame before dismissing the loading dialog; _load then runs only when the
		// request succeeded.
		yield return null;
		base.DismissLoadingDialgog(null);
		if (isConnectSuccess)
		{
			_load(friends);
		}
		yield break;
	}

	public void LoadFriendsList(CmpFriendSceneMain.Tab _tab)
	{
		base.StartCoroutine(this._LoadFriendsList(_tab));
	}

	private IEnumerator _LoadFriendsList(CmpFriendSceneMain.Tab _tab)
	{
		// Old rows are destroyed here, but itemList_ keeps its stale references until
		// CreateFriendItem clears it.
		this.ShowLoadingDialog();
		yield return null;
		bool isConnectFin = false;
		if (this.itemList_ != null)
		{
			foreach (CmpFriendSceneItem item in this.itemList_)
			{
				global::UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		// Unity destroys objects at the end of the frame, so this yield lets the old rows go
		// before new ones are added.
		yield return null;
		API.FriendData[] friends = null;
		this.LoadFriends(delegate(API.FriendData[] _friends)
		{
			friends = _friends;
			// _LoadFriends dismissed its loading dialog before calling back, so the dialog is
			// shown again to cover asset loading.
			this.ShowLoadingDialog();
			// The option asset is loaded only on the first list load and reused after that.
			if (this.unitOptionAsset_ == null)
			{
				base.StartCoroutine(this._LoadUnitPieceAssets(delegate
				{
					isConnectFin = true;
				}));
			}
			else
			{
				isConnectFin = true;
			}
		}, _tab);
		// If the fetch fails, this loop keeps waiting until a retried fetch calls the same
		// callback.
		while (!isConnectFin)
		{
			yield return null;
		}
		// Sprites must be cached before CreateFriendItem runs, because rows only look their icons
		// up in unitAssetList_.
		yield return base.StartCoroutine(this._LoadUnitAssets(friends));
		this.CreateFriendItem(friends, _tab);
		yield return null;
		this.DismissLoadingDialgog(null);
		// Waits a frame after building rows so the grid repositions them and the scroll view
		// resets with the new children in place.
		yield return null;
		this.scrollView_.transform.FindChild("Grid").GetComponent<UIGrid>().Reposition();
		this.scrollView_.ResetPosition();
		yield break;
	}

	private IEnumerator _LoadUserDatail(API.FriendData _data, Action<API.FriendData[]> _load)
	{
		this.ShowLoadingDialog();
		yield return null;
		// The loading dialog is dismissed in the callback whether or not the call succeeds. A
		// retry restarts this coroutine with the same data and callback.
		Singleton<API.Connector>.instance.UserDatail(delegate(API.Response _res)
		{
			this.DismissLoadingDialgog(null);
			if (_res.isSuccess())
			{
				// The detail read is given the original data and wrapped in a one-element array to
				// fit the list callback type.
				API.FriendData friend = _res.ReadFriendDatail(_data);
				_load(new API.FriendData[]
				{
					friend
				});
			}
			else
			{
				Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
				{
					if (_type == DialogButtonType.Positive)
					{
						base.StartCoroutine(this._LoadUserDatail(_data, _load));
					}
				}, false);
			}
		}, _data.userId_);
		yield break;
	}

	private IEnumerator _LoadUnitAssets(API.FriendData[] _friends)
	{
		yield return null;
		if (_friends != null)
		{
			// Loads one asset at a time, waiting on each. For image names A, B, A it loads A,
			// loads B, then skips A because it is already cached, unless A's load failed.
			for (int i = 0; i < _friends.Length; i++)
			{
				bool ret = false;
				// Null entries and entries without a unit are skipped.
				if (_friends[i] == null)
				{
					continue;
				}
				if (_friends[i].unit_ == null)
				{
					continue;
				}
				string imgName = _friends[i].unit_.master_.imgName_;
				if (!this.unitAssetList_.ContainsKey(imgName))
				{
					UnitAsset.Load(imgName, delegate(UnitAsset _data)
					{
						if (_data.isSuccess())
						{
							_data.ReadFrontSprite();
							_data.ReadIconSprite();
							_data.CloseBundle();
							this.unitAssetList_.Add(imgName, _data);
						}
						// Set on failure too, so the wait below always ends; a failed name is not
						// cached.
						ret = true;
					});
					while (!ret)
					{
						yield return null;
					}
				}
			}
		}
		yield break;
	}

	private IEnumerator _LoadUnitPieceAssets(Action _load)
	{
		yield return null;
		bool ret = false;
		// The result is stored even if the load failed, and the caller then continues.
		UnitOptionAsset.Load(delegate(UnitOptionAsset _data)
		{
			this.unitOptionAsset_ = _data;
			ret = true;
		}, true);
		while (!ret)
		{
			yield return null;
		}
		_load();
		yield break;
	}

	private IEnumerator _FriendDataAction()
	{
		this.ShowLoadingDialog();
		yield return null;
		bool isConnectFin = false;
		bool isConnectSuccess = false;
		// Each branch calls the endpoint chosen by connectType_ with actionFriendId_ and differs
		// only in how it adjusts the counts on success.
		if (this.connectType_ == CmpFriendSceneMain.ConnectType.Remove)
		{
			Singleton<API.Connector>.instance.RemoveFriend(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					isConnectFin = true;
					isConnectSuccess = true;
					// Local count update. For example, 10 friends becomes 9; when the reload lands
					// on the Friend tab, CreateFriendItem overwrites the count with the row count.
					this.SetNumFriend(this.numFriend_ - 1);
				}
				else
				{
					// Error code 0 is used when the response has no result info, and 0 goes to the
					// generic error path.
					int errorCode = 0;
					if (_res.resultInfo_ != null)
					{
						errorCode = _res.resultInfo_.err_code_;
					}
					this.DismissLoadingDialgog(null);
					TraceLogUtility.Log("Remove: error " + errorCode);
					isConnectFin = true;
					// Codes in CheckFriendErrorCode get a dedicated dialog with no retry. Other
					// codes get the shared error dialog, whose positive button reruns the whole
					// coroutine.
					if (this.CheckFriendErrorCode(errorCode))
					{
						this.CreateErrorWindow(errorCode, this.connectType_);
					}
					else
					{
						Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
						{
							if (_type == DialogButtonType.Positive)
							{
								base.StartCoroutine(this._FriendDataAction());
							}
						}, false);
					}
				}
			}, this.actionFriendId_);
		}
		else if (this.connectType_ == CmpFriendSceneMain.ConnectType.Approve)
		{
			Singleton<API.Connector>.instance.ApproveFriend(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					isConnectFin = true;
					isConnectSuccess = true;
					// Approving moves one entry between counts. For example, 5 friends and 2
					// notifications become 6 and 1.
					this.SetNumFriend(this.numFriend_ + 1);
					this.SetNumNotification(this.numNotification_ - 1);
				}
				else
				{
					int errorCode = 0;
					if (_res.resultInfo_ != null)
					{
						errorCode = _res.resultInfo_.err_code_;
					}
					this.DismissLoadingDialgog(null);
					TraceLogUtility.Log("Approve: error " + errorCode);
					isConnectFin = true;
					if (this.CheckFriendErrorCode(errorCode))
					{
						this.CreateErrorWindow(errorCode, this.connectType_);
					}
					else
					{
						Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
						{
							if (_type == DialogButtonType.Positive)
							{
								base.StartCoroutine(this._FriendDataAction());
							}
						}, false);
					}
				}
			}, this.actionFriendId_);
		}
		else if (this.connectType_ == CmpFriendSceneMain.ConnectType.Refuse)
		{
			Singleton<API.Connector>.instance.RefuseFriend(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					isConnectFin = true;
					isConnectSuccess = true;
					this.SetNumNotification(this.numNotification_ - 1);
				}
				else
				{
					int errorCode = 0;
					if (_res.resultInfo_ != null)
					{
						errorCode = _res.resultInfo_.err_code_;
					}
					this.DismissLoadingDialgog(null);
					TraceLogUtility.Log("Refuse: error " + errorCode);
					isConnectFin = true;
					if (this.CheckFriendErrorCode(errorCode))
					{
						this.CreateErrorWindow(errorCode, this.connectType_);
					}
					else
					{
						Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
						{
							if (_type == DialogButtonType.Positive)
							{
								base.StartCoroutine(this._FriendDataAction());
							}
						}, false);
					}
				}
			}, this.actionFriendId_);
		}
		else if (this.connectType_ == CmpFriendSceneMain.ConnectType.Request)
		{
			// The Request branch logs the target id before sending.
			TraceLogUtility.Log(this.actionFriendId_ + ":id");
			Singleton<API.Connector>.instance.RequestFriend(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					isConnectFin = true;
					isConnectSuccess = true;
				}
				else
				{
					int errorCode = 0;
					if (_res.resultInfo_ != null)
					{
						errorCode = _res.resultInfo_.err_code_;
					}
					this.DismissLoadingDialgog(null);
					TraceLogUtility.Log("Request: error " + errorCode);
					isConnectFin = true;
					if (this.CheckFriendErrorCode(errorCode))
					{
						this.CreateErrorWindow(errorCode, this.connectType_);
					}
					else
					{
						Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
						{
							if (_type == DialogButtonType.Positive)
							{
								base.StartCoroutine(this._FriendDataAction());
							}
						}, false);
					}
				}
			}, this.actionFriendId_);
		}
		else if (this.connectType_ == CmpFriendSceneMain.ConnectType.Cancel)
		{
			Singleton<API.Connector>.instance.CancelFriend(delegate(API.Response _res)
			{
				if (_res.isSuccess())
				{
					isConnectFin = true;
					isConnectSuccess = true;
				}
				else
				{
					int errorCode = 0;
					if (_res.resultInfo_ != null)
					{
						errorCode = _res.resultInfo_.err_code_;
					}
					this.DismissLoadingDialgog(null);
					TraceLogUtility.Log("Cancel: error " + errorCode);
					isConnectFin = true;
					if (this.CheckFriendErrorCode(errorCode))
					{
						this.CreateErrorWindow(errorCode, this.connectType_);
					}
					else
					{
						Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
						{
							if (_type == DialogButtonType.Positive)
							{
								base.StartCoroutine(this._FriendDataAction());
							}
						}, false);
					}
				}
			}, this.actionFriendId_);
		}
		while (!isConnectFin)
		{
			yield return null;
		}
		yield return null;
		// The confirmation dialog is dismissed after the call finishes, on both success and
		// failure.
		this.dialogItem_.Dismiss();
		if (isConnectSuccess)
		{
			// The current tab is reloaded before any result dialog is shown. Approve and Refuse
			// show no result dialog.
			yield return base.StartCoroutine(this._LoadFriendsList(this.tab_));
			if (this.connectType_ == CmpFriendSceneMain.ConnectType.Remove)
			{
				// After a removal, any open info window for that user is closed.
				if (this.cmpUnitInfoWindow_ != null)
				{
					this.cmpUnitInfoWindow_.OnTap_Close();
				}
				DialogItem item = DialogManager.CreateDialog("フレンド解除", string.Empty, "フレンドを解除しました。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
				item.Show();
			}
			if (this.connectType_ == CmpFriendSceneMain.ConnectType.Request)
			{
				DialogItem item = DialogManager.CreateDialog("フレンド申請", string.Empty, "このプレイヤーに\nフレンド申請を送りました。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
				item.Show();
			}
			if (this.connectType_ == CmpFriendSceneMain.ConnectType.Cancel)
			{
				DialogItem item = DialogManager.CreateDialog("フレンド申請", string.Empty, "フレンド申請を取り消しました。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
				item.Show();
			}
		}
		yield break;
	}

	private IEnumerator _SearchUser(string _id)
	{
		this.ShowLoadingDialog();
		yield return null;
		bool isConnectSuccess = false;
		bool isConnectFin = false;
		API.FriendData friend = null;
		Singleton<API.Connector>.instance.SearchUser(delegate(API.Response _res)
		{
			if (_res.isSuccess())
			{
				friend = _res.ReadFriend();
				isConnectFin = true;
				isConnectSuccess = true;
			}
			else
			{
				int errorCode = 0;
				if (_res.resultInfo_ != null)
				{
					errorCode = _res.resultInfo_.err_code_;
				}
				// Error code 13001 is treated as a successful search with no user, which leads to
				// the not-found dialog below. Other errors show the shared dialog with an empty
				// handler, so they are not retried.
				if (errorCode != 13001)
				{
					TraceLogUtility.Log("Search: error");
					isConnectFin = true;
					Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(DialogButtonType _type)
					{
					}, false);
				}
				else
				{
					isConnectFin = true;
					isConnectSuccess = true;
				}
			}
		}, _id);
		while (!isConnectFin)
		{
			yield return null;
		}
		if (isConnectSuccess)
		{
			// The previous result row is destroyed only on a successful search, found or not
			// found.
			if (this.searchItem_)
			{
				global::UnityEngine.Object.Destroy(this.searchItem_.gameObject);
			}
			yield return null;
			if (friend != null)
			{
				// The found user's sprite is cached before the row is created, so the row can show
				// its icon.
				yield return base.StartCoroutine(this._LoadUnitAssets(new API.FriendData[]
				{
					friend
				}));
				this.CreateSearchUserItem(friend);
			}
			else
			{
				DialogItem dialog = DialogManager.CreateDialog("フレンド申請", string.Empty, "該当するプレイヤーが\n見つかりませんでした。", null, "OK", true, this, false, GameObject.Find("UI Root").transform);
				dialog.Show();
			}
		}
		// One dismiss covers every path, including the failure path that skipped the block above.
		yield return null;
		this.DismissLoadingDialgog(null);
		yield break;
	}

	private void CreateFriendItem(API.FriendData[] _friends, CmpFriendSceneMain.Tab _tab)
	{
		// The list is cleared before it is refilled; the old rows' objects were already destroyed
		// by _LoadFriendsList.
		this.itemList_.Clear();
		if (_friends == null || _friends.Length == 0)
		{
			this.label_nullText_.gameObject.SetActive(true);
			string _label = string.Empty;
			// Each tab has its own empty-list text; the Search tab leaves it empty. An empty
			// Friend or Notification list also sets its count to zero.
			if (_tab != CmpFriendSceneMain.Tab.Friend)
			{
				if (_tab != CmpFriendSceneMain.Tab.Notification)
				{
					if (_tab == CmpFriendSceneMain.Tab.Request)
					{
						_label = "申請中のフレンドはいません";
					}
				}
				else
				{
					_label = "現在フレンド通知はありません";
					this.SetNumNotification(0);
				}
			}
			else
			{
				_label = "現在フレンドはいません";
				this.SetNumFriend(0);
			}
			this.label_nullText_.text = _label;
		}
		else
		{
			this.label_nullText_.gameObject.SetActive(false);
			GameObject grid = this.scrollView_.transform.FindChild("Grid").gameObject;
			for (int i = 0; i < _friends.Length; i++)
			{
				GameObject itemObject = NGUITools.AddChild(grid, this.preFriendItem_);
				Sprite iconSprite_ = null;
				// A row gets no icon when the user has no unit or when that unit's asset failed to
				// load.
				if (_friends[i].unit_ != null && this.unitAssetList_.ContainsKey(_friends[i].unit_.master_.imgName_))
				{
					iconSprite_ = this.unitAssetList_[_friends[i].unit_.master_.imgName_].GetIconSprite();
				}
				CmpFriendSceneItem item = itemObject.GetComponent<CmpFriendSceneItem>();
				item.SetData(_friends[i], _tab, iconSprite_, this, this.optionAsset_);
				this.itemList_.Add(item);
			}
			// Only the Friend and Notification tabs feed their row counts back into the counters;
			// the Request tab leaves them as they are.
			if (_tab == CmpFriendSceneMain.Tab.Friend)
			{
				this.SetNumFriend(_friends.Length);
			}
			else if (_tab == CmpFriendSceneMain.Tab.Notification)
			{
				this.SetNumNotification(_friends.Length);
			}
		}
	}

	private void CreateSearchUserItem(API.FriendData _friend)
	{
		// The row is parented to the search panel, so it is hidden whenever the panel is, and it
		// sits at a fixed local position inside it.
		GameObject itemObject = NGUITools.AddChild(this.objIDSearch_, this.preFriendItem_);
		Sprite iconSprite_ = null;
		if (_friend.unit_ != null && this.unitAssetList_.ContainsKey(_friend.unit_.master_.imgName_))
		{
			iconSprite_ = this.unitAssetList_[_friend.unit_.master_.imgName_].GetIconSprite();
		}
		CmpFriendSceneItem item = itemObject.GetComponent<CmpFriendSceneItem>();
		item.SetData(_friend, CmpFriendSceneMain.Tab.Search, iconSprite_, this, this.optionAsset_);
		itemObject.transform.localPosition = new Vector3(-360f, 105f, 0f);
		this.searchItem_ = item;
	}

	/// <summary>
	/// Overload that lets callers pass an API.ErrorCode value and forwards it as an int.
	/// </summary>
	private void CreateErrorWindow(API.ErrorCode _errorCode, CmpFriendSceneMain.ConnectType _connectType)
	{
		this.CreateErrorWindow((int)_errorCode, _connectType);
	}

	private void CreateErrorWindow(int _errorCode, CmpFriendSceneMain.ConnectType _connectType)
	{
		TraceLogUtility.Log("CreateErrorWindow");
		DialogItem dialogItem = null;
		string titleText = string.Empty;
		string actionText = string.Empty;
		string message = string.Empty;
		// The title groups actions: Request and Cancel share one title, Approve and Refuse share
		// another. The verb switch below is specific to each action.
		switch (_connectType)
		{
		case CmpFriendSceneMain.ConnectType.Request:
		case CmpFriendSceneMain.ConnectType.Cancel:
			titleText = "申請";
			break;
		case CmpFriendSceneMain.ConnectType.Approve:
		case CmpFriendSceneMain.ConnectType.Refuse:
			titleText = "承認";
			break;
		case CmpFriendSceneMain.ConnectType.Remove:
			titleText = "解除";
			break;
		}
		switch (_connectType)
		{
		case CmpFriendSceneMain.ConnectType.Request:
			actionText = "申請";
			break;
		case CmpFriendSceneMain.ConnectType.Approve:
			actionText = "承認";
			break;
		case CmpFriendSceneMain.ConnectType.Refuse:
			actionText = "拒否";
			break;
		case CmpFriendSceneMain.ConnectType.Remove:
			actionText = "解除";
			break;
		case CmpFriendSceneMain.ConnectType.Cancel:
			actionText = "取消";
			break;
		}
		switch (_errorCode)
		{
		case 12001:
			message = "このプレイヤーはすでに\nフレンド申請を送信しています。";
			break;
		// Code 12002, and any code not listed, leaves message empty, so no dialog is shown.
		case 12002:
			break;
		case 12003:
		case 12005:
			message = actionText + "に失敗しました。";
			// These codes also re-tap the current tab, which reloads its list.
			this.TapTab(this.objTopTab_.transform.Find(this.tab_.ToString()).gameObject);
			break;
		case (int)API.ErrorCode.ERR_FRIEND_ALREDY_FRIEND:
			message = "このプレイヤーはすでにフレンドに\nなっています。";
			break;
		case 12007:
			message = "フレンド枠が\n上限に達しているため\n承認できませんでした。";
			break;
		case 12008:
			// The verb is inserted into this message; for Approve the message contains "承認" and
			// the title is "フレンド承認".
			message = "相手のフレンド枠が\n上限に達しているため\n" + actionText + "できませんでした。";
			break;
		}
		if (message.Length > 0)
		{
			dialogItem = DialogManager.CreateDialog("フレンド" + titleText, string.Empty, message, null, "OK", true, this, false, GameObject.Find("UI Root").transform);
		}
		if (dialogItem != null)
		{
			TraceLogUtility.Log("show ErrorWindow");
			dialogItem.Show();
		}
	}

	public void SetMaxFriend(int _maxFriend)
	{
		this.maxFriend_ = _maxFriend;
		// Concatenating with an empty string turns the number into label text.
		this.label_maxFriendCount_.text = string.Empty + _maxFriend;
	}

	public void SetNumFriend(int _numFriend)
	{
		this.numFriend_ = _numFriend;
		this.label_friendCount_.text = string.Empty + _numFriend;
	}

	public void SetNumNotification(int _numNotification)
	{
		this.numNotification_ = _numNotification;
		// The notification tab badge gets the new count.
		this.notification_.SetData(_numNotification);
	}

	private void SetMyID(string _text)
	{
		this.objIDSearch_.transform.FindChild("MyID/Value").GetComponent<UILabel>().text = _text;
	}

	/// <summary>
	/// Stores the action and target id even when _dialog is null; only Show is skipped in that
	/// case.
	/// </summary>
	public void SetWindow(DialogItem _dialog, int _friendId, CmpFriendSceneMain.ConnectType _connectType)
	{
		this.dialogItem_ = _dialog;
		this.actionFriendId_ = _friendId;
		this.connectType_ = _connectType;
		if (this.dialogItem_ != null)
		{
			this.dialogItem_.Show();
		}
	}

	public void RequestSearchFriend(int _friendId, API.FriendData _friendData)
	{
		// Stages a Request and checks the current friend list first. A user already in the list
		// gets the already-friend error dialog instead of a confirmation.
		this.actionFriendId_ = _friendId;
		this.connectType_ = CmpFriendSceneMain.ConnectType.Request;
		this.LoadFriends(delegate(API.FriendData[] _friends)
		{
			int friendIndex = -1;
			// The null check in the loop condition treats a null list as empty.
			for (int j = 0; _friends != null && j < _friends.Length; j++)
			{
				if (_friends[j].userId_ == _friendId)
				{
					friendIndex = j;
					break;
				}
			}
			if (friendIndex != -1)
			{
				this.CreateErrorWindow(API.ErrorCode.ERR_FRIEND_ALREDY_FRIEND, CmpFriendSceneMain.ConnectType.Request);
			}
			else
			{
				// The positive button of this dialog reaches OnClickDialog, which runs
				// _FriendDataAction with the staged Request.
				this.dialogItem_ = DialogManager.CreateDialog("フレンド申請", string.Empty, _friendData.userName_ + "さんに申請を送ります。\nよろしいですか?", "いいえ", "はい", true, this, false, GameObject.Find("UI Root").transform);
				this.dialogItem_.Show();
			}
		}, CmpFriendSceneMain.Tab.Friend);
	}

	public bool OnClickDialog(int _id, DialogButtonType _type)
	{
		// Result and error dialogs also use this listener, but their ids differ from
		// dialogItem_'s, so pressing OK on them does not start the action again.
		if (_type == DialogButtonType.Positive && this.dialogItem_ != null && this.dialogItem_.id_ == _id)
		{
			base.StartCoroutine(this._FriendDataAction());
			return false;
		}
		return true;
	}

	public void OnDismissDialog(int _id)
	{
	}

	public void CreateInfoWindow(API.FriendData _friendData, Action _callBack = null)
	{
		// Fetches the user's details first. If there is no unit, the callback returns and no
		// window opens.
		base.StartCoroutine(this._LoadUserDatail(_friendData, delegate(API.FriendData[] _data)
		{
			if (_data == null)
			{
				return;
			}
			API.FriendData friend = _data[0];
			if (friend == null || friend.unit_ == null)
			{
				return;
			}
			// The window is spawned before the cache check. Its mode, data and close handler are
			// set only when the unit's image name is in unitAssetList_.
			GameObject window = NGUITools.AddChild(GameObject.Find("UI Root"), this.preInfoWindow_);
			this.cmpUnitInfoWindow_ = window.GetComponent<CmpUnitInfoWindow>();
			string imgName = friend.unit_.master_.imgName_;
			if (this.unitAssetList_.ContainsKey(imgName))
			{
				Sprite frontSprite = this.unitAssetList_[imgName].GetFrontSprite();
				if (_callBack != null)
				{
					// The callback is wrapped so the window holds a delegate of its own type.
					this.cmpUnitInfoWindow_.friendRemoveDelegate_ = delegate()
					{
						_callBack.Invoke();
					};
				}
				else
				{
					this.cmpUnitInfoWindow_.friendRemoveDelegate_ = null;
				}
				this.cmpUnitInfoWindow_.SetMode(CmpUnitInfoWindow.Mode.FRIEND);
				// Also relies on unitOptionAsset_ already being loaded by _LoadFriendsList.
				this.cmpUnitInfoWindow_.SetData(friend.unit_, frontSprite, this.unitOptionAsset_.GetUnitKoma(friend.unit_.master_.rarity_), this.unitOptionAsset_.GetIcon(friend.unit_.master_.unitType_), friend);
				// Closing the window destroys it and clears the field, so a later removal does not
				// try to close it again.
				this.cmpUnitInfoWindow_.delegate_ = delegate()
				{
					global::UnityEngine.Object.Destroy(window);
					this.cmpUnitInfoWindow_ = null;
				};
			}
		}));
	}

	public void TapSearchButton()
	{
		// A search for the player's own key is ignored.
		if (Singleton<UserDataManager>.instance.SeachKey != this.inputText_.value)
		{
			base.StartCoroutine(this._SearchUser(this.inputText_.value));
		}
	}

	public void TapMessageSendButton(int _sendUserId)
	{
		CmpUIMessageSendWindow window = this.messageSendWindow_.GetComponent<CmpUIMessageSendWindow>();
		if (window != null)
		{
			window.OpenWindow(_sendUserId, this);
		}
	}

	public void TapMessageListButton()
	{
		CmpUIMessageHistoryWindow window = this.messageListWindow_.GetComponent<CmpUIMessageHistoryWindow>();
		// Logs the button press before checking whether the window component exists.
		this.GoogleAnalyticsEvent("コメント");
		if (window != null)
		{
			window.OpenWindow(Singleton<UserDataManager>.instance.UserName, this);
			// The new-message badge is hidden only when the history window actually opens.
			if (this.messageNewObj_ != null)
			{
				this.messageNewObj_.SetActive(false);
			}
		}
	}

	public void TapTab(GameObject _obj)
	{
		// Walks the four tabs. The tapped one shows or hides the search panel, becomes tab_, logs
		// an event and turns its toggle on; each other tab found under objTopTab_ has its toggle
		// turned off.
		for (int i = 0; i < 4; i++)
		{
			if (_obj.name == ((CmpFriendSceneMain.Tab)i).ToString())
			{
				if (i == (int)CmpFriendSceneMain.Tab.Search)
				{
					this.objIDSearch_.SetActive(true);
				}
				else
				{
					this.objIDSearch_.SetActive(false);
				}
				this.tab_ = (CmpFriendSceneMain.Tab)i;
				switch ((CmpFriendSceneMain.Tab)i)
				{
				case CmpFriendSceneMain.Tab.Friend:
					this.GoogleAnalyticsEvent("フレンド");
					break;
				case CmpFriendSceneMain.Tab.Notification:
					this.GoogleAnalyticsEvent("通知");
					break;
				case CmpFriendSceneMain.Tab.Request:
					this.GoogleAnalyticsEvent("申請中");
					break;
				case CmpFriendSceneMain.Tab.Search:
					this.GoogleAnalyticsEvent("検索");
					break;
				}
				CmpTabControl tabControl = _obj.GetComponent<CmpTabControl>();
				if (tabControl)
				{
					tabControl.OnTabToggleChangeDelegate(true);
					// The sound plays only when the tapped object has a tab control and the first
					// load has finished.
					if (this.TapSoundFlag)
					{
						Singleton<SoundManager>.instance.Play(SoundType.SE, CmpSEButton.GetSeName(ButtonSeType.SELECT), 1f);
					}
				}
			}
			else
			{
				GameObject tabObject = this.objTopTab_.transform.FindChild(((CmpFriendSceneMain.Tab)i).ToString()).gameObject;
				if (tabObject)
				{
					CmpTabControl tabControl = tabObject.GetComponent<CmpTabControl>();
					if (tabControl)
					{
						tabControl.OnTabToggleChangeDelegate(false);
					}
				}
			}
		}
		// The list always reloads for tab_, even when the tapped name matched no tab and tab_ kept
		// its old value.
		this.LoadFriendsList(this.tab_);
	}

	private bool CheckFriendErrorCode(API.ErrorCode _errorCode)
	{
		return this.CheckFriendErrorCode((int)_errorCode);
	}

	private bool CheckFriendErrorCode(int _errorCode)
	{
		// The codes that get a dedicated dialog in CreateErrorWindow. 12002 is absent here, so it
		// goes to the generic error dialog instead.
		return _errorCode == 12001 || _errorCode == 12003 || _errorCode == 12005 || _errorCode == (int)API.ErrorCode.ERR_FRIEND_ALREDY_FRIEND || _errorCode == 12007 || _errorCode == 12008;
	}

	public void TapBackButton()
	{
		this.GoogleAnalyticsEvent("戻るボタン");
		// Turns off the optional scene fade-out before loading the home scene.
		Singleton<FadeManager>.instance.sceneFadeOutOptional_ = false;
		Singleton<FadeManager>.instance.LoadLevel("HomeScene");
	}

	private void GoogleAnalyticsEvent(string _label)
	{
		// Every menu event shares the same category and action and has a value of 1; only the
		// label differs.
		GoogleAnalyticsManager.Instance.LogEvent("行動検証", "メニュー>フレンド", _label, 1L);
	}
}
