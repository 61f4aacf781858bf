/*
 * Defines the handler a CmpUnitItem forwards touches to. CmpUnitItem reads only OnTouchDown's
 * return value, and each position it passes is a main-camera world point.
 */
using UnityEngine;

/// <summary>
/// ユニット一覧の項目(CmpUnitItem)を触った時の処理. OnTouchDownがtrueを返すとスクロールさせない.
/// </summary>
public abstract class CmpUnitScrollViewItemDelegate : MonoBehaviour
{
	/// <param name="_worldPos">触った位置</param>
	public abstract bool OnTouchDown(GameObject _obj, Vector3 _worldPos);

	/// <param name="_over">ドラッグした(タップではない)か</param>
	public abstract bool OnTouchDrag(GameObject _obj, Vector3 _worldPos, bool _over);

	public abstract bool OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over);

	public abstract void OnTouchCancel(GameObject _obj);
}
