/*
 * Base class for assets kept in one asset bundle. A static Load opens the bundle through the asset
 * manager, records whether it loaded, and hands the instance to a callback. Subclasses then read
 * named assets into a cache, either at once with ReadNow or in a coroutine with Read, and fetch
 * them with Get. CloseBundle only unloads the bundle and leaves cached assets usable, while Clear
 * also empties the cache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// アセットバンドルから読み込むアセット(画像・サウンド)の基底クラス.
/// Loadでバンドルを開き、Read～で取り出したアセットを保持する.
/// </summary>
public class BundleAsset
{
	protected readonly string bundleName_;
	private bool isSuccess_ = false;
	protected readonly Dictionary<string, Object> assetList_ = new Dictionary<string, Object>();

	protected BundleAsset(string _bundleName)
	{
		bundleName_ = _bundleName;
	}

	/// <summary>
	/// バンドルを開いてから_callbackに_assetを渡す.
	/// </summary>
	protected static void Load<T>(T _asset, System.Action<T> _callback) where T : BundleAsset
	{
		Singleton<AssetManager>.instance.StartCoroutine(_Load(_asset, _callback));
	}

	private static IEnumerator _Load<T>(T _asset, System.Action<T> _callback) where T : BundleAsset
	{
		AssetManager manager = Singleton<AssetManager>.instance;
		yield return manager.StartCoroutine(manager.LoadCoroutine(_asset.bundleName_));
		_asset.isSuccess_ = manager.IsLoaded(_asset.bundleName_);
		// The callback runs even when loading failed; isSuccess tells the two apart.
		_callback(_asset);
	}

	public bool isSuccess()
	{
		return isSuccess_;
	}

	public void CloseBundle()
	{
		Singleton<AssetManager>.instance.UnloadAssetBundle(bundleName_);
	}

	public void Clear()
	{
		assetList_.Clear();
		CloseBundle();
	}

	/// <summary>
	/// 非同期で取り出し、_callbackに渡す.
	/// </summary>
	protected IEnumerator Read<T>(string _name, System.Action<T> _callback) where T : Object
	{
		AssetBundleRequest request = Singleton<AssetManager>.instance.GetAssetFromBundleAsync<T>(bundleName_, _name);
		// When no request is made, nothing is cached and the callback gets whatever was cached
		// earlier under the name, or null.
		if (request != null)
		{
			while (!request.isDone)
			{
				yield return 0;
			}
			assetList_[_name] = request.asset;
		}
		if (_callback != null)
		{
			_callback(Get<T>(_name));
		}
	}

	protected T ReadNow<T>(string _name) where T : Object
	{
		T asset = Singleton<AssetManager>.instance.GetAssetFromBundle<T>(bundleName_, _name);
		// A null result is not cached, so a later ReadNow tries the bundle again.
		if (asset != null)
		{
			assetList_[_name] = asset;
		}
		return asset;
	}

	protected T Get<T>(string _name) where T : Object
	{
		// Returns null when the name is missing or when the cached object is not a T.
		return assetList_.ContainsKey(_name) ? assetList_[_name] as T : null;
	}
}
