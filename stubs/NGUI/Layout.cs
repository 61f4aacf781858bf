// Stand-in for NGUI's panels, scroll views and layout: UIGrid and UIWrapContent place the children, UICenterOnChild
// picks the child nearest the centre and calls onCenter, the scroll view moves its content; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : UIRect
{
	public int depth { get; set; }
	public int sortingOrder { get; set; }
	public Vector2 clipOffset { get; set; }
	public Vector4 baseClipRegion { get; set; } = new Vector4(0, 0, Screen.width, Screen.height);

	public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }

	public void SetRect(float x, float y, float width, float height) { baseClipRegion = new Vector4(x, y, width, height); }
}

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;
	public bool restrictWithinPanel = true;
	private Vector3 start_;
	private bool started_;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool isDragging { get { return false; } }

	private void Remember()
	{
		if (started_) return;
		start_ = transform.localPosition;
		started_ = true;
	}

	public void ResetPosition()
	{
		Remember();
		MoveRelative(start_ - transform.localPosition);
	}

	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
	}

	/// <summary>
	/// These five do nothing in this stub; in NGUI they update the scroll bars and move the content
	/// to fit its bounds or drag amount.
	/// </summary>
	public void UpdateScrollbars() { }
	public void UpdatePosition() { }
	public void InvalidateBounds() { }
	public void RestrictWithinBounds(bool instant) { }
	public void SetDragAmount(float x, float y, bool updateScrollbars) { }
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical, CellSnap }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		IEnumerable<Transform> children = transform.children_.Where(c => !hideInactive || c.gameObject.activeSelf);
		// Only Alphabetic sorting is applied; Horizontal, Vertical and Custom keep the child order
		// here, unlike NGUI, which sorts by position or onCustomSort.
		if (sorting == Sorting.Alphabetic) children = children.OrderBy(c => c.name, System.StringComparer.Ordinal);
		return children.ToList();
	}

	/// <summary>Lays the children out in rows (or columns) of maxPerLine cells.</summary>
	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in GetChildList())
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			child.localPosition = arrangement == Arrangement.Vertical
				? new Vector3(line * cellWidth, -cell * cellHeight, child.localPosition.z)
				: new Vector3(cell * cellWidth, -line * cellHeight, child.localPosition.z);
			i++;
		}
		repositionNow = false;
	}

	private void Update() { if (repositionNow) Reposition(); }
}

public class UITable : UIGrid
{
	public int columns { get { return maxPerLine; } set { maxPerLine = value; } }
}

public class UIWrapContent : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	public int itemSize = 100;
	public bool cullContent = true;
	public int minIndex;
	public int maxIndex;
	public OnInitializeItem onInitializeItem;

	/// <summary>Places the children one item apart along the scroll view's direction, in their current order.</summary>
	public void SortBasedOnScrollMovement()
	{
		UIScrollView view = GetComponentInParent<UIScrollView>();
		bool horizontal = view == null || view.movement != UIScrollView.Movement.Vertical;
		List<Transform> children = transform.children_.ToList();
		children.Sort((a, b) => horizontal ? a.localPosition.x.CompareTo(b.localPosition.x) : b.localPosition.y.CompareTo(a.localPosition.y));
		for (int i = 0; i < children.Count; i++)
		{
			children[i].localPosition = horizontal ? new Vector3(i * itemSize, 0, 0) : new Vector3(0, -i * itemSize, 0);
			if (onInitializeItem != null) onInitializeItem(children[i].gameObject, i, i);
		}
	}

	public void SortAlphabetically() { SortBasedOnScrollMovement(); }
	/// <summary>
	/// Does nothing here; NGUI's moves items that leave the view to the other end.
	/// </summary>
	public void WrapContent() { }
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public float nextPageThreshold;
	public OnCenterCallback onCenter;
	public SpringPanel.OnFinished onFinished;

	public GameObject centeredObject { get; private set; }

	/// <summary>Centres the active child whose position lies nearest the panel's centre.</summary>
	public void Recenter()
	{
		Transform best = null;
		float bestDistance = float.MaxValue;
		foreach (Transform child in transform.children_)
		{
			if (!child.gameObject.activeInHierarchy) continue;
			// Distances are measured to the world origin here, not to the panel's centre as in
			// NGUI.
			float d = Vector3.Distance(child.position, Vector3.zero);
			if (d < bestDistance) { bestDistance = d; best = child; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		centeredObject = target == null ? null : target.gameObject;
		UIScrollView view = GetComponentInParent<UIScrollView>();
		if (target != null && view != null && view != GetComponent<UIScrollView>())
		{
			// The view jumps at once; NGUI's springs it there and calls onFinished on arrival.
			view.MoveRelative(-target.position);
		}
		if (onCenter != null) onCenter(centeredObject);
		if (onFinished != null) onFinished();
	}
}

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
}
