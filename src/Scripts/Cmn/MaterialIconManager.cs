/*
 * Caches the material icon atlas after its first load. Later calls get the cached atlas
 * synchronously, while earlier calls go through ResourceLoader's asynchronous load.
 */
using UnityEngine;

/// <summary>
/// 素材アイコンのアトラスを一度だけ読み込み、保持する.
/// </summary>
public class MaterialIconManager : Singleton<MaterialIconManager>
{
	public static readonly string AtlasPath = "Image/Atlas/MaterialIcon_Atlas";

	private UIAtlas iconAtlas_ = null;

	public void GetIconAtlas(System.Action<UIAtlas> _callback)
	{
		if (iconAtlas_ != null)
		{
			_callback(iconAtlas_);
			return;
		}
		Singleton<ResourceLoader>.instance.LoadPrefab(AtlasPath, (GameObject _prefab) =>
		{
			iconAtlas_ = _prefab.GetComponent<UIAtlas>();
			_callback(iconAtlas_);
		});
	}
}
