/*
 * Lays out the drag icons in the scroll view at fixed intervals, and switches input on or off for
 * the icons and for the scroll. It also snaps the scroll to the nearest icon slot and calls
 * intervalPosDelegate_ after each snap.
 */
using UnityEngine;

/// <summary>
/// アビリティのアイコンの横スクロール. アイコンは間隔(interval_)ごとに並び、スクロールはその位置に止まってintervalPosDelegate_を呼ぶ.
/// </summary>
public class CmpUIAbilityScroll : MonoBehaviour
{
	public UIScrollView scrollView;
	// アイコンの間隔
	public float interval_ = 100.0f;
	public System.Action intervalPosDelegate_;

	/// <summary>アイコンを並び順に間隔どおり並べる.</summary>
	public void AlignmentContentItem()
	{
		UIDragDropItem[] items = scrollView.GetComponentsInChildren<UIDragDropItem>();
		for (int i = 0; i < items.Length; i++)
		{
			// Order follows GetComponentsInChildren, which is hierarchy order; icon i sits at i ×
			// interval_ on x.
			items[i].transform.localPosition = new Vector3(i * interval_, 0.0f, 0.0f);
		}
	}

	/// <summary>アイコンを使える(ドラッグできる)ようにする.</summary>
	public void SettingContentItem(bool _isEnable)
	{
		foreach (UIDragDropItem item in scrollView.GetComponentsInChildren<UIDragDropItem>())
		{
			item.interactable = _isEnable;
		}
	}

	/// <summary>一番近いアイコンの位置に止める.</summary>
	public void UiScrollAnimation()
	{
		float x = scrollView.transform.localPosition.x;
		// Example: with an interval of 100 and the scroll at x -240, the nearest slot is -200, so
		// the scroll moves by +40.
		scrollView.MoveRelative(new Vector3(Mathf.Round(x / interval_) * interval_ - x, 0.0f, 0.0f));
		if (intervalPosDelegate_ != null)
		{
			intervalPosDelegate_();
		}
	}

	public void SetDraggable(bool _isDrag)
	{
		scrollView.enabled = _isDrag;
	}

	public bool GetDraggable()
	{
		return scrollView.enabled;
	}
}
