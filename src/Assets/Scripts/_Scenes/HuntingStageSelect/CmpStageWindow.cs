/*
 * Holds one tab's list of hunting stages and hands a tapped stage over to the area list. The item
 * prefab is static and shared by every tab. It must be loaded through Load before SetStageItemList
 * spawns one grid item per stage. itemList_ maps each spawned item back to its stage for
 * OnClickItem. Turning the tab's toggle on or off shows or hides the whole window and reports the
 * change to the scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 狩りステージ一覧(ストーリー・曜日限定・期間限定のタブ一つ分).
/// タブ(myToggle_)が選ばれている間ウィンドウが出る. ステージを押すとエリア一覧(areaWindow_)に替わる.
/// </summary>
public class CmpStageWindow : MonoBehaviour
{
	public enum State
	{
		Load,		// 一覧を作っている
		View,		// 表示中
	}

	public static readonly string ItemPrefabPath = "Prefabs/HuntingStage/StageItem";

	private static GameObject itemPrefab_ = null;

	public UIToggle myToggle_;
	public UIGrid grid_;
	public CmpHuntingStageSelectScene scene_;

	public Action<HuntingStage.SubHuntStage> stageSelectDelegate_ = null;
	public CmpContentWindow areaWindow_ = null;
	public State state_ = State.Load;

	private Dictionary<GameObject, HuntingStage.SubHuntStage> itemList_ = new Dictionary<GameObject, HuntingStage.SubHuntStage>();

	/// <summary>項目のプレハブを読み込む</summary>
	public static IEnumerator Load()
	{
		// Returns the enumerator without running it, so nothing loads until the caller runs it as
		// a coroutine or yields it.
		return LoadItemPrefab(ItemPrefabPath, _prefab => itemPrefab_ = _prefab);
	}

	/// <summary>一覧の項目のプレハブを読み込んで_loadedに渡す</summary>
	public static IEnumerator LoadItemPrefab(string _path, Action<GameObject> _loaded)
	{
		ResourceRequest request = Resources.LoadAsync<GameObject>(_path);
		while (!request.isDone)
		{
			yield return 0;
		}
		// The as cast leaves null when the asset is missing or is not a GameObject.
		_loaded(request.asset as GameObject);
	}

	/// <summary>一覧の項目を消す</summary>
	public static void ClearItems<T>(Dictionary<GameObject, T> _itemList)
	{
		foreach (GameObject item in _itemList.Keys)
		{
			Destroy(item);
		}
		_itemList.Clear();
	}

	void Awake()
	{
		myToggle_.onChange.Add(new EventDelegate(OnChangeTab));
	}

	// タブの切り替え
	private void OnChangeTab()
	{
		gameObject.SetActive(myToggle_.value);
		scene_.OnToggleChange(this, myToggle_.value);
	}

	public void SetVisible(bool _visible)
	{
		grid_.gameObject.SetActive(_visible);
	}

	public void SetStageItemList(List<HuntingStage.SubHuntStage> _list)
	{
		state_ = State.Load;
		ClearItems(itemList_);
		foreach (HuntingStage.SubHuntStage stage in _list)
		{
			GameObject item = NGUITools.AddChild(grid_.gameObject, itemPrefab_);
			item.name = "Stage_" + stage.id_;
			item.transform.Find("Name").GetComponent<UILabel>().text = stage.name_;
			itemList_[item] = stage;
		}
		grid_.Reposition();
		state_ = State.View;
	}

	/// <summary>ステージの項目を押した: エリア一覧に替える</summary>
	public void OnClickItem(GameObject _item)
	{
		HuntingStage.SubHuntStage stage = itemList_[_item];
		stageSelectDelegate_(stage);
		SetVisible(false);
		// The owner's delegate runs first. Then only the grid is hidden, with the window left
		// active, before the area list is built for the stage.
		areaWindow_.SetAreaItemList(stage);
	}
}
