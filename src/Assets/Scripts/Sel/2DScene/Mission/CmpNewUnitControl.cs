/*
 * Keeps at most one CmpGetNewUnit effect alive under this object. Load must finish before
 * SetupNewEffect, because the option asset it fetches is passed to each new effect. Close destroys
 * the current effect and can be called repeatedly.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 報酬で初めて手に入れたユニットの「New」演出.
/// SetupNewEffectで獲得演出(CmpGetNewUnit)を出し、ユニット情報を閉じたらnewUnitFinishDelegate_にユニットIDを返す.
/// ExternalManualCloseでなければその時に演出も閉じる.
/// </summary>
public class CmpNewUnitControl : MonoBehaviour
{
	public delegate void NewUnitFinishDelegate(int _unitId);
	public NewUnitFinishDelegate newUnitFinishDelegate_ = null;

	// 獲得演出のプレハブ
	public GameObject prefabGetNewUnit_;

	/// <summary>trueなら演出は外からCloseで閉じる</summary>
	public bool ExternalManualClose { get; set; }

	private UnitOptionAsset optionAsset_ = null;
	private CmpGetNewUnit cmpGetNewUnit_ = null;

	/// <summary>ユニット情報に出すレア度の枠とタイプのアイコンを読み込む</summary>
	public IEnumerator Load()
	{
		bool fin = false;
		UnitOptionAsset.Load((_asset) => {
			optionAsset_ = _asset;
			fin = true;
		}, true);
		while (!fin) {
			yield return 0;
		}
	}

	public void SetupNewEffect(AllInOneUnitData _unit, UnitAsset _asset)
	{
		// Any previous effect is destroyed first. The master id is read now, so the callback
		// reports the id as it was at setup.
		Close();
		int unitId = _unit.master_.id_;
		cmpGetNewUnit_ = NGUITools.AddChild(gameObject, prefabGetNewUnit_).GetComponent<CmpGetNewUnit>();
		cmpGetNewUnit_.SetUnitOptionAsset(optionAsset_);
		cmpGetNewUnit_.finished_delegate_ = () => {
			if (!ExternalManualClose) {
				Close();
			}
			if (newUnitFinishDelegate_ != null) {
				newUnitFinishDelegate_(unitId);
			}
		};
		cmpGetNewUnit_.SetData_Hunt(_unit, _asset);
	}

	/// <summary>ユニット情報の表示深度</summary>
	public void SetupInfoDepth(int _depth)
	{
		// Valid only after SetupNewEffect and before Close, while cmpGetNewUnit_ is set.
		cmpGetNewUnit_.InfoDepthIndex = _depth;
	}

	public void Close()
	{
		if (cmpGetNewUnit_ != null) {
			Destroy(cmpGetNewUnit_.gameObject);
			cmpGetNewUnit_ = null;
		}
	}
}
