/*
 * Caches objects from Resources in per-category dictionaries, so each path loads once until its
 * category is dropped. Audio clips are registered by name into the same dictionaries.
 * ResourceDestroy forgets a whole category, and the next request loads again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リソースのカテゴリ (ResourceDestroyでカテゴリごとに解放する).
/// </summary>
public enum RCATEGORY
{
	Default = 0,
	Adventure,
	HuntingStage,
	Hunting,
}

/// <summary>
/// Resources以下のプレハブ・スプライトと読み込み済みのAudioClipをカテゴリごとに保持する.
/// </summary>
public class ResourceLoader : Singleton<ResourceLoader>
{
	private readonly Dictionary<RCATEGORY, Dictionary<string, Object>> resourceList_ = new Dictionary<RCATEGORY, Dictionary<string, Object>>();

	public GameObject LoadPrefab(string _path)
	{
		return LoadPrefab(RCATEGORY.Default, _path);
	}

	public GameObject LoadPrefab(RCATEGORY _category, string _path)
	{
		return Load<GameObject>(_category, _path);
	}

	/// <summary>
	/// 非同期で読み込み、_callbackに渡す.
	/// </summary>
	public void LoadPrefab(string _path, System.Action<GameObject> _callback)
	{
		StartCoroutine(_LoadPrefab(_path, _callback));
	}

	private IEnumerator _LoadPrefab(string _path, System.Action<GameObject> _callback)
	{
		Dictionary<string, Object> list = GetList(RCATEGORY.Default);
		// A null entry counts as missing, so a failed or destroyed load is retried on the next
		// request.
		if (!list.ContainsKey(_path) || list[_path] == null)
		{
			ResourceRequest request = Resources.LoadAsync<GameObject>(_path);
			yield return request;
			// Asynchronous loads always go into the Default category.
			list[_path] = request.asset;
		}
		_callback(list[_path] as GameObject);
	}

	public GameObject GetPrefab(string _path)
	{
		return LoadPrefab(_path);
	}

	public Sprite LoadSprite(RCATEGORY _category, string _path)
	{
		return Load<Sprite>(_category, _path);
	}

	public void AddAudioClip(RCATEGORY _category, string _name, AudioClip _clip)
	{
		// Clips share the category's dictionary with prefabs and sprites, so a clip name equal to
		// a resource path replaces that entry.
		GetList(_category)[_name] = _clip;
	}

	public AudioClip GetAudioClip(RCATEGORY _category, string _name)
	{
		Dictionary<string, Object> list = GetList(_category);
		return list.ContainsKey(_name) ? list[_name] as AudioClip : null;
	}

	public void ResourceDestroy(RCATEGORY _category)
	{
		resourceList_.Remove(_category);
	}

	private T Load<T>(RCATEGORY _category, string _path) where T : Object
	{
		Dictionary<string, Object> list = GetList(_category);
		if (!list.ContainsKey(_path) || list[_path] == null)
		{
			list[_path] = Resources.Load(_path, typeof(T));
		}
		// A path first cached as a Sprite and later asked for as a GameObject yields null, because
		// the cached object is cast with as.
		return list[_path] as T;
	}

	private Dictionary<string, Object> GetList(RCATEGORY _category)
	{
		if (!resourceList_.ContainsKey(_category))
		{
			resourceList_[_category] = new Dictionary<string, Object>();
		}
		return resourceList_[_category];
	}
}
