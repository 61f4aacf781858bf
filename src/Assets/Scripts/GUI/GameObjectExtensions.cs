/*
 * Searches _self and all its descendants for the first Transform with the given name. _self itself
 * can match, and inactive objects count only when _includeInactive is true.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	/// <summary>
	/// 子孫から名前でオブジェクトを探す. 見つからなければnull.
	/// </summary>
	public static GameObject FindDeep(this GameObject _self, string _name, bool _includeInactive = false)
	{
		foreach (Transform child in _self.GetComponentsInChildren<Transform>(_includeInactive))
		{
			if (child.name == _name)
			{
				return child.gameObject;
			}
		}
		return null;
	}
}
