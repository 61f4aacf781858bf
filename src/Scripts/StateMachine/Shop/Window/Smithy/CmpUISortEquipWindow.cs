/*
 * Holds the equipment filter and sort choices as bool arrays indexed by enum value: filters are
 * toggled on and off independently, exactly one target is selected, and the direction is either
 * ascending or descending. Closing runs closeSortDelegate_ after the close animation so that the
 * sell screen can rebuild its list from these arrays.
 */
using System;
using System.Linq;
using SmithyData;

/// <summary>
/// Window(鍛冶屋_装備の絞り込み・並び替え). 閉じると装備売却画面が一覧を作り直す.
/// </summary>
public class CmpUISortEquipWindow : CmpUIWindow
{
	public delegate void OnCloseSortDelegate();

	/// <summary>絞り込み(Statics.LABEL_SORT_MODE毎). 初めは全て表示.</summary>
	public bool[] sortSwitch_ = Enumerable.Repeat(true, Enum.GetValues(typeof(Statics.LABEL_SORT_MODE)).Length).ToArray();

	/// <summary>並び替えの対象(Statics.LABEL_SORT_TARGET毎、一つだけ). 初めはレアリティ.</summary>
	public bool[] sortTarget_ = Enum.GetValues(typeof(Statics.LABEL_SORT_TARGET)).Cast<Statics.LABEL_SORT_TARGET>().Select(_target => _target == Statics.LABEL_SORT_TARGET.target_rare).ToArray();

	/// <summary>[0]:昇順 [1]:降順. 初めは降順.</summary>
	public bool[] sortSort_ = { false, true };

	/// <summary>閉じた時のデリゲート.</summary>
	public OnCloseSortDelegate closeSortDelegate_ = null;

	public void OpenWindow()
	{
		Open();
	}

	/// <summary>絞り込みのスイッチ.</summary>
	public void OnClickSwitch(Statics.LABEL_SORT_MODE _mode)
	{
		sortSwitch_[(int)_mode] = !sortSwitch_[(int)_mode];
	}

	/// <summary>並び替えの対象.</summary>
	public void OnClickTarget(Statics.LABEL_SORT_TARGET _target)
	{
		for (int i = 0; i < sortTarget_.Length; i++)
		{
			// Keeps the one-hot rule: the chosen target is true and every other entry is false.
			sortTarget_[i] = i == (int)_target;
		}
	}

	/// <summary>昇順・降順.</summary>
	public void OnClickSort(bool _ascending)
	{
		// The two entries are always opposite, so exactly one direction is set.
		sortSort_[0] = _ascending;
		sortSort_[1] = !_ascending;
	}

	public void OnClickCloseButton()
	{
		// closeSortDelegate_ is read when the animation finishes, not when the button is pressed.
		closeFinishDelegate_ = () =>
		{
			if (closeSortDelegate_ != null)
			{
				closeSortDelegate_();
			}
		};
		Close();
	}
}
