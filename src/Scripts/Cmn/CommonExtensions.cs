/*
 * Provides destroy helpers that do nothing for a missing component; Unity's bool check also treats
 * already-destroyed objects as missing.
 */
using UnityEngine;

/// <summary>
/// 共通の拡張メソッド.
/// </summary>
public static class CommonExtensions
{
	/// <summary>
	/// コンポーネントを破棄する(無ければ何もしない).
	/// </summary>
	public static void Destroy(this Component _component)
	{
		if (_component)
		{
			Object.Destroy(_component);
		}
	}

	/// <summary>
	/// コンポーネントのゲームオブジェクトをすぐに破棄する(無ければ何もしない).
	/// </summary>
	public static void DestroyImmediateObject(this Component _component)
	{
		if (_component)
		{
			// Destroys the whole game object, not just the component, and does it at once instead
			// of at frame end.
			Object.DestroyImmediate(_component.gameObject);
		}
	}
}
