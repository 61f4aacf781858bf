/*
 * Runs the present box. Loading first waits for three asset loads, then reads user status and
 * holdings, the per-tab totals and the first page. Each local page is half a server page, so
 * maxPageItem_ and PageMax come from the server's page size, and MovePage contacts the server only
 * when the server page changes. Every request goes through _Connect, which repeats until it
 * succeeds. Receiving, eating and dismantling report back and then reload holdings, totals and the
 * current page, with the page clamped to the new count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using API;

/// <summary>
/// プレゼントボックス画面.
/// 上のタブ(ユニット・素材/装備・その他)と受け取り履歴をページごとに出し、
/// チェックしたプレゼントを下のタブ(受け取る・食べる・解体)の通りにする.
/// </summary>
public class CmpPresentBoxSceneMain : CmpBaseScene
{
	/// <summary>
	/// Result callback of _EatPresents and _DismantlePresents. _UsePresents passes null for
	/// _playerUnit and _asset, and an empty array when the response lists no learned abilities.
	/// </summary>
	public delegate void UseEnd(int[] _successIds, int[] _failureIds, Dictionary<int, int> _power, int _cost,
		AllInOneUnitData _playerUnit, UnitAsset _asset, int[] _abilityIds, UIAtlas _atlas);

	// 1ページに出すプレゼントの数(サーバーの1ページの半分)
	public static int maxPageItem_ = 5;

	public CmpPresentBoxScrollView scrollView_;
	// 上のタブ. タブ名(TopTab)の子に数のバッジ
	public GameObject topTab_;
	public UILabel label_page_;

	public UnitOptionAsset unitOptionAsset_;

	private UserStatusData userData_;
	private int myNumUnit_;
	private Dictionary<int, int> myPower_;
	private Dictionary<int, int> myMaterial_;
	private Dictionary<int, int> myFitment_;
	private SpriteAsset abilityIconAsset_;
	private UIAtlas atlas_;

	private PresentBoxData.TopTab nowTab_ = PresentBoxData.TopTab.Unit;
	private PresentBoxData.SubTab subTab_ = PresentBoxData.SubTab.Get;
	private bool history_ = false;
	/// <summary>
	/// Local page index: local pages 0 and 1 share server page 0, pages 2 and 3 share server page
	/// 1, and so on.
	/// </summary>
	private int nowPage_ = 0;
	/// <summary>
	/// Filled by SetTotalCount; PageMax needs it before any non-history page is shown.
	/// </summary>
	private Dictionary<PresentBoxData.TopTab, int> totalCount_;
	private int historyCount_;

	public override void _Start()
	{
		StartCoroutine(_Load());
	}

	private IEnumerator _Load()
	{
		ShowLoadingDialog();
		scrollView_.SetBaseScene(this);
		scrollView_.CreateDictionary();
		scrollView_.endSetDataDelegate_ = EndSetData;

		// Reading everything at once caches the frames and type icons before the list is drawn.
		UnitOptionAsset.Load((UnitOptionAsset _asset) => unitOptionAsset_ = _asset, true);
		SpriteAsset.Load(SpriteAsset.BUNDLE.abilityicon, (SpriteAsset _asset) =>
		{
			_asset.ReadAllSprite();
			// The bundle is unloaded right after all sprites are cached; the sprites stay
			// reachable through the asset's cache.
			_asset.CloseBundle();
			abilityIconAsset_ = _asset;
		});
		Singleton<MaterialIconManager>.instance.GetIconAtlas((UIAtlas _atlas) => atlas_ = _atlas);
		// All three loads are started before this wait, which ends once every callback has stored
		// its result.
		while (unitOptionAsset_ == null || abilityIconAsset_ == null || atlas_ == null)
		{
			yield return null;
		}

		yield return StartCoroutine(_LoadUserData(true, true, true));
		// The totals must arrive before the first page, since EndSetData calls PageMax.
		yield return StartCoroutine(scrollView_._FirstDataLoad(SetTotalCount, nowTab_));
		ChangePage(0, true);
	}

	// ステータスと所持数(ユニット・素材と装備・源素)を読む
	private IEnumerator _LoadUserData(bool _unit, bool _material, bool _power)
	{
		Connector connector = Singleton<Connector>.instance;
		yield return StartCoroutine(_Connect((Action<Response> _cb) => connector.GetUserStatus(_cb), (Response _res) =>
		{
			userData_ = _res.ReadUserStatus();
			SetUserStatus(userData_);
		}));
		if (_unit)
		{
			yield return StartCoroutine(_Connect(connector.GetUnitList_server, (Response _res) => myNumUnit_ = _res.ReadUnits(false).Length));
		}
		if (_material)
		{
			yield return StartCoroutine(_Connect((Action<Response> _cb) => connector.GetMaterials(_cb, false), (Response _res) => myMaterial_ = _res.ReadVolumes("material_list")));
			yield return StartCoroutine(_Connect(connector.GetFitments, (Response _res) => myFitment_ = _res.ReadVolumes("fitment_list")));
		}
		if (_power)
		{
			yield return StartCoroutine(_Connect(connector.GetPlayerMaterialPower, (Response _res) => myPower_ = _res.ReadMaterialPowers()));
		}
	}

	// 通信し、成功の答えを_successに渡す. エラーならダイアログを出し、リトライで送り直す
	private IEnumerator _Connect(Action<Action<Response>> _request, Action<Response> _success)
	{
		while (true)
		{
			Response res = null;
			// The response callback fills res, and the loop waits frame by frame until it does.
			_request((Response _res) => res = _res);
			while (res == null)
			{
				yield return null;
			}
			if (res.isSuccess())
			{
				_success(res);
				yield break;
			}
			DismissLoadingDialgog();
			bool retry = false;
			// Any button of the error dialog sets retry, so the request is sent again and the
			// coroutine ends only after a success.
			Singleton<Connector>.instance.LaunchError(res, uiRootObject_, (Dialog.DialogButtonType _type) => retry = true, false);
			while (!retry)
			{
				yield return null;
			}
			ShowLoadingDialog();
		}
	}

	// タブごとの数
	private void SetTotalCount(Dictionary<PresentBoxData.TopTab, int> _totalCount, int _perPage)
	{
		totalCount_ = _totalCount;
		// A server page of 10 gives 5 presents per local page.
		maxPageItem_ = _perPage / 2;
		foreach (KeyValuePair<PresentBoxData.TopTab, int> pair in _totalCount)
		{
			// Each tab's badge is found under the child named after its TopTab member.
			topTab_.transform.FindChild(pair.Key.ToString()).GetComponentInChildren<CmpPresentBoxTopTabNotification>().SetData(pair.Value);
		}
	}

	private int PageMax()
	{
		int total = history_ ? historyCount_ : totalCount_[nowTab_];
		// This is ceiling division with a minimum of 1: 11 presents at 5 per page give (11 + 4) /
		// 5 = 3 pages, and 0 presents give 1 page.
		return Math.Max(1, (total + maxPageItem_ - 1) / maxPageItem_);
	}

	private void ChangePage(int _page, bool _connect)
	{
		ShowLoadingDialog();
		nowPage_ = _page;
		// When the scroll view finishes, it calls EndSetData through endSetDataDelegate_, and that
		// hides the loading dialog.
		StartCoroutine(scrollView_.SetData(_page, nowTab_, history_, unitOptionAsset_, _connect, atlas_));
	}

	private void EndSetData(int _perPage)
	{
		DismissLoadingDialgog();
		if (!history_)
		{
			scrollView_.SetPresentCheck();
			scrollView_.ChangeData(subTab_, myNumUnit_, userData_, myMaterial_, myFitment_);
		}
		label_page_.text = (nowPage_ + 1) + "/" + PageMax();
	}

	// 受け取り・食べる・解体の後: ステータスと所持数、タブの数、今のページを読み直す
	private IEnumerator _Reload(bool _unit, bool _material)
	{
		yield return StartCoroutine(_LoadUserData(_unit, _material, false));
		yield return StartCoroutine(scrollView_._FirstDataLoad(SetTotalCount, nowTab_));
		// The page is kept unless it no longer exists: index 2 with the count falling to 10 at 5
		// per page becomes index 1.
		ChangePage(Math.Min(nowPage_, PageMax() - 1), true);
	}

	/************************************************
		ボタン
	************************************************/
	public void TapTopTab(int _tab)
	{
		history_ = false;
		nowTab_ = (PresentBoxData.TopTab)_tab;
		ChangePage(0, true);
	}

	public void TapHistoryTab()
	{
		ShowLoadingDialog();
		StartCoroutine(scrollView_._FirstDataLoadHistory((int _totalCount, int _perPage) =>
		{
			// The history flag and count are set only after the history totals arrive, so the
			// current tab stays on screen until then.
			history_ = true;
			historyCount_ = _totalCount;
			ChangePage(0, true);
		}));
	}

	public void TapSubTab(int _subTab)
	{
		subTab_ = (PresentBoxData.SubTab)_subTab;
		if (!history_)
		{
			scrollView_.ChangeData(subTab_, myNumUnit_, userData_, myMaterial_, myFitment_);
		}
	}

	public void TapNextPage()
	{
		MovePage(nowPage_ + 1);
	}

	public void TapPrevPage()
	{
		MovePage(nowPage_ - 1);
	}

	// サーバーの1ページが2ページになるので、同じサーバーのページなら通信しない
	private void MovePage(int _page)
	{
		if (0 <= _page && _page < PageMax())
		{
			// Going from page 0 to page 1 stays within server page 0 and sends nothing, while
			// going from page 1 to page 2 changes server page and reloads.
			ChangePage(_page, _page / 2 != nowPage_ / 2);
		}
	}

	// 全部チェック・全部外す
	public void TapAllCheckButton()
	{
		// Unchecks all when every item on the page is checked, and checks all otherwise.
		scrollView_.SetCheckPageItem(!scrollView_.GetAllCheckPageItem());
	}

	// チェックしたプレゼントを下のタブの通りにする(ユニットは確認ウィンドウから)
	public void TapExeButton()
	{
		CmpPresentItem[] items = scrollView_.GetCheckPageItem();
		// Nothing happens in the history or when nothing is checked.
		if (history_ || items.Length == 0)
		{
			return;
		}
		if (subTab_ == PresentBoxData.SubTab.Get)
		{
			if (nowTab_ != PresentBoxData.TopTab.Unit)
			{
				// Non-unit presents are received at once, while unit presents go through a
				// confirmation window with list taps turned off.
				StartCoroutine(_OutputPresent(null, items, false));
				return;
			}
			SetTouchMainScrollIcon(false);
			CmpPresentBoxGetConfirmationWindow window = OpenWindow<CmpPresentBoxGetConfirmationWindow>("Prefabs/PresentBox/GetConfirmationWindow");
			window.SetData(items, unitOptionAsset_);
			window.Open();
		}
		else
		{
			// Eating and dismantling take only the checked units; with none checked, no window
			// opens.
			CmpPresentItem[] units = Array.FindAll(items, (CmpPresentItem _item) => _item.masterUnitData() != null);
			if (units.Length != 0)
			{
				CmpPresentBoxEatConfirmationWindow window = OpenWindow<CmpPresentBoxEatConfirmationWindow>("Prefabs/PresentBox/EatConfirmationWindow");
				window.SetData(units, subTab_ == PresentBoxData.SubTab.Eat, unitOptionAsset_, atlas_);
				window.Open();
			}
		}
	}

	private T OpenWindow<T>(string _path) where T : Component
	{
		return NGUITools.AddChild(uiRootObject_, Singleton<ResourceLoader>.instance.LoadPrefab(_path)).GetComponent<T>();
	}

	/************************************************
		ウィンドウから呼ばれる
	************************************************/
	// 受け取る. _unitならユニット、でなければ素材・装備の所持数を読み直す
	public IEnumerator _OutputPresent(Action _end, CmpPresentItem[] _items, bool _unit)
	{
		ShowLoadingDialog();
		int[] ids = Array.ConvertAll(_items, (CmpPresentItem _item) => _item.presentData.id_);
		yield return StartCoroutine(_Connect((Action<Response> _cb) => Singleton<Connector>.instance.ReceivePresents(_cb, ids), (Response _res) =>
		{
			foreach (int id in _res.json_.GetIntArray("success_ids"))
			{
				// Each id the server reports as received is removed from the check list.
				scrollView_.RemoveCheckList(id);
			}
		}));
		if (_end != null)
		{
			_end();
		}
		// Receiving units reloads the unit count, and any other receipt reloads materials and
		// fitments; material powers are not read again.
		yield return StartCoroutine(_Reload(_unit, !_unit));
	}

	// 食べる: ユニットを源素にする
	public IEnumerator _EatPresents(UseEnd _end, int[] _ids)
	{
		return _UsePresents((Action<Response> _cb) => Singleton<Connector>.instance.EatPresents(_cb, _ids), _end, true);
	}

	// 解体: ユニットを素材にする
	public IEnumerator _DismantlePresents(UseEnd _end, int[] _ids)
	{
		return _UsePresents((Action<Response> _cb) => Singleton<Connector>.instance.DismantlePresents(_cb, _ids), _end, false);
	}

	private IEnumerator _UsePresents(Action<Action<Response>> _request, UseEnd _end, bool _eat)
	{
		ShowLoadingDialog();
		Response res = null;
		// _Connect finishes only on success, so res is set when this coroutine resumes.
		yield return StartCoroutine(_Connect(_request, (Response _res) => res = _res));
		DismissLoadingDialgog();
		JsonData json = res.json_;
		_end(json.GetIntArray("success_ids"), json.GetIntArray("failure_ids"),
			_eat ? res.ReadMaterialPowers() : res.ReadVolumes("get_material_list"), json.GetInt("cost"),
			null, null, json.GetIntArray("learn_ability_id_list") ?? new int[0], atlas_);
		// Units are always reloaded, and materials only after dismantling.
		yield return StartCoroutine(_Reload(true, !_eat));
	}

	public void OpenGoldLackWindow(int _cost)
	{
		CmpUIGoldLackWindow window = OpenWindow<CmpUIGoldLackWindow>(CmpUIGoldLackWindow.PrefabPath);
		// The window destroys its own GameObject when its close finishes.
		window.closeFinishDelegate_ = () => Destroy(window.gameObject);
		window.OpenWindow(this, _cost);
	}

	// 一覧のプレゼントのタップを受け付けるか
	public void SetTouchMainScrollIcon(bool _touch)
	{
		foreach (CmpPresentItem item in scrollView_.GetPageItem())
		{
			// Each item on the current page needs a BoxCollider.
			item.GetComponent<BoxCollider>().enabled = _touch;
		}
	}

	public UserStatusData userData
	{
		get { return userData_; }
	}

	public int myNumUnit
	{
		get { return myNumUnit_; }
	}

	public Dictionary<int, int> myPower
	{
		get { return myPower_; }
	}

	public SpriteAsset abilityIconAsset
	{
		get { return abilityIconAsset_; }
	}
}
