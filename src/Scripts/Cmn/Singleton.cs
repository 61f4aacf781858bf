/*
 * Gives each MonoBehaviour type T one shared instance. The first access reuses an existing scene
 * object of type T; if there is none, it creates a GameObject kept across scene loads.
 */
using UnityEngine;

/// <summary>
/// シーンを跨いで一つだけ存在するコンポーネント.
/// 最初に参照された時にオブジェクトを作成する.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance_ = null;

	public static T instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindObjectOfType<T>();
				if (instance_ == null)
				{
					GameObject obj = new GameObject(typeof(T).Name);
					DontDestroyOnLoad(obj);
					instance_ = obj.AddComponent<T>();
				}
			}
			return instance_;
		}
	}
}
