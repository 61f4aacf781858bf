/*
 * Builds the list of mercenaries the player can take along and routes taps on them to the owner's
 * delegates. LoadFriendUnit must finish first. It loads the item prefab and caches one icon per
 * mercenary id. SetFriendItemList then reads that cache while it spawns one grid item per
 * mercenary. Each spawned item is mapped back to its mercenary in itemList_, so the click handlers
 * receive the tapped GameObject and look up its data there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 一緒に行く傭兵を選ぶ. 傭兵を押すとfriendSelectDelegate_、情報ボタンはfriendInfotDelegate_(傭兵, アイコン, コマ)に渡す.
/// </summary>
public class CmpFriendWindow : MonoBehaviour
{
	public static readonly string ItemPrefabPath = "Prefabs/HuntingStage/FriendItem";

	public UIGrid grid_;
	public UILabel topicLabel_;

	public Action<HuntingStage.SubMercenaryItem> friendSelectDelegate_ = null;
	public Action<HuntingStage.SubMercenaryItem, Sprite, Sprite> friendInfotDelegate_ = null;
	public Action closeBackDelegate_ = null;

	/// <summary>ステージ名>エリア名</summary>
	public string baseTopicText_ = string.Empty;

	private GameObject itemPrefab_ = null;
	// 傭兵(ユーザーID)ごとのユニットのアイコン
	private Dictionary<int, Sprite> iconList_ = new Dictionary<int, Sprite>();
	private Dictionary<GameObject, HuntingStage.SubMercenaryItem> itemList_ = new Dictionary<GameObject, HuntingStage.SubMercenaryItem>();

	/// <summary>「ステージ名>エリア名」(エリアが無ければステージ名だけ)</summary>
	public static string TopicText(string _stage, string _area)
	{
		// Example: ("Cave", "B2") gives "Cave[ff9900]>[-]B2", with the separator wrapped in NGUI
		// color markup; a null or empty area gives just "Cave".
		return string.IsNullOrEmpty(_area) ? _stage : string.Format("{0}[ff9900]>[-]{1}", _stage, _area);
	}

	public void SetVisible(bool _visible)
	{
		gameObject.SetActive(_visible);
	}

	public void SetTopic(string _stage, string _area)
	{
		baseTopicText_ = TopicText(_stage, _area);
		topicLabel_.text = baseTopicText_;
	}

	/// <summary>項目のプレハブと傭兵のユニットのアイコンを読み込む</summary>
	public IEnumerator LoadFriendUnit(List<HuntingStage.SubMercenaryItem> _list)
	{
		yield return CmpStageWindow.LoadItemPrefab(ItemPrefabPath, _prefab => itemPrefab_ = _prefab);
		foreach (HuntingStage.SubMercenaryItem mercenary in _list)
		{
			bool loaded = false;
			// Assets load one at a time: the loop polls each frame until the callback sets loaded.
			// A failed load still sets it, which leaves that mercenary without a cached icon.
			UnitAsset.Load(mercenary.unitData_.master_.imgName_, delegate(UnitAsset _asset)
			{
				if (_asset.isSuccess())
				{
					_asset.ReadIconSprite();
					iconList_[mercenary.id_] = _asset.GetIconSprite();
					_asset.CloseBundle();
				}
				loaded = true;
			});
			while (!loaded)
			{
				yield return 0;
			}
		}
	}

	public void SetFriendItemList(List<HuntingStage.SubMercenaryItem> _list)
	{
		CmpStageWindow.ClearItems(itemList_);
		foreach (HuntingStage.SubMercenaryItem mercenary in _list)
		{
			GameObject item = NGUITools.AddChild(grid_.gameObject, itemPrefab_);
			item.name = "Friend_" + mercenary.id_;
			item.transform.Find("Name").GetComponent<UILabel>().text = mercenary.name_;
			item.transform.Find("Unit").GetComponent<UILabel>().text = mercenary.unitData_.master_.name_ + " Lv" + mercenary.unitData_.lv_;
			Sprite icon;
			// TryGetValue leaves icon null when no icon was cached, so the item shows an empty
			// sprite instead of throwing.
			iconList_.TryGetValue(mercenary.id_, out icon);
			item.transform.Find("Icon").GetComponent<UI2DSprite>().sprite2D = icon;
			itemList_[item] = mercenary;
		}
		grid_.Reposition();
	}

	/// <summary>傭兵を押した</summary>
	public void OnClickItem(GameObject _item)
	{
		friendSelectDelegate_(itemList_[_item]);
	}

	/// <summary>傭兵の情報ボタン</summary>
	public void OnClickInfo(GameObject _item)
	{
		friendInfotDelegate_(itemList_[_item], _item.transform.Find("Icon").GetComponent<UI2DSprite>().sprite2D, null);
	}

	/// <summary>戻る: エリア一覧に戻す</summary>
	public void OnClickBack()
	{
		SetVisible(false);
		closeBackDelegate_();
	}
}
