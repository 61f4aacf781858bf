/*
 * Plays the friend scene against the test server. Load first logs in through the title screen so
 * that the session and user data exist. Items and Names read the scene's grid, Tab switches tabs,
 * and Search looks up a player by key. Yes taps the positive button of the topmost open dialog and
 * returns the next open dialog's message, or null if none opens. That lets a test step through a
 * chain of dialogs. User and State read and edit the server's users array, so every action is
 * checked by its friend_state and friend_count on the server as well as on screen.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FriendSceneTest : GameTest
{
	private static CmpFriendSceneMain Load()
	{
		LoadScene<CmpTitleScene>("TitleScene").OnPressTitle();
		Host.RunUntil(() => Application.loadedLevelName == "HomeScene", 5f);
		CmpFriendSceneMain scene = LoadScene<CmpFriendSceneMain>("FriendScene");
		Host.Run(1f);
		return scene;
	}

	private static void Tab(CmpFriendSceneMain scene, CmpFriendSceneMain.Tab tab)
	{
		// Tab buttons are found by the enum value's name under objTopTab_.
		scene.TapTab(scene.objTopTab_.transform.Find(tab.ToString()).gameObject);
		Host.Run(1f);
	}

	private static CmpFriendSceneItem[] Items(CmpFriendSceneMain scene)
	{
		return scene.scrollView_.transform.Find("Grid").GetComponentsInChildren<CmpFriendSceneItem>();
	}

	private static string[] Names(CmpFriendSceneMain scene)
	{
		return Items(scene).Select(item => item.nameLabel_.text).ToArray();
	}

	private static CmpUIDialog Dialog()
	{
		// The last open dialog is taken, so when one dialog sits on top of another, the top one is
		// answered.
		return GameObject.Find("UI Root").GetComponentsInChildren<CmpUIDialog>().Last(d => d.state_ == CmpUIWindow.State.View);
	}

	/// <summary>Presses the dialog's positive button and answers the message of the one that follows, if any.</summary>
	private static string Yes()
	{
		Dialog().OnClickPositiveButton();
		Host.Run(1f);
		CmpUIDialog next = GameObject.Find("UI Root").GetComponentsInChildren<CmpUIDialog>().LastOrDefault(d => d.state_ == CmpUIWindow.State.View);
		return next == null ? null : next.messageLabel_.text;
	}

	private static CmpFriendSceneItem Search(CmpFriendSceneMain scene, string key)
	{
		scene.inputText_.value = key;
		scene.TapSearchButton();
		Host.Run(1f);
		return scene.objIDSearch_.GetComponentInChildren<CmpFriendSceneItem>();
	}

	private static JsonNode User(int id)
	{
		return Server.State["users"].AsArray().First(u => u["user_id"].GetValue<int>() == id);
	}

	/// <summary>
	/// Null when the user has no friend_state at all, which is how removed friendships show.
	/// </summary>
	private static string State(int id) { return User(id)["friend_state"]?.GetValue<string>(); }

	[Fact]
	public void TabsListFriendsNotificationsAndApplyingWithCountsAndEmptyTexts()
	{
		User(6).AsObject().Remove("friend_state");
		CmpFriendSceneMain scene = Load();
		Assert.Equal(new[] { "アオイ", "レン" }, Names(scene));
		Assert.Equal(new[] { "Lv 18", "Lv 25" }, Items(scene).Select(item => item.levelLabel_.text));
		Assert.Equal(new[] { "2", "25", "2" }, new[] { scene.label_friendCount_.text, scene.label_maxFriendCount_.text, scene.notification_.label_value.text });
		Assert.False(scene.objIDSearch_.activeSelf);

		Tab(scene, CmpFriendSceneMain.Tab.Notification);
		Assert.Equal(new[] { "ハルト", "ミオ" }, Names(scene));
		Assert.True(Items(scene)[0].notificationButtons_.activeSelf);
		Tab(scene, CmpFriendSceneMain.Tab.Request);
		Assert.Empty(Names(scene));
		Assert.Equal("申請中のフレンドはいません", scene.label_nullText_.text);
		Tab(scene, CmpFriendSceneMain.Tab.Search);
		Assert.True(scene.objIDSearch_.activeSelf);
		Assert.Equal("A1B2C3D4", scene.objIDSearch_.transform.Find("MyID/Value").GetComponent<UILabel>().text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SearchShowsThePlayerOrSaysNoneAndSendsNothingForOwnKey()
	{
		CmpFriendSceneMain scene = Load();
		Tab(scene, CmpFriendSceneMain.Tab.Search);
		CmpFriendSceneItem found = Search(scene, "G7H8J9K1");
		Assert.Equal(new[] { "ヒナ", "Lv 6" }, new[] { found.nameLabel_.text, found.levelLabel_.text });
		Assert.True(found.searchButtons_.activeSelf);

		Search(scene, "ZZZZ9999");
		Assert.Equal("該当するプレイヤーが\n見つかりませんでした。", Dialog().messageLabel_.text);
		// The not-found dialog is answered, and no further dialog follows.
		Assert.Null(Yes());

		Search(scene, "A1B2C3D4");
		// Searching for one's own key opens no dialog at all.
		Assert.Empty(GameObject.Find("UI Root").GetComponentsInChildren<CmpUIDialog>().Where(d => d.state_ == CmpUIWindow.State.View));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RequestFromSearchThenApproveANotification()
	{
		CmpFriendSceneMain scene = Load();
		Tab(scene, CmpFriendSceneMain.Tab.Search);
		Search(scene, "G7H8J9K1").OnTapRequest();
		Host.Run(1f);
		Assert.StartsWith("ヒナさんに申請を送ります。", Dialog().messageLabel_.text);
		// Yes on the confirmation sends the request; the next dialog confirms it, and the server
		// marks user 7 as applying.
		Assert.Equal("このプレイヤーに\nフレンド申請を送りました。", Yes());
		Assert.Equal("applying", State(7));

		// Closes the sent-request dialog before switching tabs.
		Yes();
		Tab(scene, CmpFriendSceneMain.Tab.Notification);
		Items(scene)[0].OnTapApprove();
		Host.Run(1f);
		Assert.Null(Yes());
		Assert.Equal("friend", State(4));
		// Approving sets the other user's friend_count to 6 on the server. On screen the friend
		// count goes from 2 to 3 and notifications from 2 to 1.
		Assert.Equal(6, User(4)["friend_count"].GetValue<int>());
		Assert.Equal(new[] { "ミオ" }, Names(scene));
		Assert.Equal(new[] { "3", "1" }, new[] { scene.label_friendCount_.text, scene.notification_.label_value.text });
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void RemoveFromTheFriendsInfoWindow()
	{
		CmpFriendSceneMain scene = Load();
		Items(scene)[0].OnTapInfo();
		Host.Run(1f);
		CmpUnitInfoWindow info = Object.FindObjectOfType<CmpUnitInfoWindow>();
		Assert.Equal(new[] { "銀狼", "Lv 18/50", "アオイ" }, new[] { info.nameLabel_.text, info.levelLabel_.text, info.userNameLabel_.text });

		info.OnTap_FriendRemove();
		Host.Run(1f);
		Assert.Equal("フレンドを解除しました。", Yes());
		// Removing the friend clears user 2's friend_state and leaves its friend_count at 7.
		Assert.Null(State(2));
		Assert.Equal(7, User(2)["friend_count"].GetValue<int>());
		Assert.Equal(new[] { "レン" }, Names(scene));
		Assert.Equal("1", scene.label_friendCount_.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FriendErrorsShowTheirOwnDialogs()
	{
		CmpFriendSceneMain scene = Load();
		Tab(scene, CmpFriendSceneMain.Tab.Search);
		// Each of these three keys belongs to a player the seed puts in a different state, so each
		// request ends in its own error dialog.
		Search(scene, "B2C3D4E5").OnTapRequest();
		Host.Run(1f);
		Assert.Equal("このプレイヤーはすでにフレンドに\nなっています。", Dialog().messageLabel_.text);
		Yes();
		Search(scene, "F6G7H8J9").OnTapRequest();
		Host.Run(1f);
		Assert.Equal("このプレイヤーはすでに\nフレンド申請を送信しています。", Yes());
		Yes();
		Search(scene, "H8J9K1L2").OnTapRequest();
		Host.Run(1f);
		Assert.Equal("相手のフレンド枠が\n上限に達しているため\n申請できませんでした。", Yes());
		Yes();

		// A cap of 2, with two friends already listed, makes the approval fail.
		Server.State["user_status"]["friend_max"] = 2;
		Tab(scene, CmpFriendSceneMain.Tab.Notification);
		Items(scene)[0].OnTapApprove();
		Host.Run(1f);
		Assert.Equal("フレンド枠が\n上限に達しているため\n承認できませんでした。", Yes());
		Yes();
		Items(scene)[1].OnTapRefuse();
		Host.Run(1f);
		User(5).AsObject().Remove("friend_state");
		Assert.Equal("拒否に失敗しました。", Yes());
		Assert.Equal(new[] { "ハルト" }, Names(scene));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FriendsWithNoUnitImageOrNoUnitAreListedAndTheUnitlessOneOpensNoInfo()
	{
		// Unit images fail to load and user 3 has no unit at all. Both friends are still listed,
		// and the info tap on the unitless one opens no window.
		AssetBundle.Missing.Add("/unit/");
		User(3).AsObject().Remove("unit");
		CmpFriendSceneMain scene = Load();
		Assert.Equal(new[] { "アオイ", "レン" }, Names(scene));
		Items(scene)[1].OnTapInfo();
		Host.Run(1f);
		Assert.Null(Object.FindObjectOfType<CmpUnitInfoWindow>());
		Assert.Empty(Host.Errors);
	}
}
