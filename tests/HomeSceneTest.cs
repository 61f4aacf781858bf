/*
 * Drives the home screen through LoadScene and the simulated Host clock, against server, save and
 * user data that each test edits first. It then checks what the scene shows: resource bars,
 * stamina, party units, rotating banners, new-marks, the login bonus window, the simple notice and
 * the error-retry path. LoadHome is the shared entry point, and every edit to Server.State, save
 * data or UserDataManager is made before it is called. Most tests end by asserting that
 * Host.Errors is empty, so an error logged while the scene runs fails them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class HomeSceneTest : GameTest
{
	/// <summary>Loads HomeScene (with the Player's scene data) and runs its load.</summary>
	private static CmpHomeScene LoadHome()
	{
		// The two simulated seconds let the scene's startup requests finish, and the assertions
		// made right after a load depend on this wait.
		CmpHomeScene home = LoadScene<CmpHomeScene>("HomeScene");
		Host.Run(2f);
		return home;
	}

	/// <summary>
	/// A wrong path makes Find return null and the call throws, so the test fails instead of
	/// comparing against a blank label.
	/// </summary>
	private static string Label(Component parent, string path) { return parent.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Returns the first CmpUIDialog found under UI Root, so it is only useful while a single
	/// dialog of interest is open.
	/// </summary>
	private static CmpUIDialog Dialog() { return GameObject.Find("UI Root").GetComponentInChildren<CmpUIDialog>(); }

	[Fact]
	public void LoadFillsBarsPartyBannersAndBadgesFromTheServer()
	{
		// Told records the messages sent to the web view manager, and clearing it first means the
		// Contains check below sees only what this load sent.
		CustomWebView.WebViewDialogManager.Told.Clear();
		// Food is set to 999 before the load so that the bar's current value can be told apart
		// from its 3000 maximum.
		Server.State["user_status"]["food"] = 999;
		// The saved party number is set before the load, and the three unit names checked below
		// are the party this value should bring up.
		SaveDataManager.GetInstance().Set(SaveData.SD_INT.last_use_unit_party_num, 2);
		CmpHomeScene home = LoadHome();

		Assert.Equal(("3000", "999"), (Label(home.cmpBar_food_, "label_max"), Label(home.cmpBar_food_, "label_now")));
		Assert.Equal(("25", "8500", "3"), (Label(home.cmpBar_stone_, "label_now"), Label(home.cmpBar_gold_, "label_now"), Label(home.cmpBar_lv_, "label_lv")));
		Assert.Equal("42/60", home.cmpStamina_.staminaLabel_.text);
		Assert.Equal(new[] { "冒険者", "銀狼", "大魔導士" },
			home.cmpPartyScroll_.wrap_.GetComponentsInChildren<CmpHomePartyUnit>().Select(u => u.data_.master_.name_));

		// お知らせの版が上がったのでWebViewのキャッシュを消した
		Assert.Equal(3, SaveDataManager.GetInstance().Get(SaveData.SD_INT.version_notice_server, 0));
		Assert.Contains("ClearCache", CustomWebView.WebViewDialogManager.Told);

		Transform uiRoot = GameObject.Find("UI Root").transform;
		// With the default server state the present, mission and menu badges are all on; the next
		// test turns each one off by changing that state.
		Assert.True(uiRoot.Find("UITop/right_menu/present/New").gameObject.activeSelf);
		Assert.True(home.objMission_.transform.Find("New").gameObject.activeSelf);
		Assert.True(home.objMenu_.transform.Find("New").gameObject.activeSelf);

		// バナーは掲載中のものだけ、掲載順の逆で回る
		home.cmpBannar_.changeTime_ = 1f;
		var shown = Enumerable.Range(0, 4).Select(i => { string name = home.cmpBannar_.sprite_.sprite2D.name; Host.Run(1f); return name; }).ToArray();
		// The first sample is a weekday banner whose suffix varies, so only its prefix is checked;
		// the fourth sample equals the first, which shows the rotation holds three banners.
		Assert.StartsWith("banner_weekday_", shown[0]);
		Assert.Equal(new[] { "banner_info2_0", "banner_event01_0", shown[0] }, shown.Skip(1));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MarksGoOffWithEveryCurrentMissionClaimedNoPresentAndNoRequest()
	{
		// Status 3 at indices 0, 2, 3 and 6 marks those missions as claimed, and these are the
		// ones the test name calls current, so the mission badge must go off.
		foreach (int i in new[] { 0, 2, 3, 6 }) Server.State["mission_status_list"][i]["status"] = 3;
		// An empty present list clears the present badge, and making every user a friend leaves no
		// pending request for the menu badge.
		Server.State["present_list"].AsArray().Clear();
		foreach (var user in Server.State["users"].AsArray()) user["friend_state"] = "friend";
		CmpHomeScene home = LoadHome();
		Assert.False(home.objMission_.transform.Find("New").gameObject.activeSelf);
		Assert.False(GameObject.Find("UI Root").transform.Find("UITop/right_menu/present/New").gameObject.activeSelf);
		Assert.False(home.objMenu_.transform.Find("New").gameObject.activeSelf);
	}

	[Fact]
	public void LoginBonusTypesTheRewardWithItsMasterNameAndATapGoesHome()
	{
		UserDataManager user = UserDataManager.instance;
		(user.Lb_Data, user.Lb_BonusLoginCount, user.Lb_ItemType, user.Lb_ItemId, user.Lb_ItemCount) = (true, 3, 2, 4, 5);
		// The bonus fields are set before the load: day 3 and five of item type 2 with id 4, whose
		// name the window has to look up in the master data.
		CmpHomeScene home = LoadHome();
		// Right after the load the reward line is still being typed out, so only its beginning and
		// the trailing bracketed tag are matched.
		Assert.Matches(@"^報酬と.*\[00000000\].", Label(home.cmpHomeLoginWindow_, "readBonus_"));
		// Five more seconds let the typing finish, after which both lines are compared in full.
		Host.Run(5f);
		Assert.Equal("【3日目】[00000000]", Label(home.cmpHomeLoginWindow_, "readDay_"));
		Assert.Equal("報酬として、竜の鱗を5個手に入れた![00000000]", Label(home.cmpHomeLoginWindow_, "readBonus_"));
		// While the bonus window is up, the party scroll's touch panel stays off; the tap below
		// hides the window and turns the panel back on.
		Assert.False(home.cmpPartyScroll_.panel_actionTouch_.gameObject.activeSelf);

		home.TapLoginPanel();
		Host.Run(1f);
		Assert.False(home.objLoginBonus_.activeSelf);
		Assert.True(home.cmpPartyScroll_.panel_actionTouch_.gameObject.activeSelf);
		Assert.Contains("SetNewsText メンテナンスは終了しました。", CustomWebView.WebViewDialogManager.Told);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WarBannerNeedsLevelThreeWhileTheWarIsOn()
	{
		Server.State["user_status"]["mercenary_level"] = 2;
		CmpHomeScene home = LoadHome();
		Host.Run(5f);
		// At level 2 the tap is refused with a dialog and the scene stays on HomeScene.
		home.cmpBannar_.TapBannar();
		Host.Run(1f);
		Assert.Equal("大戦への挑戦", Dialog().titleLabel_.text);
		Assert.Equal("HomeScene", Application.loadedLevelName);

		Server.State["user_status"]["mercenary_level"] = 3;
		// A fresh load at level 3 lets the war button move on to TerritoryScene.
		home = LoadHome();
		home.BannarTapWarButton();
		Host.Run(1f);
		Assert.Equal("TerritoryScene", Application.loadedLevelName);
	}

	[Fact]
	public void TappingTheCentredUnitOpensItInTheUnitList()
	{
		CmpHomeScene home = LoadHome();
		Transform unit = home.cmpPartyScroll_.wrap_.transform.Find("HomePartyUnit1");
		// Centring on HomePartyUnit1 fills the detail window with that unit's name and level.
		home.cmpPartyScroll_.wrap_.GetComponent<UICenterOnChild>().CenterOn(unit);
		Assert.Equal(("【見習い剣士】", "5"), (Label(home.cmpPartyScroll_.datailWindow_.transform, "Window/Name"), Label(home.cmpPartyScroll_.datailWindow_.transform, "Window/Lv")));

		home.cmpPartyScroll_.DatailSceneCenterUnit();
		Host.Run(1f);
		Assert.Equal("UnitListScene", Application.loadedLevelName);
		// The intent's default of 0 would mean no index was passed; 2 is the index given for this
		// unit.
		Assert.Equal(2, IntentManager.instance.getIntent("UnitList").getInt("InfoIndex", 0));
	}

	[Fact]
	public void ClosingTheSimpleNoticeSavesItAsRead()
	{
		CmpHomeScene home = LoadHome();
		Assert.Equal("お知らせ", home.cmpSimpleNotice_.nameLabel_.text);
		// SendMessage calls the notice's OnClick handler the way a tap would.
		home.cmpSimpleNotice_.SendMessage("OnClick");
		Assert.Equal("", home.cmpSimpleNotice_.nameLabel_.text);
		// Notice id 10 is saved as read, and the second load then leaves the notice name empty, so
		// a saved id is not shown again.
		Assert.Equal(10, SaveDataManager.GetInstance().Get(SaveData.SD_INT.last_id_show_simple_notice, -1));

		home = LoadHome();
		Assert.Equal("", home.cmpSimpleNotice_.nameLabel_.text);
	}

	[Fact]
	public void FailedStatusCallShowsTheErrorDialogAndItsRetryFinishesTheLoad()
	{
		// WithServerDown makes the GetHuntingParty call fail during LoadHome, so the load stops at
		// an error dialog while stamina still reads 0/0.
		CmpHomeScene home = WithServerDown("GetHuntingParty", LoadHome);
		Assert.Contains("404", Dialog().messageLabel_.text);
		Assert.Equal("0/0", home.cmpStamina_.staminaLabel_.text);

		// The dialog's positive button retries, and two more seconds finish the load with stamina,
		// touch panel and all three units in place.
		Dialog().OnClickPositiveButton();
		Host.Run(2f);
		Assert.Equal("42/60", home.cmpStamina_.staminaLabel_.text);
		Assert.True(home.cmpPartyScroll_.panel_actionTouch_.gameObject.activeSelf);
		Assert.Equal(3, home.cmpPartyScroll_.wrap_.GetComponentsInChildren<CmpHomePartyUnit>().Length);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PartyUnitsWhoseImagesFailToLoadAreStillPlaced()
	{
		// Every asset path containing /unit/ now fails to load, yet all three party units must
		// still be placed with no errors.
		AssetBundle.Missing.Add("/unit/");
		CmpHomeScene home = LoadHome();
		Assert.Equal(3, home.cmpPartyScroll_.wrap_.GetComponentsInChildren<CmpHomePartyUnit>().Length);
		Assert.Empty(Host.Errors);
	}
}
