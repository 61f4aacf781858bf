using System.Collections;
using UnityEngine;

/// <summary>
/// 報酬で初めて手に入れたユニットの「New」演出.
/// 出していない間は隠れている. SetupNewEffectで出し、タップ(ExternalManualCloseなら外からのClose)で閉じるとnewUnitFinishDelegate_にユニットIDを返す.
/// </summary>
public class CmpNewUnitControl : MonoBehaviour
{
	public delegate void NewUnitFinishDelegate(int _unitId);
	public NewUnitFinishDelegate newUnitFinishDelegate_ = null;

	// ユニットの全身
	public UI2DSprite sp_unit_;
	// レア度の枠
	public UI2DSprite sp_rarity_;
	public UILabel label_unitName_;

	/// <summary>trueならタップでは閉じず、外からCloseを呼ぶ</summary>
	public bool ExternalManualClose { get; set; }

	private UnitOptionAsset optionAsset_ = null;
	private int unitId_ = 0;

	/// <summary>レア度の枠を読み込む</summary>
	public IEnumerator Load()
	{
		gameObject.SetActive(false);
		bool fin = false;
		UnitOptionAsset.Load((_asset) => {
			optionAsset_ = _asset;
			fin = true;
		});
		while (!fin) {
			yield return 0;
		}
		yield return optionAsset_.ReadKoma();
	}

	public void SetupNewEffect(AllInOneUnitData _unit, UnitAsset _asset)
	{
		unitId_ = _unit.master_.id_;
		sp_unit_.sprite2D = _asset.GetBigSprite();
		sp_rarity_.sprite2D = optionAsset_.GetUnitKoma(_unit.master_.rarity_);
		label_unitName_.text = _unit.master_.name_;
		gameObject.SetActive(true);
		Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.SUCCESS), 1.0f);
	}

	public void SetupInfoDepth(int _depth)
	{
		GetComponent<UIPanel>().depth = _depth;
	}

	// 演出のタップ
	public void OnTap()
	{
		if (!ExternalManualClose) {
			Close();
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
		if (newUnitFinishDelegate_ != null) {
			newUnitFinishDelegate_(unitId_);
		}
	}
}
