using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 画面のタッチを受け付けるかどうか(NGUIのUICameraを止める・戻す).
/// </summary>
public class CmpTouchManager : MonoBehaviour
{
	// 止めたUICamera
	private static List<UICamera> stopCameras_ = new List<UICamera>();

	public static void SetTouchable(bool _touchable)
	{
		if (!_touchable)
		{
			stopCameras_.AddRange(FindObjectsOfType<UICamera>());
		}
		foreach (UICamera uiCamera in stopCameras_)
		{
			if (uiCamera)
			{
				uiCamera.enabled = _touchable;
			}
		}
		if (_touchable)
		{
			stopCameras_.Clear();
		}
	}
}
