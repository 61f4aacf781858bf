/*
 * Confirms receiving a batch of gift-box units and warns when they would exceed the unit limit.
 * SetData lays out one icon per item, marks the ones that don't fit and keeps the items.
 * TapYesButton plays a sound and passes those items to the scene's output coroutine, whose
 * callback closes this window.
 */
using UnityEngine;

/// <summary>
/// 受け取り : 確認ウィンドウ
/// </summary>
public class CmpPresentBoxGetConfirmationWindow : CmpUIDialog
{

	// ===========================================
	// ##### MonoBehaviour variables #####
	// ===========================================

	public GameObject objErrorText_;

	// ===========================================
	// ##### private variables #####
	// ===========================================
	
	private bool resultFlag_;

	private CmpPresentItem[] cmpItem_;

	// ===========================================
	// ##### MonoBehaviour functions #####
	// ===========================================

	//==============================
	// <summary>
	// スタート
	// </summary>
	//==============================
	void Start () {
	}
	
	//==============================
	// <summary>
	// アップデート
	// </summary>
	//==============================
	void Update () {
	}

	// ===========================================
	// ##### public functions #####
	// ===========================================
	
	//==============================
	// <summary>
	// 演出の表示 : 素材
	// </summary>	
	//==============================
	public void SetData(CmpPresentItem _item, UnitOptionAsset _unitOptionAsset) {
		CmpPresentItem[] item = { _item };
		SetData(item, _unitOptionAsset);
	}

	//==============================
	// <summary>
	// 演出の設定「ユニット」
	// </summary>	
	//==============================
	public void SetData(CmpPresentItem[] _items, UnitOptionAsset _unitOptionAsset) {
		GameObject iconPrefab = Singleton<ResourceLoader>.instance.LoadPrefab("Prefabs/PresentBox/PresentIcon");

		CmpPresentBoxSceneMain cmpSceneMain = GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>();
		
		// Free unit slots are the limit minus the units owned, and overNum is how many items don't
		// fit, e.g. limit 100, 98 owned and 5 items give lackNum 2 and overNum 3.
		int lackNum = cmpSceneMain.userData.ownunit_max_ - cmpSceneMain.myNumUnit;
		int overNum = 0;
		if (_items.Length > lackNum) {
			overNum = _items.Length - lackNum;
		}
		
		// アイコン生成
		for (int i = 0; i < _items.Length; i++) {
			MasterUnitData tableData = _items[i].masterUnitData();
			
			GameObject go = NGUITools.AddChild(windowUISprite_.transform.FindChild("BoxWindoe").gameObject, iconPrefab);
			CmpPresentItemIcon icon = go.GetComponent<CmpPresentItemIcon>();
			icon.SetUnitData(tableData, _items[i].typeSprite, _items[i].frontSprite, _items[i].pieceSprite);
			icon.SetData(_items[i].icoSprite, tableData.name_, 115, _items[i].presentData.color_);
			// Icons sit 115 apart, ten per row starting at x −517.5; index 10 and above go to a
			// second row 125 lower, e.g. i = 12 lands at (−287.5, −65).
			go.transform.localPosition = new Vector3(-517.5f + (i < 10 ? i : i - 10) * 115, 60 - (i < 10 ? 0 : 125), 0);

			// The first overNum icons, by position, get the limit marker.
			if (i < overNum) {
				icon.unitMax_.gameObject.SetActive(true);
			}
		}

		// The warning shows whenever the items outnumber the free slots.
		objErrorText_.SetActive(lackNum < _items.Length);

		cmpItem_ = _items;
	}

	//==============================
	// <summary>
	// 閉じるボタン「素材」
	// </summary>	
	//==============================
	public void TapCloseButton() {
		closeFinishDelegate_ = () => {
			CmpPresentBoxSceneMain CmpMain = GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>();
			if(CmpMain != null)
			{
				// Re-enables touch on the scene's main scroll icons before the window is
				// destroyed.
				CmpMain.SetTouchMainScrollIcon(true);
			}
			Destroy (gameObject);
		};

		Close();
	}
	
	//==============================
	// <summary>
	// 受け取るボタン「素材」
	// </summary>	
	//==============================
	public void TapYesButton() {
		Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.GET_REWARD), 1f);

		GameObject cmpMainScript = GameObject.Find("RootObject/Script");
		// Nothing is sent if the scene object isn't found.
		if (cmpMainScript) {
			CmpPresentBoxSceneMain cmpMain = cmpMainScript.GetComponent<CmpPresentBoxSceneMain>();
			// Passes the stored items and true to the scene coroutine; its completion callback
			// closes this window and sets it to be destroyed.
			StartCoroutine(cmpMain._OutputPresent(() => {
				
				Close();
				closeFinishDelegate_ = () => {
					Destroy(gameObject);
				};
			}, cmpItem_, true));
		}
	}

	
	public bool resultFlag
	{
		get {
			return resultFlag_;
		}
	}
	
}
