using UnityEngine;

/// <summary>
/// 共通の拡張メソッド.
/// </summary>
public static class CommonExtensions
{
	/// <summary>コンポーネントを破棄する(collider.Destroy()).</summary>
	public static void Destroy(this Component _component)
	{
		Object.Destroy(_component);
	}
}
