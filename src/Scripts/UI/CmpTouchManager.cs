/*
 * Holds one static flag, shared by every instance and by all callers, that says whether screen
 * touches are allowed.
 */
using UnityEngine;

/// <summary>
/// 画面のタッチの可否. ウィンドウの演出中などに止める.
/// </summary>
public class CmpTouchManager : MonoBehaviour
{
	public static bool touchable_ = true;

	public static void SetTouchable(bool _touchable)
	{
		touchable_ = _touchable;
	}
}
