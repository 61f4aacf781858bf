/*
 * Drives the smithy scene through its panels against the server state. The tests cover creating,
 * selling and scrapping, locking a material, the ten-kind sell limit, the first-visit story, the
 * gold cap on selling and a failed load retried. Open sets the user's caps, gold and story flag
 * before loading, waits for the main state and then taps a top-menu button. Tap sends a press and
 * release with an optional hold, Row looks up a server row by id, and Item reads a component from
 * a named object.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class SmithyTest : GameTest
{
	/// <summary>Loads the smithy as reached from the facility (status known, first-visit story seen) and opens a panel.</summary>
	private static CmpSmithyScene Open(System.Action<CmpSmithySceneTopMenu> _tap, bool _tutorialSeen = true, int _gold = 8500)
	{
		UserDataManager user = Singleton<UserDataManager>.instance;
		(user.MaxGold, user.Gold, user.MaxFood, user.Food) = (20000, _gold, 3000, 1200);
		// The flag passed here decides whether the first-visit story plays on load.
		user.tutorial.SetInGame(TutorialManager.InGameType.Smithy, _tutorialSeen);
		CmpSmithyScene scene = LoadScene<CmpSmithyScene>("SmithyScene");
		// The wait fails the test if the scene is not in its main state within five seconds. A
		// null tap leaves the top menu open.
		Assert.True(Host.RunUntil(() => scene.sceneState_ == CmpSmithyScene.SceneState.SceneMain, 5f));
		Host.Run(0.5f);
		_tap?.Invoke(scene.sceneTopMenu_);
		Host.Run(0.5f);
		return scene;
	}

	private static void Tap(string _item, float _hold = 0f)
	{
		GameObject item = GameObject.Find(_item);
		// The hold time between press and release lets a long press be sent; two seconds counts as
		// one in the lock test.
		UICamera.Notify(item, "OnPress", true);
		Host.Run(_hold);
		UICamera.Notify(item, "OnPress", false);
		Host.Run(0.5f);
	}

	private static JsonNode Row(string _list, int _id)
	{
		// First throws when no row has the id.
		return Server.State[_list].AsArray().First(r => (int)r["id"] == _id);
	}

	private static T Item<T>(string _name) where T : Component
	{
		return GameObject.Find(_name).GetComponent<T>();
	}

	[Fact]
	public void CreateSpendsTheSmithysStockAndGoldAndAddsTheEquipment()
	{
		CmpSmithyScene scene = Open(m => m.OnClickButtonEquipCreate());
		UIButton create = scene.sceneEquipCreate_.buttonCreate_;
		// Equipment 1 needs more of a material than is held (2 of 3), so create stays disabled;
		// equipment 0 enables it.
		GameObject.Find("CreateEquipItem_0001").SendMessage("OnItemClick");
		Host.Run(0.5f);
		Assert.Equal(("革の鎧", "2/3", false), (scene.sceneEquipCreate_.labelEquipName_.text, Item<CmpNecessaryMaterialItem>("NecessaryMaterialItem_0000").labelValue_.text, create.isEnabled));

		GameObject.Find("CreateEquipItem_0000").SendMessage("OnItemClick");
		Host.Run(0.5f);
		Assert.True(create.isEnabled);
		scene.sceneEquipCreate_.OnClickButtonCreate();
		scene.selectCreateEquipNumWindow_.OnClickPlusButton();
		scene.selectCreateEquipNumWindow_.OnClickPlusButton();
		// The confirmation shows two helmets for 200 gold, so the server's money goes from 8500 to
		// 8300.
		Assert.Equal("200", scene.selectCreateEquipNumWindow_.labelCostGold_.text);
		scene.selectCreateEquipNumWindow_.OnClickCreateButton();
		Host.Run(0.5f);
		Assert.Equal(("鉄の兜 ×2", "200"), (scene.checkCreateEquipNumWindow_.labelItems_.text, scene.checkCreateEquipNumWindow_.labelGold_.text));
		scene.checkCreateEquipNumWindow_.OnClickOKButton();
		Host.Run(1f);

		Assert.Equal((4, 96, 0, 8300), ((int)Row("fitment_list", 1)["volume"], (int)Row("material_list", 1)["stock_volume"], (int)Row("material_list", 2)["stock_volume"], (int)Server.State["user_status"]["money"]));
		// After the refresh, the material that ran out shows "0/1" and create is disabled again.
		Assert.Equal(("4", "0/1", "8300", false), (scene.sceneEquipCreate_.labelEquipNum_.text, Item<CmpNecessaryMaterialItem>("NecessaryMaterialItem_0001").labelValue_.text, scene.labelGoldNow_.text, create.isEnabled));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SellEquipmentAddsTheGoldShownAndSortingReordersTheList()
	{
		CmpSmithyScene scene = Open(m => m.OnClickButtonEquipSell());
		CmpSmithySceneEquipSell panel = scene.sceneEquipSell_;
		Assert.Equal("革の鎧", Item<CmpSelectSellEquipItem>("SelectSellEquipItem_0000").labelName_.text);
		panel.OnClickButtonSort();
		// Sorting by hp in ascending order moves the helmet to the first row.
		scene.sortEquipWindow_.OnClickTarget(SmithyData.Statics.LABEL_SORT_TARGET.target_hp);
		scene.sortEquipWindow_.OnClickSort(true);
		scene.sortEquipWindow_.OnClickCloseButton();
		Host.Run(0.5f);
		Assert.Equal(("鉄の兜", "体力 昇順"), (Item<CmpSelectSellEquipItem>("SelectSellEquipItem_0000").labelName_.text, panel.labelSort_.text));
		// The change button switches what the row's label shows, so the first row now reads "R".
		panel.OnClickButtonChange();
		Assert.Equal("R", Item<CmpSelectSellEquipItem>("SelectSellEquipItem_0000").labelName_.text);

		Tap("SelectSellEquipItem_0001");
		// Tapping row 1 leaves no equipment in the sell window.
		Assert.Null(scene.sellEquipNumWindow_.equiptData_);
		Tap("SelectSellEquipItem_0000");
		scene.sellEquipNumWindow_.OnClickPlusButton();
		scene.sellEquipNumWindow_.OnClickPlusButton();
		scene.sellEquipNumWindow_.OnClickOKButton();
		Host.Run(0.5f);
		// The selection sells for 100 gold, so money becomes 8500 + 100 = 8600 and row 1
		// disappears.
		Assert.Equal("100", panel.labelGetGold_.text);
		panel.OnClickButtonSell();
		scene.checkSellEquipNumWindow_.OnClickOKButton();
		Host.Run(1f);

		Assert.Equal((0, 8600), ((int)Row("fitment_list", 1)["volume"], (int)Server.State["user_status"]["money"]));
		Assert.Equal(("8600", "革の鎧"), (scene.labelGoldNow_.text, Item<CmpSelectSellEquipItem>("SelectSellEquipItem_0000").equipData_.master_.name_));
		Assert.Null(GameObject.Find("SelectSellEquipItem_0001"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ScrapCostsGoldAndGivesFoodByTheRatesAndARefusedScrapChangesNothing()
	{
		CmpSmithyScene scene = Open(m => m.OnClickButtonMaterialScrap());
		// Scrapping row 3 with two plus taps costs 20 gold and gives 100 food.
		Tap("SelectMaterialItem_0003");
		scene.scrapMaterialNumWindow_.OnClickPlusButton();
		scene.scrapMaterialNumWindow_.OnClickPlusButton();
		scene.scrapMaterialNumWindow_.OnClickOKButton();
		Host.Run(0.5f);
		Assert.Equal(("20", "100"), (scene.sceneMaterialScrap_.labelCostGold_.text, scene.sceneMaterialScrap_.labelGetFood_.text));
		scene.sceneMaterialScrap_.OnClickButtonScrap();

		// With only 10 gold on the server, the scrap is refused, and volume and food stay at 20
		// and 1200.
		Server.State["user_status"]["money"] = 10;
		scene.checkScrapMaterialNumWindow_.OnClickOKButton();
		Host.Run(1f);
		Assert.Equal((20, 1200), ((int)Row("material_list", 6)["volume"], (int)Server.State["user_status"]["food"]));
		// Money is restored before the dialog's retry, which then gives volume 18, gold 8500 − 20
		// = 8480 and food 1200 + 100 = 1300.
		Server.State["user_status"]["money"] = 8500;
		Object.FindObjectOfType<CmpUIDialog>().OnClickPositiveButton();
		Host.Run(1f);
		Assert.Equal((18, 8480, 1300), ((int)Row("material_list", 6)["volume"], (int)Server.State["user_status"]["money"], (int)Server.State["user_status"]["food"]));
		Assert.Equal(("8480", "1300", "0/18"), (scene.labelGoldNow_.text, scene.statusFoodBar_.transform.Find("label_now").GetComponent<UILabel>().text, Item<CmpSelectMaterialItem>("SelectMaterialItem_0003").labelNum_.text));
	}

	[Fact]
	public void ALongPressLocksTheMaterialAndALockedRowCannotBeSelected()
	{
		CmpSmithyScene scene = Open(m => m.OnClickButtonMaterialSell());
		// A two-second hold locks material 1 on the server, and the next short tap selects
		// nothing.
		Tap("SelectMaterialItem_0000", 2f);
		Assert.True((bool)Row("material_list", 1)["lock"]);
		Assert.True(Item<CmpSelectMaterialItem>("SelectMaterialItem_0000").frameLock_.activeSelf);
		Tap("SelectMaterialItem_0000");
		Assert.Null(scene.sellMaterialNumWindow_.materialData_);
		scene.OnClickBackButton();
		Assert.Equal(CmpSmithyScene.DrawType.TopMenu, scene.drawType_);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TenKindsSellAtOnceAndTheEleventhGivesTheLimitDialog()
	{
		// Seven more kinds, each with volume 4, give more than ten rows to choose from.
		for (int id = 7; id <= 13; id++)
		{
			Server.State["material_list"].AsArray().Add(new JsonObject { ["id"] = id, ["volume"] = 4, ["lock"] = false, ["sell_volume"] = 0, ["stock_volume"] = 0 });
		}
		CmpSmithyScene scene = Open(m => m.OnClickButtonMaterialSell());
		for (int i = 0; i < 11; i++)
		{
			// Row names are padded to four digits. Each of the first ten rows gets one plus and
			// OK; the eleventh is only tapped, which brings the limit dialog while the window
			// holds material 12.
			Tap("SelectMaterialItem_" + i.ToString("0000"));
			if (i < 10)
			{
				scene.sellMaterialNumWindow_.OnClickPlusButton();
				scene.sellMaterialNumWindow_.OnClickOKButton();
				Host.Run(0.5f);
			}
		}
		Assert.Equal("選択した種類の上限超過", Object.FindObjectOfType<CmpUIDialog>().titleLabel_.text);
		Assert.Equal(12, scene.sellMaterialNumWindow_.materialData_.master_.id_);

		scene.sceneMaterialSell_.OnClickButtonSell();
		scene.checkMaterialNumWindow_.OnClickOKButton();
		Host.Run(1f);
		// 素材は(価格×0.5)、売却専用の宝石は(価格×5)で売れる
		Assert.Equal(8500 + 5 + 4 + 250 + 2 + 3 + 2 + 4 + 5 + 15 + 6, (int)Server.State["user_status"]["money"]);
		// Material 1 drops to 11 with one sold; material 13 was never selected and keeps its 4.
		Assert.Equal((11, 1, 3, 4), ((int)Row("material_list", 1)["volume"], (int)Row("material_list", 1)["sell_volume"], (int)Row("material_list", 2)["sell_volume"], (int)Row("material_list", 13)["volume"]));
		Assert.Equal(3, (int)Row("material_list", 2)["stock_volume"]);
	}

	[Fact]
	public void TheFirstVisitPlaysTheSmithyStoryAndRecordsItAndBackLeavesForTheFacility()
	{
		// With the story unseen and no tap, the story plays. The loop clicks it forward for up to
		// 60 seconds until the server's tutorial_flag becomes 1.
		CmpSmithyScene scene = Open(null, false);
		CmpAdventureMain adv = Object.FindObjectOfType<CmpAdventureMain>();
		Assert.True(Host.RunUntil(() =>
		{
			if (adv != null) adv.OnClick();
			return (int)Server.State["user_status"]["tutorial_flag"] == 1;
		}, 60f));
		Assert.True(Singleton<UserDataManager>.instance.tutorial.Smithy);
		scene.OnClickBackButton();
		Host.Run(1f);
		Assert.Equal("FacilityScene", Application.loadedLevelName);
	}

	[Fact]
	public void TheSellWindowStopsAtTheCountTheGoldCapLeavesRoomFor()
	{
		// Gold starts 10 below the 20000 cap, so the plus button is hidden before the fourth tap.
		CmpSmithyScene scene = Open(m => m.OnClickButtonMaterialSell(), true, 20000 - 10);
		Tap("SelectMaterialItem_0000");
		for (int i = 0; i < 4; i++) scene.sellMaterialNumWindow_.OnClickPlusButton();
		Assert.False(scene.sellMaterialNumWindow_.objPlusButton_.activeSelf);
		scene.sellMaterialNumWindow_.OnClickOKButton();
		Host.Run(0.5f);
		// 素材1は5Gで売れ、上限まで10G
		Assert.Equal("10", scene.sceneMaterialSell_.labelGetGold_.text);
	}

	[Fact]
	public void AFailedStockLoadWaitsForItsRetryAndARestartLoadsAgain()
	{
		Singleton<UserDataManager>.instance.tutorial.SetInGame(TutorialManager.InGameType.Smithy, true);
		// WithServerDown makes GetMaterials fail while the scene loads, leaving it in the loading
		// state until the dialog's retry loads the stock.
		CmpSmithyScene scene = WithServerDown("GetMaterials", () =>
		{
			CmpSmithyScene smithy = LoadScene<CmpSmithyScene>("SmithyScene");
			Host.Run(2f);
			return smithy;
		});
		Assert.Equal(CmpSmithyScene.SceneState.SceneLoading, scene.sceneState_);
		Object.FindObjectOfType<CmpUIDialog>().OnClickPositiveButton();
		Assert.True(Host.RunUntil(() => scene.sceneState_ == CmpSmithyScene.SceneState.SceneMain, 5f));

		// Restarting loads the data again and must return to the main state within five seconds.
		scene.ReStartSmithyScene();
		Assert.True(Host.RunUntil(() => scene.sceneState_ == CmpSmithyScene.SceneState.SceneMain, 5f));
		Assert.Empty(Host.Errors);
	}
}
