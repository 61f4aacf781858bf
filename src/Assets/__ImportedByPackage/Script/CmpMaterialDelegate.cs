/*
 * Callbacks for a touch on a material item: down, drag, then up, each with the object and world
 * position.
 */
using UnityEngine;

/// <summary>
/// CmpMaterialItemのタッチを受け取る(親、またはRootObject/Scriptのコンポーネント).
/// </summary>
public interface CmpMaterialDelegate
{
	void OnTouchDown(GameObject _obj, Vector3 _worldPos);
	void OnTouchDrag(GameObject _obj, Vector3 _worldPos);
	/// <param name="_over">ドラッグした後か</param>
	void OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over);
}
