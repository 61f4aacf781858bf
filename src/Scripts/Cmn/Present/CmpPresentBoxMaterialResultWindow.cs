/*
 * Shows the materials gained from dismantling, with optional warnings. SetData turns on the
 * warning texts its flags name, adds an icon per gained material and lays the grid out again once
 * the window is open. TapCloseButton restores touch on the scene's main scroll icons before
 * destroying the window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 解体画面 : リザルト画像
/// </summary>
public class CmpPresentBoxMaterialResultWindow : CmpUIWindow
{
	// ===========================================
	// ##### MonoBehaviour variables #####
	// ===========================================

	public GameObject objErrorText1_;

	public GameObject objErrorText2_;

	public UIScrollView scrollView_;

	/// <summary>
	/// アイコンのプレハブ
	/// </summary>
	public GameObject prePresentIcon_;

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

	void Update () {
	}

	// ===========================================
	// ##### public functions #####
	// ===========================================

	//==============================
	// <summary>
	// 演出の設定「素材」
	// </summary>	
	//==============================
	public void SetData(Dictionary<int, int> _power, bool _getOver, bool _timeOver, UIAtlas _atlas) {

		// 警告ウィンドウ
		if (_getOver) {
			objErrorText1_.gameObject.SetActive(true);
		}

		if (_timeOver) {
			objErrorText2_.gameObject.SetActive(true);
		}

		// アイコン生成
		Dictionary<int, MasterMaterialData> mmTable = MasterMaterialData.Load();
		// Keys are material IDs looked up in the master table, and a key not in it gets no icon;
		// the gained amount goes as the last argument to the icon's SetData.
		foreach (int key in _power.Keys) {
			if (mmTable.ContainsKey(key)) {
				GameObject go = NGUITools.AddChild(scrollView_.transform.FindChild("Grid").gameObject, prePresentIcon_);
				CmpPresentItemIcon icon = go.GetComponent<CmpPresentItemIcon>();
				icon.SetItemData(_atlas, mmTable[key].iconPartsName_);
				icon.SetData(null, mmTable[key].name_, 120, _power[key]);
			}
		}

		scrollView_.transform.FindChild("Grid").GetComponent<UIGrid>().Reposition();
		scrollView_.ResetPosition();

		// Layout is redone at scale 1 after the window opens.
		openFinishDelegate_ = () => {
			windowUISprite_.transform.localScale = new Vector3(1, 1, 1);

			scrollView_.transform.FindChild("Grid").GetComponent<UIGrid>().Reposition();
			scrollView_.ResetPosition();
		};
	}

	// 閉じる
	public void TapCloseButton() {

		// Touch on the main scroll icons comes back only if the scene controller is found.
		closeFinishDelegate_ = () => {
			CmpPresentBoxSceneMain CmpMain = GameObject.Find("RootObject/Script").GetComponent<CmpPresentBoxSceneMain>();
			if(CmpMain != null)
			{
				CmpMain.SetTouchMainScrollIcon(true);
			}
			Destroy(gameObject);
		};

		Close();
	}

}
