/*
 * Opens a sprite bundle named after a BUNDLE member and caches sprites from it, either one by name
 * or every slice of the bundle's same-named image at once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 画像のアセットバンドル.
/// </summary>
public class SpriteAsset : BundleAsset
{
	public enum BUNDLE
	{
		unit_upgrade,		// ユニット強化
		abilityicon,		// アビリティアイコン
		war_species,		// 大戦の種族アイコン
	}

	private SpriteAsset(BUNDLE _bundle) : base(_bundle.ToString()) { }

	public static void Load(BUNDLE _bundle, System.Action<SpriteAsset> _callback)
	{
		Load(new SpriteAsset(_bundle), _callback);
	}

	public Sprite ReadSprite(string _name)
	{
		return ReadNow<Sprite>(_name);
	}

	/// <summary>
	/// バンドルと同名の分割画像の全スプライトを読み込む.
	/// </summary>
	public void ReadAllSprite()
	{
		Dictionary<string, Sprite> list = Singleton<AssetManager>.instance.GetMultipleSpriteFromBundle(bundleName_, bundleName_);
		if (list != null)
		{
			foreach (KeyValuePair<string, Sprite> pair in list)
			{
				// Each slice is cached under its own key and overwrites any sprite already stored
				// there; a null list leaves the cache unchanged.
				assetList_[pair.Key] = pair.Value;
			}
		}
	}

	public Sprite GetSprite(string _name)
	{
		return Get<Sprite>(_name);
	}
}
