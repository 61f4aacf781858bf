/*
 * Loads the endless dungeon notice bundle and reads its gate images asynchronously by name.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 無限ダンジョンのゲート画像.
/// </summary>
public class EndlessNoticeAsset : BundleAsset
{
	public enum ImageList
	{
		dungeon_gate,		// ゲート
		dungeon_gate2,		// ゲート(別期間)
		dungeon_gate3,		// 戻りゲート
	}

	public static readonly string BundleName = "endless_notice";

	private EndlessNoticeAsset() : base(BundleName) { }

	public static void Load(System.Action<EndlessNoticeAsset> _callback)
	{
		Load(new EndlessNoticeAsset(), _callback);
	}

	public IEnumerator ReadImage(ImageList _image, System.Action<Sprite> _callback)
	{
		// The enum member's name is used as the asset name.
		return Read(_image.ToString(), _callback);
	}
}
