/*
 * Exercises the nickname and push notification setting windows against the simulated server.
 * Window instantiates a window prefab under a new "UI Root" object, which the tests later find by
 * name to reach dialogs opened beside the window. Each test opens the window, changes its inputs
 * and presses OK. It then compares the server's user_basic record, UserDataManager and, for push
 * settings, the calls recorded in FelloManager.Told.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class UserSettingWindowTest : GameTest
{
	private static T Window<T>(string prefab) where T : CmpUIWindow
	{
		var root = new GameObject("UI Root");
		T window = NGUITools.AddChild(root, Singleton<ResourceLoader>.instance.LoadPrefab(prefab)).GetComponent<T>();
		// A tenth of a simulated second lets the prefab's start-up run before OpenWindow is
		// called.
		Host.Run(0.1f);
		return window;
	}

	private static string ServerName() { return Server.State["user_basic"]["name"].GetValue<string>(); }

	[Fact]
	public void NicknameIsSentStoredAndShownAndBadNamesAreRefused()
	{
		UserDataManager.instance.UserName = "ユウキ";
		var window = Window<CmpNickNameSettingWindow>(CmpNickNameSettingWindow.PrefabPath);
		window.OpenWindow();
		Host.Run(1f);
		Assert.Equal("ユウキ", window.inputText_.value);
		Assert.Equal("※全角6文字以内", window.bottomLabel_.text);

		// 空白だけ: ウィンドウのエラー枠が出て、送らない
		window.inputText_.value = "　 ";
		window.OnClickOKButton();
		Host.Run(1f);
		Assert.True(window.frameError_.activeSelf);
		Assert.Equal("ユウキ", ServerName());
		// A second OK on the error frame returns to the input frame and sends nothing.
		window.OnClickOKButton();
		Host.Run(1f);
		Assert.True(window.frameInputName_.activeSelf);

		// 長すぎる名前は入力欄で6文字までになる
		window.inputText_.value = "タロウジロウサブロウ";
		Assert.Equal("タロウジロウ", window.inputText_.value);
		window.OnClickOKButton();
		Host.Run(1f);
		Assert.Equal("タロウジロウ", ServerName());
		Assert.Equal("タロウジロウ", UserDataManager.instance.UserName);
		Assert.True(window.frameComplete_.activeSelf);

		// 他のプレイヤーの名前は登録できない (4011)
		window.OnClickOKButton();
		Host.Run(1f);
		window.OpenWindow();
		Host.Run(1f);
		window.inputText_.value = "アオイ";
		window.OnClickOKButton();
		Host.Run(1f);
		Assert.Equal("名前登録エラー", GameObject.Find("UI Root").GetComponentInChildren<CmpUIDialog>().titleLabel_.text);
		Assert.Equal("タロウジロウ", ServerName());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ServerErrorOpensTheErrorDialogAndItsRetrySendsAgain()
	{
		var window = Window<CmpNickNameSettingWindow>(CmpNickNameSettingWindow.PrefabPath);
		window.OpenWindow();
		Host.Run(1f);
		window.inputText_.value = "ミナト";
		string url = API.Connector.ServerUrl;
		// Appending "down/" makes the request fail with a 404; the finally block restores the URL,
		// so the retry below and later tests reach the working server.
		API.Connector.ServerUrl = url + "down/";
		try
		{
			window.OnClickOKButton();
			Host.Run(1f);
		}
		finally
		{
			API.Connector.ServerUrl = url;
		}
		CmpUIDialog dialog = GameObject.Find("UI Root").GetComponentInChildren<CmpUIDialog>();
		Assert.Equal("通信エラー", dialog.titleLabel_.text);
		Assert.Contains("404", dialog.messageLabel_.text);
		// The error dialog offers only the positive button, which retries the request.
		Assert.False(dialog.negativeButton_.activeSelf);
		Assert.Equal("ユウキ", ServerName());

		// The retry goes out after the URL was restored, so it succeeds and the window reaches its
		// complete frame.
		dialog.OnClickPositiveButton();
		Host.Run(1f);
		Assert.Equal("ミナト", ServerName());
		Assert.True(window.frameComplete_.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PushSettingsAreSentToldToFelloAndReadBack()
	{
		// Told is a shared list of recorded calls, so it is cleared before each step that compares
		// it.
		FelloManager.Told.Clear();
		// A flag of 1 makes the window open with all three toggles on.
		UserDataManager.instance.PushNoticeFlag = 1;
		var window = Window<CmpNotificationSettingWindow>(CmpNotificationSettingWindow.PrefabPath);
		window.OpenWindow();
		Host.Run(1f);
		Assert.True(window.infoToggle_.value && window.buildToggle_.value && window.staminaToggle_.value);

		// お知らせを切ると建設・スタミナも切れる
		window.infoToggle_.value = false;
		// The change handler is invoked directly after setting the value; turning info off also
		// clears build and stamina.
		window.OnValueChangeInfoSetting();
		Assert.False(window.buildToggle_.value || window.staminaToggle_.value);
		window.OnClickOKButton();
		Host.Run(2f);
		Assert.Equal(0, Server.State["user_basic"]["push_notice_flag"].GetValue<int>());
		// With everything off, Fello is told to disable notifications, and both local pushes are
		// cancelled.
		Assert.Equal(new[] { "SetNotificationEnable False", "CancelLocalPush build_completed", "CancelLocalPush recovery_stamina" }, FelloManager.Told);

		// お知らせとスタミナだけ入れる
		FelloManager.Told.Clear();
		window.OpenWindow();
		Host.Run(1f);
		window.infoToggle_.value = true;
		window.OnValueChangeInfoSetting();
		window.staminaToggle_.value = true;
		window.OnClickOKButton();
		Host.Run(2f);
		Assert.Equal(1, Server.State["user_basic"]["push_notice_flag"].GetValue<int>());
		// Build stays off, so only its local push is cancelled and no cancel is sent for stamina.
		Assert.Equal(new[] { "SetNotificationEnable True", "CancelLocalPush build_completed" }, FelloManager.Told);

		// Reopening reads the saved settings back into the toggles.
		window.OpenWindow();
		Host.Run(1f);
		Assert.True(window.infoToggle_.value);
		Assert.False(window.buildToggle_.value);
		Assert.True(window.staminaToggle_.value);
		Assert.Empty(Host.Errors);
	}
}
