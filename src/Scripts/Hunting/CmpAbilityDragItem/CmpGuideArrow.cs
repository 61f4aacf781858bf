/*
 * After Run, copies the target's world position every frame. It does nothing while no target is
 * set or after the target is destroyed.
 */
using UnityEngine;

/// <summary>
/// ドラッグするアイコンについていく矢印.
/// </summary>
public class CmpGuideArrow : MonoBehaviour
{
	private GameObject target_;

	public void Run(GameObject _target)
	{
		target_ = _target;
	}

	private void Update()
	{
		if (target_ != null)
		{
			transform.position = target_.transform.position;
		}
	}
}
