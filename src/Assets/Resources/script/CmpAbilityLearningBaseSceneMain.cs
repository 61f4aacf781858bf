/*
 * Shared part of the ability learning scenes. On start it plays the scene BGM, fetches the user
 * status and shows the gold, then fetches the material icon atlas. Only after that does it call
 * startEndedDelegate_, which the scene script on the same object sets beforehand. A failed request
 * opens the error dialog and is retried only on the positive button. It also serves the material
 * power fetch, gold updates, the gold shortage window and dialog, and material taps, which it
 * forwards to CmpAbilityLearningSceneMain on the same object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アビリティラーニング(素材・装備品)のシーンの共通部分.
/// シーンのスクリプトと同じRootObject/Scriptに置く. 所持ゴールドと素材アイコンを読んだらstartEndedDelegate_を呼ぶ.
/// </summary>
public class CmpAbilityLearningBaseSceneMain : CmpBaseScene, CmpMaterialDelegate
{
	public delegate void StartEndedDelegate();

	// 読み込み終了
	public StartEndedDelegate startEndedDelegate_ = null;

	// 消費ウィンドウ
	public CmpAbilityLearningWindow objExeWindow_;
	// 一覧のスクロールビュー(子にUIGrid)
	public GameObject objScrollView_;
	// 一覧が空の時の表示
	public GameObject objNull_;
	// 一覧のアイテム
	public GameObject preItem_;
	// 演出中にタッチさせない
	public GameObject notTouchPanel_;
	// 所持ゴールド
	public UILabel label_gold_;

	/// <summary>
	/// Stays null until the icon atlas callback in LoadUserStatus runs, so materialAtlas returns
	/// null before then.
	/// </summary>
	private UIAtlas materialAtlas_ = null;

	public UIAtlas materialAtlas { get { return materialAtlas_; } }

	public int myGold { get { return Singleton<UserDataManager>.instance.Gold; } }

	public override void _Awake()
	{
		objNull_.SetActive(false);
		notTouchPanel_.SetActive(false);
	}

	public override void _Start()
	{
		PlaySceneBGM();
		LoadUserStatus();
	}

	// 所持ゴールドと素材アイコン
	private void LoadUserStatus()
	{
		ShowLoadingDialog();
		Singleton<API.Connector>.instance.GetUserStatus(delegate(API.Response _res)
		{
			DismissLoadingDialgog();
			if (!_res.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_res, uiRootObject_, delegate(Dialog.DialogButtonType _type)
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						// A retry runs LoadUserStatus again from the top, so the loading dialog
						// reopens and a later success still reaches startEndedDelegate_.
						LoadUserStatus();
					}
				}, false);
				return;
			}
			SetUserStatus(_res.ReadUserStatus());
			SetMyGold(myGold);
			Singleton<MaterialIconManager>.instance.GetIconAtlas(delegate(UIAtlas _atlas)
			{
				// The atlas is stored before the delegate runs, so the scene script can use
				// materialAtlas inside it.
				materialAtlas_ = _atlas;
				if (startEndedDelegate_ != null)
				{
					startEndedDelegate_();
				}
			});
		});
	}

	/// <summary>
	/// プレイヤーの素材パワー(無い素材パワーは0)を読む.
	/// </summary>
	public IEnumerator _GetPlayerMaterialPower(System.Action<Dictionary<int, int>> _load)
	{
		ShowLoadingDialog();
		yield return 0;
		Singleton<API.Connector>.instance.GetPlayerMaterialPower(delegate(API.Response _res)
		{
			DismissLoadingDialgog();
			if (!_res.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_res, uiRootObject_, delegate(Dialog.DialogButtonType _type)
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						// A retry restarts the whole coroutine with the same _load, so _load runs
						// once for the successful response.
						StartCoroutine(_GetPlayerMaterialPower(_load));
					}
				}, false);
				return;
			}
			Dictionary<int, int> power = _res.ReadMaterialPowers();
			MasterMaterialData.LoadTable();
			// Every power key in the master table that the response lacks is set to 0. For
			// example, table keys 1, 2, 3 and a response of only key 1 at 40 give 1: 40, 2: 0, 3:
			// 0; keys found only in the response are kept.
			foreach (int key in MasterMaterialData.TABLE_POWER.Keys)
			{
				if (!power.ContainsKey(key))
				{
					power[key] = 0;
				}
			}
			_load(power);
		});
	}

	public void SetMyGold(int _gold)
	{
		// The user data is written first so myGold and the label show the same value.
		Singleton<UserDataManager>.instance.Gold = _gold;
		label_gold_.text = _gold.ToString();
	}

	/// <summary>
	/// ゴールドが足りないときのウィンドウを開く.
	/// </summary>
	public void OpenGoldLackWindow(int _cost)
	{
		// The window prefab is created as a child of the UI root and destroyed once its close
		// finishes.
		GameObject window = NGUITools.AddChild(uiRootObject_, Singleton<ResourceLoader>.instance.LoadPrefab(CmpUIGoldLackWindow.PrefabPath));
		CmpUIGoldLackWindow cmpWindow = window.GetComponent<CmpUIGoldLackWindow>();
		cmpWindow.closeFinishDelegate_ = delegate()
		{
			Destroy(window);
		};
		cmpWindow.OpenWindow(this, _cost);
	}

	/// <summary>
	/// サーバーにゴールド不足と言われた時のダイアログ.
	/// </summary>
	public void CreateErrorWindow(int _cost)
	{
		Dialog.DialogManager.CreateDialog("ゴールド不足", string.Empty, "ゴールドが足りません。\n(必要ゴールド:" + _cost + ")",
			null, "OK", false, null, null, false, uiRootObject_.transform).Show();
	}

	/// <summary>
	/// チュートリアルの次のシーンへ.
	/// </summary>
	public void TutorialNextScene()
	{
		TutorialStatusNoApiUpdate();
		Singleton<FadeManager>.instance.LoadLevel("HomeScene");
	}

	#region CmpMaterialDelegateの実装
	public void OnTouchDown(GameObject _obj, Vector3 _worldPos)
	{
	}

	public void OnTouchDrag(GameObject _obj, Vector3 _worldPos)
	{
	}

	// 一覧の素材をタップしたら選ぶ
	public void OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over)
	{
		// A selection is made only when _over is false, and the tapped object must carry a
		// CmpMaterialItem.
		if (!_over)
		{
			GetComponent<CmpAbilityLearningSceneMain>().SetSelectMaterial(_obj.GetComponent<CmpMaterialItem>());
		}
	}
	#endregion
}

// CmpAbilityLearningWindowがusingする
namespace Master
{
}
