/*
 * Tests the gacha scene, its result scene and the new-unit cut-in against the test server.
 * LoadGatsha sets the friend points and stones before loading the scene. Items collects every
 * CmpGatshaItem, or only the active ones for Shown. Draw taps a button and then Yes, and waits
 * until the scene changes or a dialog opens. Drawn finds the presents a draw added by comparing
 * the server's present list with the seed's. Result steps through one cut-in per drawn present in
 * that order, so the number of cut-ins must match the draws. The last test builds the cut-in on a
 * placeholder with its own rarity sprites.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class GatshaTest : GameTest
{
	/// <summary>The gacha top with the player's points and stones as Home leaves them.</summary>
	private static CmpGatshaSceneMain LoadGatsha()
	{
		// 350 points and 25 stones drive the cost labels and the on/off buttons that the tests
		// check.
		UserDataManager.instance.FriendPoint = 350;
		UserDataManager.instance.SpiritStone = 25;
		var scene = LoadScene<CmpGatshaSceneMain>("GatshaScene");
		Host.Run(1f);
		return scene;
	}

	private static CmpGatshaItem[] Items(bool shown = false)
	{
		// Host.AllObjects also yields inactive objects, so shown filters by activeInHierarchy to
		// keep only the items on the visible tab.
		return Host.AllObjects().Where(go => !shown || go.activeInHierarchy).SelectMany(go => go.GetComponents<CmpGatshaItem>()).ToArray();
	}

	private static CmpGatshaItem Item(string name) { return Items().First(i => i.gatshaData.name_ == name); }

	private static string[] Shown() { return Items(true).Select(i => i.gatshaData.name_).ToArray(); }

	/// <summary>Taps the item's draw button, then Yes on the confirmation window.</summary>
	private static CmpGatshaConfirmationWindow Draw(string name, string button)
	{
		// The button pressed is picked by the name of a new GameObject, such as Friend, Multiple
		// or One.
		Item(name).TapConfirmationButton(new GameObject(button));
		Host.Run(0.5f);
		var window = GameObject.Find("UI Root").GetComponentInChildren<CmpGatshaConfirmationWindow>();
		window.OnClickYesButton();
		// A successful draw loads the result scene, while a server refusal opens a dialog; waiting
		// for either avoids a fixed delay.
		Host.RunUntil(() => Application.loadedLevelName != "GatshaScene" || GameObject.Find("UI Root").GetComponentsInChildren<CmpUIDialog>().Length > 0, 5f);
		return window;
	}

	/// <summary>The presents the draws added after the seed's.</summary>
	private static JsonNode[] Drawn() { return Server.State["present_list"].AsArray().Skip(GameServer.GameServer.Seed()["present_list"].AsArray().Count).ToArray(); }

	/// <summary>Taps through the result's cut-ins, each of its drawn unit in turn, and returns the result rows.</summary>
	private static CmpGetUnitResultItem[] Result()
	{
		foreach (JsonNode present in Drawn())
		{
			// Three seconds lets each cut-in finish sliding in before its name is read.
			Host.Run(3f);
			CmpGetNewUnit cutIn = Object.FindObjectOfType<CmpGetNewUnit>();
			// The cut-in must show the name that MasterUnitData gives for the present's reward id.
			Assert.Equal(MasterUnitData.Load()[present["reward"]["id"].GetValue<int>()].name_, cutIn.label_unitName_.text);
			cutIn.CreateUnitInfo();
			Host.Run(0.5f);
			// Tapping the info panel ends this unit before the loop moves on to the next present.
			cutIn.TapInfoTouchPanel();
		}
		Host.Run(1f);
		return Object.FindObjectsOfType<CmpGetUnitResultItem>();
	}

	[Fact]
	public void ListDropsEndedGachasSplitsTabsAndPages()
	{
		CmpGatshaSceneMain scene = LoadGatsha();
		// 精霊ガチャ has the highest priority: its tab (Rare, the event gachas) opens first, sorted by sort_id
		Assert.Equal(new[] { "精霊ガチャ", "英雄ガチャ" }, Shown());
		UICenterOnChild center = scene.objMainWindow_.transform.Find("Scroll View/Grid").GetComponent<UICenterOnChild>();
		scene.TapRightArrow();
		// Paging right centers the second page, named 1, and the right arrow hides because there
		// is no further page.
		Assert.Equal("1", center.centeredObject.name);
		Assert.False(scene.cmpScrollArrow_.objRightArrow_.activeSelf);
		scene.TapLeftArrow();
		Assert.Equal("0", center.centeredObject.name);

		scene.TapTopTab(scene.objTopTabs_[0]);
		Assert.Equal(new[] { "友軍ガチャ" }, Shown());
		scene.TapTopTab(scene.objTopLimitTabs_[1]);
		Assert.Equal(new[] { "竜騎士ピックアップ", "銀狼ピックアップ" }, Shown());
		Assert.Equal("1", center.centeredObject.name);
		// 夏祭りガチャ has ended: no item, and the Limit tab has one page tab per gacha
		Assert.False(scene.objTopLimitTabs_[2].activeSelf);
		// Five items in all, counted across every tab including hidden ones.
		Assert.Equal(5, Items().Length);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FriendPointDrawSpendsThePointsAndSendsTheUnitsAsPresents()
	{
		CmpGatshaSceneMain scene = LoadGatsha();
		scene.TapTopTab(scene.objTopTabs_[0]);
		// 350 points at 100 a draw: 3 draws for 300
		Assert.Equal("(友軍P [ffff00]300P[-])", Item("友軍ガチャ").objPlayButton_.transform.Find("Friend/Multiple/NoneFirst/Cost").GetComponent<UILabel>().text);
		CmpGatshaConfirmationWindow window = Draw("友軍ガチャ", "Friend");
		Assert.Equal("友軍ガチャを3回引きますか？", window.messageLabel_.text);

		Assert.Equal("GatshaResultScene", Application.loadedLevelName);
		// 350 points at 100 a draw gives 3 draws for 300, leaving 50 both on the server and in
		// UserDataManager.
		Assert.Equal(50, Server.State["user_status"]["friend_point"].GetValue<int>());
		Assert.Equal(50, UserDataManager.instance.FriendPoint);
		Assert.Equal(3, Drawn().Length);
		Assert.All(Drawn(), p => Assert.Contains(p["reward"]["id"].GetValue<int>(), new[] { 1, 2, 3 }));
		// The Gatsha intent carries FirstTab 1, and going back from the result opens that tab
		// again.
		Assert.Equal(1, IntentManager.instance.getIntent("Gatsha").getInt("FirstTab", 0));

		// the result: three rows, none new (the player has units 1 to 3); back reopens the Normal tab
		Assert.Equal(3, Result().Count(row => !row.objNew_.activeSelf));
		((CmpGatshaResultSceneMain)Host.SceneScript).OnClickBackButton();
		Host.RunUntil(() => Application.loadedLevelName == "GatshaScene");
		Host.Run(1f);
		Assert.Equal(new[] { "友軍ガチャ" }, Shown());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StoneTenDrawIsOnlyOnWithEnoughStonesAndDrawsTen()
	{
		LoadGatsha();
		// 25 stones: the first ten of 精霊ガチャ (25) is on, the ten of 英雄ガチャ (50) is off
		Assert.Equal("gacha_on", Item("精霊ガチャ").objPlayButton_.transform.Find("Stone/Multiple").GetComponent<UISprite>().spriteName);
		Assert.Equal("gacha_off", Item("英雄ガチャ").objPlayButton_.transform.Find("Stone/Multiple").GetComponent<UISprite>().spriteName);
		Item("英雄ガチャ").TapConfirmationButton(new GameObject("Multiple"));
		Host.Step();
		var shortWindow = GameObject.Find("UI Root").GetComponentInChildren<CmpGatshaConfirmationWindow>();
		Assert.Equal("精霊石が足りません。", shortWindow.messageLabel_.text);
		Assert.False(shortWindow.yesButton_.activeSelf);
		shortWindow.OnClickNoButton();
		Host.Step();

		Draw("精霊ガチャ", "Multiple");
		Assert.Equal("GatshaResultScene", Application.loadedLevelName);
		// The first-ten price of 25 uses all 25 stones, and first_ten turns false on the server
		// once that price is spent.
		Assert.Equal(0, Server.State["user_status"]["sstone"].GetValue<int>());
		Assert.Equal(10, Drawn().Length);
		Assert.False(Server.State["gashapon_list"][1]["first_ten"].GetValue<bool>());
		// 竜騎士 (6), the one the player does not have, drawn more than once: new on its first row only
		CmpGetUnitResultItem[] rows = Result();
		int[] ids = rows.Select(row => row.unit.reward_.id_).ToArray();
		Assert.Equal(Drawn().Select(p => p["reward"]["id"].GetValue<int>()), ids);
		Assert.True(ids.Count(id => id == 6) > 1);
		// IndexOf gives the first row of unit 6, and that must be the only row with objNew_ on.
		Assert.Equal(new[] { System.Array.IndexOf(ids, 6) }, Enumerable.Range(0, 10).Where(i => rows[i].objNew_.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WebButtonsOpenTheirPagesAndADrawOutOfPeriodGoesHome()
	{
		CmpGatshaSceneMain scene = LoadGatsha();
		CustomWebView.WebViewDialogManager.Told.Clear();
		// Only the show entries in Told are compared, in tap order.
		foreach (string button in new[] { "Datail", "SPCMCode", "Other" }) Item("精霊ガチャ").TapWebButton(new GameObject(button));
		Assert.Equal(new[] { WEBVIEW.HtmlUrl.GATSHA_DETAIL, WEBVIEW.HtmlUrl.SPECIFIC_GOODS, WEBVIEW.HtmlUrl.FUND_SETTLEMENT },
			CustomWebView.WebViewDialogManager.Told.Where(t => t.StartsWith("show ")).Select(t => t.Split(' ')[1]));

		// 竜騎士ピックアップ is listed but starts later: the server answers 8003
		scene.TapTopTab(scene.objTopLimitTabs_[0]);
		Draw("竜騎士ピックアップ", "One");
		CmpUIDialog dialog = GameObject.Find("UI Root").GetComponentsInChildren<CmpUIDialog>().Single();
		Assert.Equal("現在このガチャの期間外です。", dialog.messageLabel_.text);
		Host.Run(0.5f);
		dialog.OnClickPositiveButton();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "HomeScene", 5f));
		// The refused draw costs nothing: the stones stay at 25 and no present is added.
		Assert.Equal(25, Server.State["user_status"]["sstone"].GetValue<int>());
		Assert.Empty(Drawn());
	}

	private static CmpGetNewUnit CutIn()
	{
		var cutIn = Host.CreatePlaceholder("GetNewUnit", GameObject.Find("UI Root").transform).AddComponent<CmpGetNewUnit>();
		// Seven sprites named rarity0 to rarity6, so the rarity the cut-in picks can be read from
		// the sprite's name.
		cutIn.realityPanel_ = Enumerable.Range(0, 7).Select(i => new Sprite { name = "rarity" + i }).ToArray();
		return cutIn;
	}

	private static int InfoWindows() { return GameObject.Find("UI Root").GetComponentsInChildren<CmpUnitInfoWindow>().Length; }

	[Fact]
	public void NewUnitSlidesInShowsItsNameAndOpensItsInfo()
	{
		new GameObject("UI Root");
		CmpGetNewUnit cutIn = CutIn();
		bool finished = false;
		cutIn.finished_delegate_ = () => finished = true;
		// A reward of type 1 with id 4 is the unit 銀狼 in MasterUnitData.
		var present = new API.PresentData(JsonData.Parse("{\"id\":1,\"reward\":{\"type\":1,\"id\":4,\"volume\":1},\"color\":[5]}"));
		cutIn.SetData(present, new Sprite { name = "unit_004_big" }, new Sprite { name = "unit_004_front" });
		Host.Step();
		// Right after SetData the sprite is still to the right of 340, and it slides to 340 over
		// the next frames.
		Assert.True(cutIn.unitSprite_.transform.localPosition.x > 340f);
		Host.Run(3f);
		// 銀狼 is SR: its name, speech and rarity show once the slide is over
		Assert.Equal(340f, cutIn.unitSprite_.transform.localPosition.x, 1);
		Assert.True(cutIn.label_unitName_.gameObject.activeSelf);
		Assert.Equal("銀狼", cutIn.label_unitName_.text);
		Assert.Equal("ウォォーン！", cutIn.label_serif_.text);
		Assert.Equal("rarity4", cutIn.label_rarity_.sprite2D.name);

		cutIn.CreateUnitInfo();
		Assert.Equal("銀狼", GameObject.Find("UI Root").GetComponentInChildren<CmpUnitInfoWindow>().nameLabel_.text);
		Host.Run(0.5f);
		cutIn.TapInfoTouchPanel();
		Host.Run(1f);
		// After its info closes, the gacha cut-in calls finished_delegate_ and destroys itself; a
		// destroyed object compares equal to null.
		Assert.True(finished && cutIn == null && InfoWindows() == 0);

		// after hunting: the speech comes from the unit's library, and the cut-in stays when its info closes
		UnitAsset asset = null;
		// UnitAsset.Load answers through its callback, where the big and front sprites are read
		// before SetData_Hunt uses the asset.
		UnitAsset.Load("unit_003", a => { asset = a; a.ReadBigSprite(); a.ReadFrontSprite(); });
		Host.RunUntil(() => asset != null);
		CmpGetNewUnit hunt = CutIn();
		hunt.SetData_Hunt(AllInOneUnitData.Parse(MasterUnitData.Load()[3]), asset);
		Host.Run(3f);
		Assert.Equal("森の風が味方してくれるわ。", hunt.label_serif_.text);
		hunt.CreateUnitInfo_Hunt();
		Assert.Equal(1, InfoWindows());
		Host.Run(0.5f);
		hunt.TapInfoTouchPanel();
		Host.Run(1f);
		// The hunt cut-in stays after its info closes, unlike the gacha one above.
		Assert.True(hunt != null && InfoWindows() == 0);

		var item = Host.CreatePlaceholder("ResultItem", null).AddComponent<CmpGetUnitResultItem>();
		// true marks the row as new, which turns objNew_ on, and the row keeps the very same
		// present object.
		item.SetData(new Sprite { name = "unit_004_icon" }, true, present, "rare_sr", MasterUnitData.Load()[4]);
		Assert.True(item.objNew_.activeSelf);
		Assert.Equal("rare_sr", item.rarity_.spriteName);
		Assert.Same(present, item.unit);
		Assert.Empty(Host.Errors);
	}
}
