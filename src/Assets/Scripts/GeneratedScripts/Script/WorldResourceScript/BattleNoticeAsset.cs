/*
 * Loads the battle notice bundle and reads its images asynchronously by name.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 大戦のお知らせ画像.
/// </summary>
public class BattleNoticeAsset : BundleAsset
{
	public enum ImageList
	{
		battle_notice,		// お知らせ画面
		f_battle,			// ホームの大戦ボタン
	}

	public static readonly string BundleName = "battle_notice";

	private BattleNoticeAsset() : base(BundleName) { }

	public static void Load(System.Action<BattleNoticeAsset> _callback)
	{
		Load(new BattleNoticeAsset(), _callback);
	}

	public IEnumerator ReadImage(ImageList _image, System.Action<Sprite> _callback)
	{
		// The enum member's name is the asset name, so renaming a member changes which image is
		// read.
		return Read(_image.ToString(), _callback);
	}
}
