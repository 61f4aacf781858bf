/*
 * Relays a single active icon drag to listener_. StartDrag records the item, hooks its finish
 * callback and reports the start. Update reports the position each frame while the item is
 * dragging. A finish or DragCancel clears the record through EndDrag and reports the end. Only one
 * item is tracked at a time, and listener_ must be set before any drag.
 */
using UnityEngine;

/// <summary>
/// アイコンのドラッグの出来事を受け取る.
/// </summary>
public interface DragItemListener
{
	void OnDragStart(CmpAbilityDragItem _dragIcon);

	void OnDragging(CmpAbilityDragItem _dragIcon, Vector3 _worldPos);

	void OnDragFinish(CmpAbilityDragItem _dragIcon, Vector3 _worldPos);

	/// <param name="_isDragging">ドラッグ中に止めた(falseは押してすぐ離した)</param>
	void OnDragCancel(CmpAbilityDragItem _dragIcon, bool _isDragging);
}

/// <summary>
/// アビリティのアイコンのドラッグを見て、listener_に伝える: 始まり、ドラッグ中の毎フレームの位置、離した位置、取り消し.
/// </summary>
public class CmpUIDragDropRoot : MonoBehaviour
{
	public DragItemListener listener_;

	private CmpAbilityDragItem dragItem_;

	public void StartDrag(CmpAbilityDragItem _item)
	{
		dragItem_ = _item;
		// EndDrag unhooks this callback, so one drag is reported as finished at most once.
		_item.finishDelegate_ = OnDragFinish;
		listener_.OnDragStart(_item);
	}

	/// <summary>アイコンを押してすぐ離した.</summary>
	public void PressCancel(CmpAbilityDragItem _item)
	{
		// Leaves dragItem_ untouched, so a tap on another icon does not end an active drag.
		listener_.OnDragCancel(_item, false);
	}

	private void Update()
	{
		if (dragItem_ != null && dragItem_.IsDragging())
		{
			listener_.OnDragging(dragItem_, dragItem_.transform.position);
		}
	}

	private void OnDragFinish()
	{
		CmpAbilityDragItem item = EndDrag();
		listener_.OnDragFinish(item, item.transform.position);
	}

	/// <summary>ドラッグを止める(アイコンは元の親に戻る).</summary>
	public void DragCancel()
	{
		// Nothing to cancel when no drag is active, for example after it has already finished.
		if (dragItem_ == null)
		{
			return;
		}
		// The record and the callback are cleared before Cancel and StopDragging, so any finish
		// raised while stopping is not reported as a drop.
		CmpAbilityDragItem item = EndDrag();
		item.Cancel();
		item.StopDragging(null);
		listener_.OnDragCancel(item, true);
	}

	private CmpAbilityDragItem EndDrag()
	{
		CmpAbilityDragItem item = dragItem_;
		dragItem_ = null;
		item.finishDelegate_ = null;
		return item;
	}
}
