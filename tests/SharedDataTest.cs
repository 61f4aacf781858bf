/*
 * Checks the data rules shared by the scenes. These are how hunt stages from a server answer are
 * split into tabs by type and time, how each reward type maps to an icon and a name, how the
 * tutorial state from the user status is read, and how TimeKeeper's global speed scales elapsed
 * time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The data rules the scenes share: the hunt stage tabs, the reward kinds, the tutorial progress, the time keeper's speed.</summary>
public class SharedDataTest : GameTest
{
	[Fact]
	public void HuntStagesAreSplitIntoTabsFromTheServerAnswerAndTheMaster()
	{
		JsonData json = JsonData.Parse("{\"hunt_stage\":[{\"id\":2,\"area\":[{\"id\":202,\"status\":1},{\"id\":201,\"status\":3}]},"
			+ "{\"id\":1,\"area\":[{\"id\":102,\"status\":0},{\"id\":101,\"status\":3}]},{\"id\":3,\"area\":[{\"id\":301,\"status\":1}]},"
			+ "{\"id\":4,\"area\":[]},{\"id\":5,\"area\":[{\"id\":501,\"status\":1}]},{\"id\":99,\"area\":[]}]}");
		HuntStageData data = HuntStageData.GetInstance();
		// The second argument is the time the stages are judged against; parsing the same answer
		// at 2200000000 below drops the Limited stage.
		data.Parse(json, 1800000000);

		var story = data.GetHuntDataAll(HuntingStage.STAGE_TYPE.Story);
		// Sort_Stage puts stage 1 first, though the answer lists stage 2 first.
		story.Sort(new HuntingStage.Sort_Stage().Compare);
		Assert.Equal(new[] { "始まりの森", "古の洞窟" }, story.Select(s => s.name_));
		// Areas come out by id, with stamina taken from the master.
		Assert.Equal(new[] { (101, HuntingStage.STATUS.Complete, 5), (102, HuntingStage.STATUS.Lock, 8) }, story[0].area_.Select(a => (a.id_, a.status_, a.stamina_)));
		Assert.Equal(new[] { 201 }, story[1].area_.Select(a => a.id_));
		Assert.Equal(new[] { 4, 3, 5 }, new[] { HuntingStage.STAGE_TYPE.Weekly, HuntingStage.STAGE_TYPE.Limited, HuntingStage.STAGE_TYPE.Dungeon }
			.Select(t => data.GetHuntDataAll(t).Single().id_));

		data.Parse(json, 2200000000);
		// An empty type gives null, not an empty list.
		Assert.Null(data.GetHuntDataAll(HuntingStage.STAGE_TYPE.Limited));
	}

	[Fact]
	public void RewardKindsGiveTheirIconAndName()
	{
		string sprite = null, name = null;
		var names = new[] { "{\"type\":1,\"id\":1,\"volume\":1}", "{\"type\":2,\"id\":1,\"volume\":3,\"rank\":2}", "{\"type\":3,\"id\":2,\"volume\":1}", "{\"type\":4,\"id\":0,\"volume\":500}" }
			.Select(text => new RewardData(JsonData.Parse(text))).Select(reward => { RewardData.GetIconName(reward, ref sprite, ref name); return (reward.type_, sprite, name); });
		Assert.Equal(new[] { (RewardData.TYPE.Unit, "unit_001", "冒険者"), (RewardData.TYPE.Material, "icon_parts11", "鉄鉱石"),
			(RewardData.TYPE.Fitment, "icon_parts62", "革の鎧"), (RewardData.TYPE.Gold, "icon_3", "ゴールド") }, names);
	}

	[Fact]
	public void TutorialProgressComesFromTheUserStatus()
	{
		Server.State["user_status"]["tutorial_status"] = 7;
		Server.State["user_status"]["tutorial_flag"] = 1;
		API.Response res = null;
		Singleton<API.Connector>.instance.GetUserStatus(r => res = r);
		Assert.True(Host.RunUntil(() => res != null, 5f));
		new GameObject("Script").AddComponent<CmpBaseScene>().SetUserStatus(res.ReadUserStatus());
		UserDataManager user = UserDataManager.instance;
		// With tutorial state 7 and state number 2, CompareTutorial(State_7, 2) is true, and the
		// Smithy flag is read as seen while War is not.
		user.tutorial.StateNumber = 2;
		Assert.Equal((true, true, true, false), (user.IsTutorial(), user.CompareTutorial(TutorialState.State_7, 2), user.tutorial.Smithy, user.tutorial.War));
	}

	[Fact]
	public void TimeKeeperRunsAtTheSpeedSet()
	{
		TimeKeeper time = new TimeKeeper();
		time.SetTime();
		Host.Run(0.5f);
		// After half a second, about 0.5 of a one-second span is left.
		Assert.InRange(time.GetTimeLeftSeconds(1.0), 0.45, 0.55);
		TimeKeeper.Speed(2f);
		// At double speed, 0.3 seconds counts as 0.6, so 0.5 + 0.6 = 1.1 passes the one-second
		// mark and nothing is left. Speed is reset to 1 because it is set on the class, not the
		// instance.
		Host.Run(0.3f);
		TimeKeeper.Speed(1f);
		Assert.True(time.CheckPassageSeconds(1.0));
		Assert.Equal(0, time.GetTimeLeftSeconds(1.0));
	}
}
