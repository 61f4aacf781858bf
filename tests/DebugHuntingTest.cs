/*
 * Exercises the debug hunting tools: the runner that repeats a hunt against the test server, the
 * party row editor, and the ability editor that saves to PlayerPrefs. Status reads one user_status
 * value from the server's state, so the runner's results are checked on the server side and not
 * only in its log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugHuntingTest : GameTest
{
	private static int Status(string key) { return Server.State["user_status"][key].GetValue<int>(); }

	[Fact]
	public void TheRunnerHuntsTwiceRecoveringStaminaAndTotalsTheDrops()
	{
		// ホームから(セッションはユーザーステータスで始まる)
		LoadScene<CmpHomeScene>("HomeScene");
		Host.Run(2f);
		CmpDebugHuntingLevelupScene scene = LoadScene<CmpDebugHuntingLevelupScene>("DebugHuntingLevelupScene");
		Host.Run(3f);
		Assert.Equal(new[] { "始まりの森", "古の洞窟", "月曜の遺跡", "竜の巣" }, scene.stagePopupList_.items);

		// 竜王の間はスタミナ50: 42/60なので毎回石1つで回復してから
		scene.stagePopupList_.value = "竜の巣";
		scene.areaPopupList_.value = "竜王の間";
		scene.inputExcuteLabel_.text = "2";
		scene.OnStart();
		Host.Run(3f);
		UILabel[] log = scene.tabContentList_[0].GetComponentsInChildren<UILabel>();
		Assert.Equal(2, log.Count(l => l.text == "スタミナ回復"));
		Assert.Equal(">>>>>>>> 実行終了 3/2", log.Last().text);
		// One stone is spent per recovery, so 25 stones become 23. Stamina is 60 minus 50 after
		// the second run, which gives 10.
		Assert.Equal((10, 23), (Status("stamina"), Status("sstone")));
		// The area that was hunted has its status changed on the server.
		Assert.Equal(2, Server.State["hunt_stage"][2]["area"][1]["status"].GetValue<int>());

		// 2回 x6個(1ウェーブ1個 x6ウェーブ)で x12
		CmpDebugDropItem item = scene.tabContentList_[1].GetComponentInChildren<CmpDebugDropItem>();
		Assert.Equal(("竜の鱗", "x12"), (item.nameLabel_.text, item.valueLabel_.text));
		item.OnClickVolumeButton();
		Assert.Equal("x6 ----- count= 2\n", item.infoWindow_.infoLabel_.text);
		// No hunting session is left open on the server after the runs.
		Assert.Null(Server.State["hunting"]);

		// A count that is not a number is refused, with a red log line that quotes it.
		scene.inputExcuteLabel_.text = "x";
		scene.OnStart();
		Host.Run(1f);
		UILabel error = scene.tabContentList_[0].GetComponentsInChildren<UILabel>().Single(l => l.text.Contains("'x'"));
		Assert.Equal(Color.red, error.color);
	}

	[Fact]
	public void ATapOnAUnitOfTheListPutsItInTheRow()
	{
		LoadScene<CmpDebugHuntingPartyScene>("DebugHuntingPartyScene");
		Host.Step();
		CmpDebugHuntingPartyEditor row = GameObject.Find("Party_2").GetComponent<CmpDebugHuntingPartyEditor>();
		row.OnTapButton_Unit();
		// UICamera.Notify sends OnClick as a real click would, and only the row that opened the
		// list receives the unit.
		UICamera.Notify(GameObject.Find("Unit_6"), "OnClick");
		Assert.Equal("竜騎士", row.text_unit_.text);
		Assert.Equal("-", GameObject.Find("Party_1").GetComponent<CmpDebugHuntingPartyEditor>().text_unit_.text);
	}

	[Fact]
	public void AbilitiesSaveAndLoadButADuplicateIsRefused()
	{
		CmpDebugHuntingAbilityScene scene = LoadScene<CmpDebugHuntingAbilityScene>("DebugHuntingAbilityScene");
		Host.Step();
		CmpDebugHuntingAbilityEditor[] slots = Object.FindObjectsOfType<CmpDebugHuntingAbilityEditor>();
		// The test relies on this order from FindObjectsOfType when it picks slots[0] and slots[1]
		// below.
		Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 25, 11, 23, 24 }, slots.Select(s => s.GetAbility().id_));

		// 2番目に炎の一撃(1番目と同じ)を選ぶと保存できない
		slots[1].OnTapButton_Ability();
		Object.FindObjectsOfType<CmpDebugHuntingAbilityLabel>().First(l => l.text_name_.text == "炎の一撃").OnTapBtnSelect();
		Assert.Equal("炎の一撃", slots[1].text_ability_.text);
		scene.OnTapButtonSubmit();
		Host.Step();
		Assert.Equal("DebugHuntingAbilityScene", Application.loadedLevelName);
		// A refused save neither leaves the scene nor writes the PlayerPrefs key.
		Assert.False(PlayerPrefs.HasKey("debug_party_ability"));

		slots[0].OnTapButton_Remove();
		scene.OnTapButtonSubmit();
		Host.Step();
		Assert.Equal("DebugScene", Application.loadedLevelName);
		// With the first slot removed there is no duplicate, so the save succeeds and the stored
		// list keeps the remaining ids in order.
		Assert.Equal(new[] { 1, 3, 4, 5, 6, 25, 11, 23, 24 }, CmpDebugHuntingAbilityScene.LoadPartyAbilities().Select(a => a.id_));
	}
}
