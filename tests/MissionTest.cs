/*
 * Drives the mission scene against the server state in Server.State and checks how the tab lists,
 * new badges, present box and new-unit cut-ins respond to a single claim, a claim-all and a failed
 * claim retried from its error dialog. Each test loads the scene through Load, which also runs the
 * host clock so the scene's opening requests finish. Results are then read both from the scene's
 * components and from the server JSON. The helpers flatten that state into arrays so a whole list
 * is compared in one assertion.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Mission;
using UnityEngine;
using Xunit;

public class MissionTest : GameTest
{
	/// <summary>
	/// Runs the host for one second after loading so the scene's requests and list building finish
	/// before any assertion reads it.
	/// </summary>
	private static CmpMissionScene Load()
	{
		CmpMissionScene scene = LoadScene<CmpMissionScene>("MissionScene");
		Host.Run(1f);
		return scene;
	}

	private static string[] Names(CmpMissionScene scene, MissionType type)
	{
		// The grid is picked by casting the MissionType to int, so the grid array must follow the
		// enum's order; labels come back in the grid's child order.
		return scene.gridMissionList_[(int)type].GetComponentsInChildren<CmpMissionItem>().Select(item => item.label_name_.text).ToArray();
	}

	private static bool[] NewBadges(CmpMissionScene scene)
	{
		return scene.newIconTopTabs_.Select(icon => icon.activeSelf).ToArray();
	}

	private static string[] Presents()
	{
		// Only presents with an id above 102 are kept, so each entry here was added by a claim
		// during the test. Each is formatted as "id:type/id/volume", so "103:1/5/1" is present 103
		// with reward type 1, id 5 and volume 1.
		return Server.State["present_list"].AsArray().Where(p => p["id"].GetValue<int>() > 102)
			.Select(p => p["id"] + ":" + p["reward"]["type"] + "/" + p["reward"]["id"] + "/" + p["reward"]["volume"]).ToArray();
	}

	/// <summary>The name on the new-unit cut-in, null when none shows.</summary>
	private static string CutIn(CmpMissionScene scene)
	{
		// SingleOrDefault throws if two cut-ins exist at once, so this also checks that new units
		// are shown one at a time.
		return scene.cmpNewUnitControl_.GetComponentsInChildren<CmpGetNewUnit>().SingleOrDefault()?.label_unitName_.text;
	}

	/// <summary>Taps the cut-in for the unit's info, then taps the info closed.</summary>
	private static void CloseCutIn(CmpMissionScene scene)
	{
		// The half-second run lets the unit info open before it is tapped closed, and the last run
		// lets the next queued cut-in, if any, appear.
		CmpGetNewUnit cutIn = scene.cmpNewUnitControl_.GetComponentsInChildren<CmpGetNewUnit>().Single();
		cutIn.CreateUnitInfo_Hunt();
		Host.Run(0.5f);
		cutIn.TapInfoTouchPanel();
		Host.Run(1f);
	}

	private static int[] Statuses()
	{
		return Server.State["mission_status_list"].AsArray().Select(m => m["status"].GetValue<int>()).ToArray();
	}

	[Fact]
	public void TabsSplitTheMissionsByTypeClaimableFirst()
	{
		CmpMissionScene scene = Load();
		Assert.Equal(new[] { "狩りを1回クリアしよう", "団員を強化しよう", "狩りを3回クリアしよう" }, Names(scene, MissionType.Normal));
		// One flag per top tab, in tab order.
		Assert.Equal(new[] { true, false, true, true }, NewBadges(scene));
		Assert.True(scene.buttonAllGet_.isEnabled);

		// Every tab switch needs a host run before its list and tab frames update.
		scene.OnClickTabWeekly();
		Host.Run(1f);
		Assert.Equal(new[] { "今週の狩りを10回クリアしよう", "今週の施設を2回強化しよう" }, Names(scene, MissionType.Weekly));
		Assert.True(scene.scrollMissionList_[(int)MissionType.Weekly].gameObject.activeSelf);
		Assert.False(scene.scrollMissionList_[(int)MissionType.Normal].gameObject.activeSelf);
		// The selected tab's frame drops to -18 while the others shrink to 0.9.
		Assert.Equal(-18f, scene.frameTopTabs_[(int)MissionType.Weekly].transform.localPosition.y);
		Assert.Equal(0.9f, scene.frameTopTabs_[(int)MissionType.Normal].transform.localScale.x);

		scene.OnClickTabLimited();
		Host.Run(1f);
		// the ended event's mission is not sent
		Assert.Equal(new[] { "イベント中に狩りを5回クリアしよう" }, Names(scene, MissionType.Limited));
		scene.OnClickTabDaily();
		Host.Run(1f);
		// The daily mission's progress shows the current count over the target.
		Assert.Equal("0/1", scene.gridMissionList_[(int)MissionType.Daily].GetComponentInChildren<CmpMissionItem>().label_progress_.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ClaimingOneSendsItsRewardToThePresentBoxAndShowsANewUnitOnce()
	{
		CmpMissionScene scene = Load();
		// Claimable missions sort first, so item 0 of the Normal grid can be claimed.
		scene.gridMissionList_[0].GetComponentsInChildren<CmpMissionItem>()[0].OnClickGetButton();
		Host.Run(1f);
		Assert.Equal(new[] { "103:1/5/1" }, Presents());
		// The claim writes status 3 into the first mission's server entry.
		Assert.Equal(3, Statuses()[0]);
		Assert.Equal(new[] { "団員を強化しよう", "狩りを3回クリアしよう" }, Names(scene, MissionType.Normal));
		Assert.Equal("大魔導士×1", scene.cmpRewardDialog_.label_reward_.text);
		Assert.Equal("クリア報酬をアイテムボックスに送りました！", scene.cmpRewardDialog_.messageLabel_.text);
		Assert.True(scene.cmpRewardDialog_.gameObject.activeSelf);
		Assert.Equal("大魔導士", CutIn(scene));
		// Claiming the unit reward records unit_005 as new in local save, which is what makes the
		// cut-in show.
		Assert.Equal(1, (int)LocalSaveAccess.GetHuntUnitNewData(new() { "unit_005" })[0].Values["flag"]);

		CloseCutIn(scene);
		scene.cmpRewardDialog_.OnClickPositiveButton();
		Host.Run(1f);
		Assert.Null(CutIn(scene));
		Assert.False(scene.cmpRewardDialog_.gameObject.activeSelf);

		// a unit already seen: no effect
		Server.State["mission_status_list"][0]["status"] = 2;
		scene = Load();
		scene.gridMissionList_[0].GetComponentsInChildren<CmpMissionItem>()[0].OnClickGetButton();
		Host.Run(1f);
		Assert.Equal(2, Presents().Length);
		Assert.True(scene.cmpRewardDialog_.gameObject.activeSelf);
		Assert.Null(CutIn(scene));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ClaimingAllSendsEveryTabsClaimableMissionsInOneCall()
	{
		CmpMissionScene scene = Load();
		// One call claims across every tab, adding four presents (103 to 106) and clearing every
		// tab's badge.
		scene.OnClickAllGetButton();
		Host.Run(1f);
		Assert.Equal(new[] { "103:6/0/5", "104:1/5/1", "105:2/1/5", "106:1/4/1" }, Presents());
		Assert.Equal(new[] { 3, 1, 3, 3, 2, 1, 3, 1 }, Statuses());
		Assert.Equal(new[] { "狩りを3回クリアしよう" }, Names(scene, MissionType.Normal));
		Assert.Equal(new[] { false, false, false, false }, NewBadges(scene));
		Assert.False(scene.buttonAllGet_.isEnabled);
		Assert.Equal("報酬を受け取りました。", scene.parentDialog_.GetComponentInChildren<CmpUIDialog>().messageLabel_.text);

		// the new units one after another
		Assert.Equal("大魔導士", CutIn(scene));
		CloseCutIn(scene);
		Assert.Equal("銀狼", CutIn(scene));
		CloseCutIn(scene);
		Assert.Null(CutIn(scene));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFailedClaimShowsTheErrorDialogAndItsRetrySendsAgain()
	{
		CmpMissionScene scene = Load();
		string url = API.Connector.ServerUrl;
		// Appending "down/" to the server URL makes the claim answer with a 404. The finally block
		// restores the URL so that the retry, and any later test, reaches the working server.
		API.Connector.ServerUrl = url + "down/";
		try
		{
			scene.OnClickAllGetButton();
			Host.Run(1f);
		}
		finally
		{
			API.Connector.ServerUrl = url;
		}
		CmpUIDialog dialog = GameObject.Find("UI Root").GetComponentInChildren<CmpUIDialog>();
		Assert.Contains("404", dialog.messageLabel_.text);
		Assert.Empty(Presents());

		// The dialog's positive button resends the claim-all, giving the same four presents as a
		// successful first try.
		dialog.OnClickPositiveButton();
		Host.Run(1f);
		Assert.Equal(4, Presents().Length);
		Assert.Empty(Host.Errors);
	}
}
