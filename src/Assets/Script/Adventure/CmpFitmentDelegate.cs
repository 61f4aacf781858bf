using UnityEngine;

/// <summary>
/// Cmp fitment delegate.
/// </summary>
public abstract class CmpFitmentDelegate : MonoBehaviour 
{
	/// <summary>
	/// 開始.
	/// </summary>
	private void Start () {
	
	}
	
	/// <summary>
	/// 更新.
	/// </summary>
	private void Update () {
	
	}

	/// <summary>
	/// On touch down,
	/// </summary>
	/// <param name="_obj">_object.</param>
	/// <param name="_worldPos">_world position.</param>
	public abstract void OnTouchDown(GameObject _obj, Vector3 _worldPos);

	/// <summary>
	/// On touch drag.
	/// </summary>
	/// <param name="_obj">_object.</param>
	/// <param name="_worldPos">_world position.</param>
	public abstract void OnTouchDrag(GameObject _obj, Vector3 _worldPos);
	
	/// <summary>
	/// On touch up.
	/// </summary>
	/// <param name="_obj">_object.</param>
	/// <param name="_worldPos">_world position.</param>
	/// <param name="_over">If set to <c>true</c> _over.</param>
	public abstract void OnTouchUp(GameObject _obj, Vector3 _worldPos, bool _over);
}
