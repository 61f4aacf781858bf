/*
 * Plays the facility scene against the test server: level-ups, finishing or cancelling a build,
 * and harvests. scene_ holds the scene that Load last opened, and every helper works on it, so
 * each test calls Load first. Tap opens a facility's window, and Window picks the last window of a
 * type that is in its View state. Server rows are edited before Load to set up builds that are
 * finished or still running. Results are checked both on the server state and on the status bars.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class FacilitySceneTest : GameTest
{
	/// <summary>
	/// Static and shared by all the helpers; GameTest turns test parallelization off, so two tests
	/// never use it at once.
	/// </summary>
	private static CmpFacilitySceneMain scene_;

	private static void Load()
	{
		scene_ = LoadScene<CmpFacilitySceneMain>("FacilityScene");
		Host.Run(1f);
	}

	private static void Tap(string facility)
	{
		scene_.TapFacility(scene_.facilityMap_.transform.Find(facility).gameObject);
		Host.Run(1f);
	}

	private static T Window<T>() where T : CmpUIWindow
	{
		// A closing window may still exist in another state, so only View windows count; null
		// means none is open, which the tests check after Yes.
		return Object.FindObjectsOfType<T>().LastOrDefault(w => w.state_ == CmpUIWindow.State.View);
	}

	private static string Text(CmpUIWindow window, string path) { return window.windowUISprite_.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// First throws if the server has no facility row of that type.
	/// </summary>
	private static JsonNode Row(int type) { return Server.State["facility_list"].AsArray().First(r => r["type"].GetValue<int>() == type); }

	private static int Status(string key) { return Server.State["user_status"][key].GetValue<int>(); }

	private static string Bar(string name) { return GameObject.Find("UI Root/State/" + name + "/label_now").GetComponent<UILabel>().text; }

	/// <summary>Taps a facility that is being built and answers "Positive" in the final confirmation of the action.</summary>
	private static CmpFacilityFinalConfimationWindow Confirm(string facility, bool completion)
	{
		Tap(facility);
		// completion chooses finish-now and otherwise cancel; both paths lead to the same final
		// confirmation window.
		if (completion) Window<CmpFacilityActionWindow>().TapCompletionButton();
		else Window<CmpFacilityActionWindow>().TapDiscontinuationButton();
		Host.Run(1f);
		return Window<CmpFacilityFinalConfimationWindow>();
	}

	[Fact]
	public void LevelUpShowsTheMasterValuesAndYesStartsItSpendingTheCost()
	{
		Load();
		Tap("HomeBase");
		CmpFacilityConstructionWindow window = Window<CmpFacilityConstructionWindow>();
		Assert.Equal("自分の家をLv.3にレベルアップしますか?", window.label_title_.text);
		Assert.Equal(new[] { "5000", "28000", "90" }, window.windowUISprite_.transform.Find("ChangeWindow/After").GetComponentsInChildren<CmpFacilityUseNumItem>().Select(i => i.label_value_.text));
		Assert.Equal(new[] { "5000", "200" }, new[] { Text(window, "CostWindow/UseGold"), Text(window, "CostWindow/UseMaterial") });

		window.TapYesButton();
		Host.Run(1f);
		// The cost is 5000 gold and 200 stuff, so money falls from 8500 to 3500 and stuff from 300
		// to 100.
		Assert.Equal(new[] { 3500, 100 }, new[] { Status("money"), Status("facility_stuff") });
		// The new end time lies more than 7000 seconds past Now, which matches the two-hour label
		// checked below.
		Assert.True(Row(1)["end_time"].GetValue<long>() > GameServer.GameServer.Now() + 7000);
		Assert.Equal(new[] { "3500", "100" }, new[] { Bar("Gold"), Bar("Sutff") });
		Assert.Equal("完成まで2:00", scene_.facilityMap_.transform.Find("HomeBase").GetComponent<CmpFacilityItem>().label_state_.text);
		Assert.Null(Window<CmpFacilityConstructionWindow>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFinishedLevelRaisesTheCapsItsWindowPromised()
	{
		// An end time of now marks the builds of types 1 and 10 as finished, so Load applies the
		// raised caps that the level-up window listed.
		Row(1)["end_time"] = GameServer.GameServer.Now();
		Row(10)["end_time"] = GameServer.GameServer.Now();
		Load();
		Assert.Equal(new[] { 5000, 28000, 90, 30 }, new[] { Status("food_max"), Status("money_max"), Status("ownunit_max"), Status("friend_max") });
		Assert.Equal("28000", GameObject.Find("UI Root/State/Gold/label_max").GetComponent<UILabel>().text);
	}

	[Fact]
	public void ShortStuffDisablesYesAndShortGoldOpensTheGoldLackWindow()
	{
		// 10 stuff is less than the 200 needed, so the material cost shows in red and the Yes
		// collider is turned off.
		Server.State["user_status"]["facility_stuff"] = 10;
		Load();
		Tap("HomeBase");
		CmpFacilityConstructionWindow window = Window<CmpFacilityConstructionWindow>();
		Assert.Equal(new[] { "5000", "[ff0000]200[-]" }, new[] { Text(window, "CostWindow/UseGold"), Text(window, "CostWindow/UseMaterial") });
		Assert.False(window.windowUISprite_.transform.Find("YesButton").GetComponent<BoxCollider>().enabled);
		window.TapNoButton();
		Host.Run(1f);

		// 600 gold against a cost of 1000 opens the lack window showing 400, and the Guild row
		// keeps end_time 0 because no build starts.
		UserDataManager.instance.Gold = 600;
		UserDataManager.instance.FacilitySutff = 300;
		Tap("Guild");
		window = Window<CmpFacilityConstructionWindow>();
		Assert.Equal("[ff0000]1000[-]", Text(window, "CostWindow/UseGold"));
		window.TapYesButton();
		Host.Run(1f);
		Assert.Equal("400", Window<CmpUIGoldLackWindow>().lackLabel_.text);
		Assert.Equal(0, Row(10)["end_time"].GetValue<long>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FinishNowSpendsTheStonesForTheTimeLeftOrAsksToBuyThem()
	{
		// Safe has 900 seconds left and FoodStorage 3600. Finishing Safe costs 14 of the 25 stones
		// and leaves 11. FoodStorage needs 59, more than the 11 left, so a dialog asks to buy
		// stones instead.
		Row(2)["end_time"] = GameServer.GameServer.Now() + 900;
		Row(3)["end_time"] = GameServer.GameServer.Now() + 3600;
		Load();
		CmpFacilityFinalConfimationWindow confirm = Confirm("Safe", true);
		Assert.Equal("14", Text(confirm, "Bottom/Completion/Value"));
		confirm.TapPositiveButton();
		Host.Run(1f);
		Assert.Equal(new[] { 11, 2, 0 }, new[] { Status("sstone"), Row(2)["level"].GetValue<int>(), (int)Row(2)["end_time"].GetValue<long>() });
		Assert.Equal("貴重品保管庫がLv.2になりました", Window<CmpUIDialog>().messageLabel_.text);
		Assert.Equal(new[] { "11", "Lv.2" }, new[] { Bar("Stone"), scene_.facilityMap_.transform.Find("Safe").GetComponent<CmpFacilityItem>().label_level_.text });
		Window<CmpUIDialog>().OnClickPositiveButton();

		Confirm("FoodStorage", true).TapPositiveButton();
		Host.Run(1f);
		Assert.StartsWith("今すぐ完成させるには精霊石が59個必要です。", Window<CmpUIDialog>().messageLabel_.text);
		Assert.Equal(new[] { 11, 1 }, new[] { Status("sstone"), Row(3)["level"].GetValue<int>() });
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CancelStopsTheBuildAndGivesBackHalf()
	{
		Row(2)["end_time"] = GameServer.GameServer.Now() + 3600;
		Load();
		CmpFacilityFinalConfimationWindow confirm = Confirm("Safe", false);
		Assert.Equal("あと1時間で完成", Text(confirm, "Bottom/Discontinuation/Value"));
		confirm.TapPositiveButton();
		Host.Run(1f);
		// Cancelling gives back half the cost: money rises from 8500 to 9500 and stuff from 300 to
		// 350. The level stays 1 and end_time is cleared to 0.
		Assert.Equal(new[] { 9500, 350, 1, 0 }, new[] { Status("money"), Status("facility_stuff"), Row(2)["level"].GetValue<int>(), (int)Row(2)["end_time"].GetValue<long>() });
		Assert.Equal("9500", Bar("Gold"));
		Assert.Null(Window<CmpFacilityFinalConfimationWindow>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HarvestShowsWhatCameAndTheBarsRise()
	{
		Load();
		Tap("Farm");
		Assert.Equal("+40", scene_.facilityMap_.transform.Find("Farm").GetComponentInChildren<CmpFacilityHarvestProduction>().label_plus_.text);
		// The harvest adds 40 food (1200 to 1240) and resets the row's stored production to 0.
		Assert.Equal(new[] { 1240, 0 }, new[] { Status("food"), Row(6)["production"].GetValue<int>() });
		Assert.Equal("1240", Bar("Food"));
		Tap("Training");
		Assert.Equal(new[] { 675, 8500 }, new[] { Status("mercenary_exp"), Status("money") });
		Assert.Equal("225", Bar("Level"));
		// Half an hour since the last harvest yields 5 more food on the next tap, so 1240 becomes
		// 1245.
		Row(6)["harvest_time"] = GameServer.GameServer.Now() - 1800;
		Load();
		Tap("Farm");
		Assert.Equal(1245, Status("food"));
		Host.Run(2f);
		// The harvest popup removes itself within two seconds.
		Assert.Empty(Object.FindObjectsOfType<CmpFacilityHarvestProduction>());
		Assert.Empty(Host.Errors);
	}
}
