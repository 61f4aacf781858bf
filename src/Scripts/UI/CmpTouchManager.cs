using UnityEngine;

/// <summary>
/// 画面のタッチの受付. 読み込み中や演出中は止める.
/// </summary>
public class CmpTouchManager : MonoBehaviour
{
	/// <summary>タッチを受け付けるか</summary>
	public static bool touchable_ = true;

	public static void SetTouchable(bool _touchable)
	{
		touchable_ = _touchable;
	}
}
