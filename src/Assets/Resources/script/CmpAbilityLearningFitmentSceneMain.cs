/*
 * Fitment-consuming ability learning scene, built on the shared base script on the same object.
 * When the base finishes loading, touch is enabled and the owned fitments are loaded into the
 * base's list grid, and then the scene fades in. A tap stores the chosen entry. TapSelectEnd then
 * fetches material powers and hands that entry to the base's consume window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装備品を消費するアビリティラーニングのシーン"AbilityLearningFitmentScene".
/// 一覧はCmpAbilityLearningBaseSceneMainのpreItem_(CmpAbilityLearningFitmentItem)で作る.
/// </summary>
public class CmpAbilityLearningFitmentSceneMain : CmpFitmentDelegate
{
	public delegate void LoadEnd();

	List<CmpAbilityLearningFitmentItem> allFitmentItem_ = new List<CmpAbilityLearningFitmentItem>();

	CmpAbilityLearningFitmentItem selectFitment_;

	CmpAbilityLearningBaseSceneMain cmpBaseMain_;

	public void Awake()
	{
		cmpBaseMain_ = GetComponent<CmpAbilityLearningBaseSceneMain>();
		// The base calls this only if it is set, so it has to be assigned before the base's user
		// status load completes.
		cmpBaseMain_.startEndedDelegate_ = delegate()
		{
			CmpTouchManager.SetTouchable(true);
			StartCoroutine(_LoadFitmentsData(delegate()
			{
				Singleton<FadeManager>.instance.SceneFadeOutStart();
			}, true));
		};
	}

	//装備品所持データの取得
	public IEnumerator _LoadFitmentsData(LoadEnd _load, bool _loading)
	{
		CmpAbilityLearningBaseSceneMain cmpBaseMain = GetComponent<CmpAbilityLearningBaseSceneMain>();
		if (_loading)
		{
			cmpBaseMain.ShowLoadingDialog();
		}
		yield return 0;

		Singleton<API.Connector>.instance.GetFitments(delegate(API.Response _res)
		{
			cmpBaseMain.DismissLoadingDialgog(null);
			if (!_res.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_res, GameObject.Find("UI Root"), delegate(Dialog.DialogButtonType _type)
				{
					if (_type == Dialog.DialogButtonType.Positive)
					{
						// A retry always shows the loading dialog, even when the first call passed
						// _loading as false.
						StartCoroutine(_LoadFitmentsData(_load, true));
					}
				}, false);
				return;
			}
			UIGrid grid = cmpBaseMain.objScrollView_.GetComponentInChildren<UIGrid>();
			// Each successful load destroys the previous entries before rebuilding, so reloading
			// does not duplicate the list.
			for (int i = 0; i < allFitmentItem_.Count; ++i)
			{
				Destroy(allFitmentItem_[i].gameObject);
			}
			allFitmentItem_.Clear();

			//所持数が1以上の装備品のみ
			foreach (AllInOneFitmentData data in AllInOneFitmentData.Parse(_res.ReadFitments(true)))
			{
				if (data.volume_ > 0)
				{
					CmpAbilityLearningFitmentItem item = NGUITools.AddChild(grid.gameObject, cmpBaseMain.preItem_).GetComponent<CmpAbilityLearningFitmentItem>();
					item.data = data;
					item.name_.text = data.master_.name_;
					item.value_.text = data.volume_.ToString();
					allFitmentItem_.Add(item);
				}
			}
			// The empty notice shows only when no fitment has a volume above 0.
			cmpBaseMain.objNull_.SetActive(allFitmentItem_.Count <= 0);
			grid.Reposition();

			if (_load != null)
			{
				_load();
			}
		});
	}

	public CmpAbilityLearningFitmentItem GetFitmentItem(int _id)
	{
		// Returns the first entry whose master id matches, or null when none does.
		return allFitmentItem_.Find(item => item.data.master_.id_ == _id);
	}

	public override void OnTouchDown(GameObject _obj, Vector3 _worldPos)
	{
	}

	public override void OnTouchDrag(GameObject _obj, Vector3 _worldPos)
	{
	}

	// 一覧の装備品をタップしたら選ぶ
	public override void OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over)
	{
		if (!_over)
		{
			// The selection stays until another entry is tapped; a tap with _over true keeps the
			// earlier one.
			selectFitment_ = _obj.GetComponent<CmpAbilityLearningFitmentItem>();
		}
	}

	public void TapSelectEnd()
	{
		if (selectFitment_ != null)
		{
			// Material powers are fetched again on every press, and the window receives the
			// entry's count label along with its data.
			StartCoroutine(cmpBaseMain_._GetPlayerMaterialPower(delegate(Dictionary<int, int> _power)
			{
				cmpBaseMain_.objExeWindow_.SetData(selectFitment_.data, cmpBaseMain_, _power, selectFitment_.value_, cmpBaseMain_.materialAtlas);
			}));
		}
	}

	/// <summary>
	/// 素材変更ボタン
	/// </summary>
	public void TapChangeButton()
	{
		Singleton<FadeManager>.instance.LoadLevel("AbilityLearningScene");
	}
}
