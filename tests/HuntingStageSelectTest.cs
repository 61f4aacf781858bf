/*
 * Walks the hunting flow from the stage select through the area, friend, party and ability choices
 * into the story, battle or result scene. It checks both the screens and the values left in
 * Server.State. The helpers tap windows the way a player would and then advance the simulated
 * clock, so each step's requests finish before the next tap. Covered are a normal start on a
 * half-stamina area, a stamina shortage found on the client or only on the server, delegated hunts
 * that skip the battle, an endless-dungeon run through its result screen and back, and drops on
 * the party formation grid.
 */
using System.Linq;
using System.Text.Json.Nodes;
using Battle;
using UnityEngine;
using Xunit;

public class HuntingStageSelectTest : GameTest
{
	/// <summary>Loads the stage select (its three stage tabs are the Player's scene data) and waits for its start.</summary>
	private static CmpHuntingStageSelectScene Load()
	{
		CmpHuntingStageSelectScene scene = LoadScene<CmpHuntingStageSelectScene>("HuntingStageSelectScene");
		Host.Run(1f);
		return scene;
	}

	/// <summary>
	/// Finds the first active component of type T and the named object, hands both to the tap
	/// action, then runs one second so the tap's effects settle.
	/// </summary>
	private static void Tap<T>(string item, System.Action<T, GameObject> tap) where T : Component
	{
		tap(Object.FindObjectOfType<T>(), GameObject.Find(item));
		Host.Run(1f);
	}

	private static CmpUIDialog Dialog(string message)
	{
		// Single throws unless exactly one open dialog shows this message, so each call also
		// proves the dialog is not shown twice.
		return Object.FindObjectsOfType<CmpUIDialog>().Single(d => d.messageLabel_.text == message);
	}

	/// <summary>Taps the stage (unless the areas show), the area and mercenary 3.</summary>
	private static void GoHunt(string stage, string area, bool pickFriend)
	{
		if (stage != null) Tap<CmpStageWindow>(stage, (w, item) => w.OnClickItem(item));
		Tap<CmpContentWindow>(area, (w, item) => w.OnClickItem(item));
		if (pickFriend) Tap<CmpFriendWindow>("Friend_3", (w, item) => w.OnClickItem(item));
	}

	private static void GoParty(bool nextParty)
	{
		var party = Object.FindObjectOfType<CmpHuntingPartySceneMain>();
		// Moving to the next party first makes the hunt use party index 1 instead of 0.
		if (nextParty) party.OnClickNextParty();
		party.OnClickGo();
		Host.Run(1f);
	}

	/// <summary>
	/// Reads stamina from Server.State, which is the server's count and not the one on screen.
	/// </summary>
	private static int Stamina() { return Server.State["user_status"]["stamina"].GetValue<int>(); }

	[Fact]
	public void TabsListStagesAndTheHuntStartsWithTheChosenIds()
	{
		CmpHuntingStageSelectScene scene = Load();
		// Tab 0 lists the story stages, and switching tabs leaves only the chosen window active.
		Assert.Equal(new[] { "始まりの森", "古の洞窟" }, scene.cmpStageWindowList_[0].grid_.GetComponentsInChildren<UILabel>().Select(l => l.text));
		scene.cmpStageWindowList_[1].myToggle_.OnClick();
		Assert.Equal(new[] { false, true, false }, scene.cmpStageWindowList_.Select(w => w.gameObject.activeSelf));
		Assert.Equal("月曜の遺跡", scene.cmpStageWindowList_[1].grid_.GetComponentInChildren<UILabel>().text);
		// Tab 0 is chosen again so that Stage_1 is active and GameObject.Find can reach it.
		scene.cmpStageWindowList_[0].myToggle_.OnClick();

		GoHunt("Stage_1", "Area_102", true);
		// Area 102 carries the half-stamina label, and passing true includes inactive labels in
		// the search.
		Assert.Contains("スタミナ半分", scene.cmpAreaWindow_.grid_.GetComponentsInChildren<UILabel>(true).Select(l => l.text));
		Assert.Equal("竜騎士 Lv25 (レン)", GameObject.Find("friendLabel_").GetComponent<UILabel>().text);
		// Party index 1 and ability index 1 are picked with the next buttons, and the need data
		// checks below confirm both.
		GoParty(true);
		var ability = Object.FindObjectOfType<CmpAbilityFormationSceneMain>();
		ability.OnClickNextAbility();
		ability.OnClickGo();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HuntingStoryScene", 5f));

		var need = (HuntingNeedData)IntentManager.instance.getIntent(IntentManager.INTENT_REQUEST_SCENE).getObject(CmpHuntingStageSelectScene.INTENT_TAG_NEED_DATA);
		Assert.Equal((1, 102, 1, 1, 3), (need.stageData_.id_, need.areaData_.id_, need.partyIndex_, need.abilityIndex_, need.friend_.id_));
		// Empty deck slots are skipped; the filled ones carry party ids 1, 4 and 5.
		Assert.Equal(new[] { 1, 4, 5 }, need.deck_.allInOneUnits_.Where(u => u != null).Select(u => u.partyId_));
		Assert.Equal(new[] { "風の守り", "大地の怒り" }, need.abilityList_.Select(a => a.master_.name_));
		Assert.Equal(4, need.waveList_.Length);
		var story = (StoryData)IntentManager.instance.getIntent(CmpHuntingStoryScene.INTENT_REQUEST_KEY).getObject(CmpHuntingStoryScene.INTENT_DATA);
		Assert.Equal("500", story.storyName_);
		// 8の半分を払い、ストーリーは一度だけ
		Assert.Equal(38, Stamina());
		// The area's story is gone from the server state after this first start.
		Assert.Null(Server.State["hunt_stage"][0]["area"][1]["story"]);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StaminaShortOnTheClientOrTheServerShowsTheShortageDialog()
	{
		CmpHuntingStageSelectScene scene = Load();
		// Tab 2 holds Stage_3, whose area 302 the player cannot afford according to the dialog
		// that follows.
		scene.cmpStageWindowList_[2].myToggle_.OnClick();
		GoHunt("Stage_3", "Area_302", false);
		Dialog("スタミナが不足しています。").OnClickPositiveButton();
		Host.Run(1f);
		// Closing the shortage dialog does not lead on to the friend window; instead a second
		// dialog offers to spend one stamina stone.
		Assert.False(scene.cmpFriendWindow_.gameObject.activeSelf);
		Assert.Contains(Object.FindObjectsOfType<CmpUIDialog>(), d => d.messageLabel_.text.StartsWith("スタミナの石を1個使って"));

		// 画面では足りても、サーバーで足りない(5004)
		Server.State["user_status"]["stamina"] = 3;
		// The area list is still open, so no stage is tapped, and the refusal comes only at the
		// final Go.
		GoHunt(null, "Area_301", true);
		GoParty(false);
		Object.FindObjectOfType<CmpAbilityFormationSceneMain>().OnClickGo();
		// After four seconds the same shortage dialog is up, the scene has not changed and the
		// server has charged nothing.
		Host.Run(4f);
		Assert.NotNull(Dialog("スタミナが不足しています。"));
		Assert.Equal("HuntingStageSelectScene", Application.loadedLevelName);
		Assert.Equal(3, Stamina());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DelegationRunsOnlyOnACompleteAreaAndGivesItsRewards()
	{
		Load();
		// Area_102 is not fully cleared, so after the delegation dialog and the party step the
		// refusal dialog appears and stamina stays at 42.
		Tap<CmpStageWindow>("Stage_1", (w, item) => w.OnClickItem(item));
		Tap<CmpContentWindow>("Area_102", (w, item) => w.OnClickDelegation(item));
		CmpUIDialog delegation = GameObject.Find("cmpDelegationDialog_").GetComponent<CmpUIDialog>();
		delegation.OnClickPositiveButton();
		Host.Run(1f);
		GoParty(false);
		Dialog("完全制覇していないエリアのため\n委任を実行できません。").OnClickPositiveButton();
		Host.Run(1f);
		Assert.Equal(42, Stamina());

		Tap<CmpContentWindow>("Area_101", (w, item) => w.OnClickDelegation(item));
		// The same delegation dialog is reused, now titled with the area's name.
		Assert.Equal("委任 森の入口", delegation.titleLabel_.text);
		delegation.OnClickPositiveButton();
		Host.Run(1f);
		GoParty(false);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HuntingResultScene", 5f));

		IntentManager.Intent intent = IntentManager.instance.getIntent(IntentManager.INTENT_REQUEST_SCENE);
		var result = (ResultNeedData)intent.getObject(HuntingResultScene.INTENT_TAG_NEED_DATA);
		// The auto-hunt flag tells the result scene that this result came from delegation.
		Assert.Equal(true, intent.getObject(HuntingResultScene.INTENT_TAG_AUTO_HUNT));
		// 3ウェーブ×(見習い剣士 20G 10exp 獣の皮 + エルフの弓使い 30G 15exp)
		Assert.Equal((101, 150, 75, 75), (result.areaId_, result.gold_, result.exp_, result.mercenaryExp_));
		// Only the beast hide drops, three in all, one for each wave.
		Assert.Equal((RewardData.TYPE.Material, 2, 3), (result.dropList_.Single().type_, result.dropList_[0].id_, result.dropList_[0].volume_));
		Assert.Equal(new[] { 3, 2, 1 }, result.unitDataList_.Select(u => u.id_));
		JsonNode status = Server.State["user_status"];
		// Stamina falls from 42 to 37, and the server's money and mercenary exp include what this
		// run earned.
		Assert.Equal((37, 8650, 725), (Stamina(), status["money"].GetValue<int>(), status["mercenary_exp"].GetValue<int>()));
		// The material at index 1 ends at a volume of 8 once the three drops are added.
		Assert.Equal(8, Server.State["material_list"][1]["volume"].GetValue<int>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EndlessRunEndsInTheResultSceneWhichReturnsToTheDungeon()
	{
		CmpHuntingStageSelectScene scene = Load();
		// The gate opens the endless dungeon window with play count 3, best kills 2, deepest floor
		// 1 and a cost of 10.
		scene.OnClickEndlessDungeonGate();
		Host.Run(2f);
		CmpEndlessDungeonWindow endless = scene.cmpEndlessDungeonWindow_;
		Assert.Equal(new[] { "挑戦回数 3回", "最多撃破数 2体", "最深 地下1階", "スタミナ 10" },
			new[] { endless.playCountLabel_, endless.scoreLabel_, endless.maxFloorLabel_, endless.costLabel_ }.Select(l => l.text));
		endless.OnClickChallenge();
		Host.Run(1f);
		GoParty(false);
		Object.FindObjectOfType<CmpAbilityFormationSceneMain>().OnClickGo();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HuntingScene", 5f));
		// Paying 10 out of 42 leaves 32, and the server's play count goes from 3 to 4.
		Assert.Equal((32, 4), (Stamina(), Server.State["endless_dungeon"]["play_count"].GetValue<int>()));

		// 1階の敵を倒し、2階で全滅する
		CmpBattleUnitManager battle = ((CmpHuntingScene)Host.SceneScript).cmpUnitManager_;
		PlayerAbility fire = new PlayerAbility(AllInOnePartyAbilityData.Parse(new[] { 1 })[0]);
		Assert.True(Host.RunUntil(() => battle.isBattle_, 10f));
		// The enemy list is copied with ToList first, so deaths that change unitList_ do not
		// disturb the loop.
		foreach (CmpBattleUnitBase enemy in battle.unitList_.Where(u => u.unitType_ == UnitType.Enemy).ToList())
			while (!enemy.IsDead()) enemy.ActAbility(battle.playerUnit_, fire, false);
		// After floor 1 is cleared, a step lets the next floor start, and its battle begins.
		Host.Step();
		Assert.True(Host.RunUntil(() => battle.isBattle_, 10f));
		// 終わりの送信が失敗したらリトライで送り直す
		Assert.False(WithServerDown(null, () =>
		{
			while (!battle.playerUnit_.IsDead()) battle.playerUnit_.ActAbility(battle.unitList_.Last(), fire, false);
			// While every request fails, the result scene is not reached within three seconds, so
			// the lambda returns false.
			return Host.RunUntil(() => Application.loadedLevelName == "HuntingEndlessResultScene", 3f);
		}));
		// The error dialog's positive button sends the end of the run again, and this time the
		// result scene is reached.
		Object.FindObjectOfType<CmpUIDialog>().OnClickPositiveButton();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HuntingEndlessResultScene", 5f));
		Host.Run(2f);
		// Gold 160 is 2 × (30 + 50) and exp 60 is 2 × (10 + 20).
		CmpHuntEndlessResulWindow window = ((CmpHuntingEndlessResultSceneMain)Host.SceneScript).cmpResultWindow_;
		// 2階×(見習い剣士 30G 10exp + 銀狼 50G 20exp)
		Assert.Equal(new[] { "塔の一階", "地下2階", "2体", "4人", "160", "60" }, new[] { window.titleLabel_, window.label_reachingFloorCount_,
			window.label_enemyKillCount_, window.label_otherUserCount_, window.label_getGold_, window.label_getExp_ }.Select(l => l.text));
		// Floor 2 beats the old deepest floor of 1 and gets a new-record mark, but 2 kills only
		// ties the best of 2 and gets none.
		Assert.Equal((true, false), (window.sprite_new_reachingFloorCount_.enabled, window.sprite_new_enemyKillCount_.enabled));

		window.OnClickCompletionButton();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HuntingStageSelectScene", 5f));
		Host.Run(2f);
		endless = ((CmpHuntingStageSelectScene)Host.SceneScript).cmpEndlessDungeonWindow_;
		// Completing returns to the stage select with the endless window already open, now showing
		// 4 plays and a deepest floor of 2.
		Assert.True(endless.gameObject.activeSelf);
		Assert.Equal(new[] { "挑戦回数 4回", "最多撃破数 2体", "最深 地下2階" }, new[] { endless.playCountLabel_, endless.scoreLabel_, endless.maxFloorLabel_ }.Select(l => l.text));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PartyFormationDropPutsAUnitOnAFreeOrAnotherUnitsSquareButNotThePlayersNorOffTheSquares()
	{
		CmpHuntingPartyFormationSceneMain scene = LoadScene<CmpHuntingPartyFormationSceneMain>("HuntingPartyFormationScene");
		Host.Run(1f);
		// units_Copy holds one entry per formation square, with null for an empty one, and is read
		// here as master names.
		string[] Squares() => scene.units_Copy.Select(u => u?.master_.name_).ToArray();
		// Square 4 holds the player's unit.
		Assert.Equal(new[] { null, "エルフの弓使い", null, "見習い剣士", "冒険者", null, null, null, null }, Squares());
		void Drop(string unit, string target)
		{
			UICamera.Drag(GameObject.Find(unit), GameObject.Find(target));
			UICamera.Release(GameObject.Find(unit));
		}
		Drop("Unit_4", "partyGround_0");	// 銀狼
		Drop("Unit_5", "partyGround_1");	// 大魔導士 over エルフの弓使い
		Drop("Unit_6", "partyGround_4");	// 見習い剣士 over the player's unit
		// UI Root lies off every square, so this drop leaves the layout as it was.
		Drop("Unit_6", "UI Root");
		// Square 0 gains the wolf and square 1 swaps the archer for the mage, while squares 3 and
		// 4 are unchanged.
		Assert.Equal(new[] { "銀狼", "大魔導士", null, "見習い剣士", "冒険者", null, null, null, null }, Squares());
		Assert.Equal("銀狼 Lv20", scene.partyGround_[0].GetComponentInChildren<UILabel>().text);
		// The FormationSelect mark shows on Unit_4's list row but not on Unit_6's, after Unit_6's
		// drops were refused.
		Assert.Equal(new[] { true, false }, new[] { "Unit_4", "Unit_6" }.Select(row => GameObject.Find(row).transform.Find("FormationSelect").gameObject.activeSelf));
		Assert.Empty(Host.Errors);
	}
}
