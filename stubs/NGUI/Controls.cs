// Stand-in for NGUI's controls: buttons, toggles, inputs, popups and bars keep their state and run their
// EventDelegates when the game (or the Player's call) changes them; there is no touch input. A drag-and-drop item
// follows the touch messages (UICamera.Drag/Release send them).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;
	public Color defaultColor { get; set; } = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.gray;
}

public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string normalSprite { get; set; } = string.Empty;
	public string hoverSprite { get; set; } = string.Empty;
	public string pressedSprite { get; set; } = string.Empty;
	public string disabledSprite { get; set; } = string.Empty;
	public bool isEnabled { get; set; } = true;

	/// <summary>NGUI's click message: runs onClick when the button is enabled.</summary>
	public void OnClick()
	{
		if (!isEnabled || !enabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class UIToggle : UIWidgetContainer
{
	public static UIToggle current;
	private static readonly List<UIToggle> list_ = new List<UIToggle>();

	public int group;
	/// <summary>
	/// startsActive is only stored in this stub; NGUI's toggle takes it as its value when it
	/// starts.
	/// </summary>
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] private bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			if (!value && !optionCanBeNone && group != 0 && !list_.Any(t => t != this && t.group == group && t.mValue)) return;
			mValue = value;
			if (value && group != 0)
			{
				foreach (UIToggle other in list_.Where(t => t != this && t.group == group && t.mValue).ToList())
				{
					other.mValue = false;
					other.Notify();
				}
			}
			Notify();
		}
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	/// <summary>NGUI's click message: a toggle of a group is chosen, another one flips.</summary>
	public void OnClick()
	{
		value = group != 0 || !value;
	}

	private void Notify()
	{
		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}

	private void OnEnable() { list_.Add(this); }
	private void OnDisable() { list_.Remove(this); }
}

public class UIInput : UIWidgetContainer
{
	public static UIInput current;

	public UILabel label;
	public int characterLimit;
	public string defaultText = string.Empty;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] private string mValue = string.Empty;

	public bool isSelected { get; set; }

	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? string.Empty;
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			// An empty value leaves the label blank here, where NGUI's input shows defaultText
			// instead.
			if (label != null) label.text = value;
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public void Submit()
	{
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] private string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public void AddItem(string item) { items.Add(item); itemData.Add(null); }
	public void Clear() { items.Clear(); itemData.Clear(); }
}

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected float mValue = 1f;

	public float alpha { get; set; } = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UIProgressBar
{
	public float barSize { get; set; } = 1f;
}

/// <summary>NGUI's drag-and-drop item: pressed, then dragged (OnDragStart, OnDrag moves it), then dropped (OnDragEnd) on the
/// object under the finger; it goes back under its parent (a clone is destroyed). The stand-in does not clone on drag.</summary>
public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	public float pressAndHoldDelay = 1f;
	public bool interactable = true;

	protected Transform mParent;
	protected float mDragStartTime;
	protected bool mPressed;
	protected bool mDragging;
	protected UICamera.MouseOrTouch mTouch;

	protected virtual void OnPress(bool isPressed)
	{
		if (!interactable) return;
		if (isPressed && !mPressed)
		{
			mTouch = UICamera.currentTouch;
			mDragStartTime = RealTime.time + pressAndHoldDelay;
			mPressed = true;
		}
		else if (!isPressed && mPressed && mTouch == UICamera.currentTouch)
		{
			mPressed = false;
			mTouch = null;
		}
	}

	protected virtual void OnDragStart()
	{
		// restriction and pressAndHoldDelay are not checked here, so any drag starts at once;
		// NGUI's item waits out the delay or skips drags along the wrong axis.
		if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
		StartDragging();
	}

	public virtual void StartDragging()
	{
		if (!interactable || mDragging) return;
		mDragging = true;
		OnDragDropStart();
	}

	protected virtual void OnDrag(Vector2 delta)
	{
		if (!interactable || !mDragging || !enabled || mTouch != UICamera.currentTouch) return;
		transform.localPosition += (Vector3)delta;
	}

	protected virtual void OnDragEnd()
	{
		if (!interactable || !enabled || mTouch != UICamera.currentTouch) return;
		StopDragging(UICamera.hoveredObject);
	}

	public void StopDragging(GameObject go)
	{
		if (!mDragging) return;
		mDragging = false;
		OnDragDropRelease(go);
	}

	protected virtual void OnDragDropStart() { mParent = transform.parent; }

	/// <summary>
	/// surface is ignored in this stub and the item always goes back to mParent, where NGUI's moves
	/// it under a drag-drop container found on the surface.
	/// </summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (!cloneOnDrag) transform.parent = mParent;
		else NGUITools.Destroy(gameObject);
		OnDragDropEnd();
	}

	protected virtual void OnDragDropEnd() { }
}

/// <summary>NGUI's event listener: an object's touch messages handed to delegates set in code (only onClick is used).</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	private void OnClick() { if (onClick != null) onClick(gameObject); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}
