/*
 * Caches opened asset bundles from the persistent-data AssetBundles folder by name. LoadCoroutine
 * opens each bundle once, and the getters read only from cached bundles, returning null otherwise.
 * UnloadAssetBundle frees a bundle and drops it, so the bundle can be loaded again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ダウンロード済みのアセットバンドルを開き、中のアセットを取り出す.
/// </summary>
public class AssetManager : Singleton<AssetManager>
{
	private readonly Dictionary<string, AssetBundle> bundleList_ = new Dictionary<string, AssetBundle>();

	public static string BundlePath(string _bundleName)
	{
		return System.IO.Path.Combine(Application.persistentDataPath, "AssetBundles", _bundleName);
	}

	public IEnumerator LoadCoroutine(string _bundleName)
	{
		if (bundleList_.ContainsKey(_bundleName))
		{
			// A second load of the same name finishes at once without opening the file again.
			yield break;
		}
		AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(BundlePath(_bundleName));
		yield return request;
		// A missing or unreadable file leaves nothing cached, so IsLoaded stays false and the
		// getters keep returning null.
		if (request.assetBundle != null)
		{
			bundleList_[_bundleName] = request.assetBundle;
		}
	}

	public bool IsLoaded(string _bundleName)
	{
		return bundleList_.ContainsKey(_bundleName);
	}

	public void UnloadAssetBundle(string _bundleName)
	{
		if (bundleList_.ContainsKey(_bundleName))
		{
			// Passing false keeps assets already taken from the bundle alive; only the bundle's
			// own data is released.
			bundleList_[_bundleName].Unload(false);
			bundleList_.Remove(_bundleName);
		}
	}

	public T GetAssetFromBundle<T>(string _bundleName, string _assetName) where T : Object
	{
		return IsLoaded(_bundleName) ? bundleList_[_bundleName].LoadAsset<T>(_assetName) : null;
	}

	public AssetBundleRequest GetAssetFromBundleAsync<T>(string _bundleName, string _assetName) where T : Object
	{
		return IsLoaded(_bundleName) ? bundleList_[_bundleName].LoadAssetAsync<T>(_assetName) : null;
	}

	/// <summary>
	/// 分割した画像の全スプライトを名前をキーにして返す.
	/// </summary>
	public Dictionary<string, Sprite> GetMultipleSpriteFromBundle(string _bundleName, string _imgName)
	{
		if (!IsLoaded(_bundleName))
		{
			return null;
		}
		Dictionary<string, Sprite> list = new Dictionary<string, Sprite>();
		foreach (Sprite sprite in bundleList_[_bundleName].LoadAssetWithSubAssets<Sprite>(_imgName))
		{
			// Keyed by sprite name, so when sub-sprites share a name only the last one is kept.
			list[sprite.name] = sprite;
		}
		return list;
	}
}
