using UnityEngine;

/// <summary>
/// 装備品のアビリティラーニングの一覧の一つ.
/// </summary>
public class CmpAbilityLearningFitmentItem : MonoBehaviour
{
	// 所持数
	public UILabel value_;

	public AllInOneFitmentData data;
}
