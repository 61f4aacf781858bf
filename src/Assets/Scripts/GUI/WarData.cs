/*
 * Holds war settings and a lazily created shared instance: GetInstance creates it on the first
 * call and returns the same object afterwards.
 */
using UnityEngine;

/// <summary>
/// 大戦(テリトリー)のデータ.
/// </summary>
public class WarData
{
	// Apple審査用ビルド (大戦を出さない)
	public static readonly bool Debug_APPLE_APPLICATION = false;

	// 対戦相手アイコンの置き場所
	public static readonly string IconPath = "Image/War/Icon/";

	private static WarData instance_ = null;

	public static WarData GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new WarData();
		}
		return instance_;
	}

	public Sprite GetIconSprite(string _imageName)
	{
		// The path is IconPath plus the name, so "boss" loads "Image/War/Icon/boss".
		return Singleton<ResourceLoader>.instance.LoadSprite(RCATEGORY.Default, IconPath + _imageName);
	}
}
