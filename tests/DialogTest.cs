/*
 * Checks DialogManager dialogs against a recording listener. Listener logs each click and each
 * dismiss as "id:type". The close value it returns decides whether a click closes the dialog.
 * Shown shows the item and runs one second so the dialog is ready before any button is pressed.
 */
using System.Collections.Generic;
using System.Linq;
using Dialog;
using UnityEngine;
using Xunit;

public class DialogTest : GameTest
{
	private class Listener : DialogCallbackListener
	{
		public readonly List<string> calls = new List<string>();
		public bool close = true;
		public bool OnClickDialog(int _id, DialogButtonType _type) { calls.Add(_id + ":" + _type); return close; }
		public void OnDismissDialog(int _id) { calls.Add(_id + ":dismiss"); }
	}

	private static CmpUIDialog Shown(DialogItem item, GameObject parent)
	{
		item.Show();
		CmpUIDialog dialog = parent.GetComponentInChildren<CmpUIDialog>();
		Host.Run(1f);
		return dialog;
	}

	[Fact]
	public void PositiveButtonAnswersTheListenerThenTheDialogGoes()
	{
		var parent = new GameObject("UI Root");
		var listener = new Listener();
		DialogItem item = DialogManager.CreateDialog("ガチャ", string.Empty, "期間外です。", null, "OK", true, listener, false, parent.transform);
		CmpUIDialog dialog = Shown(item, parent);
		Assert.Equal("ガチャ", dialog.titleLabel_.text);
		Assert.Equal("期間外です。", dialog.messageLabel_.text);
		Assert.Equal("OK", dialog.positiveLabel_.text);
		Assert.False(dialog.negativeButton_.activeSelf);

		dialog.OnClickPositiveButton();
		// The second tap, made before the dialog has gone, must not reach the listener again, so
		// only one Positive is recorded.
		dialog.OnClickPositiveButton();
		Host.Run(1f);
		// The dismiss comes after the click; by then the dialog object has been destroyed.
		Assert.Equal(new[] { item.id_ + ":Positive", item.id_ + ":dismiss" }, listener.calls);
		Assert.Equal(DialogButtonType.Positive, item.lastButtonType_);
		Assert.Null(parent.GetComponentInChildren<CmpUIDialog>());
	}

	[Fact]
	public void ListenerKeepsTheDialogOpenUntilDismissed()
	{
		var parent = new GameObject("UI Root");
		var listener = new Listener { close = false };
		DialogItem item = DialogManager.CreateDialog("申請", string.Empty, "送りますか?", "いいえ", "はい", true, listener, false, parent.transform);
		CmpUIDialog dialog = Shown(item, parent);
		Assert.True(dialog.negativeButton_.activeSelf);

		dialog.OnClickNegativeButton();
		Host.Run(1f);
		// Because close is false, only the click is recorded; the dialog stays until code calls
		// Dismiss.
		Assert.Equal(new[] { item.id_ + ":Negative" }, listener.calls);
		Assert.NotNull(parent.GetComponentInChildren<CmpUIDialog>());

		item.Dismiss();
		Host.Run(1f);
		Assert.Equal(item.id_ + ":dismiss", listener.calls.Last());
		Assert.Null(parent.GetComponentInChildren<CmpUIDialog>());
	}
}
