/*
 * List entry in the fitment ability learning scene that holds its fitment data and forwards a tap
 * release to the CmpFitmentDelegate on RootObject/Script.
 */
using UnityEngine;

/// <summary>
/// 装備品のアビリティラーニングの一覧の一つ.
/// </summary>
public class CmpAbilityLearningFitmentItem : MonoBehaviour
{
	// 名前
	public UILabel name_;

	// 所持数
	public UILabel value_;

	public AllInOneFitmentData data;

	// タップを離した時(シーンのCmpFitmentDelegateに渡す)
	public void OnTouchUp()
	{
		GameObject.Find("RootObject/Script").GetComponent<CmpFitmentDelegate>().OnTouchUp(gameObject, transform.position, false);
	}
}
