/*
 * Drives the present box scene against the server state: paging and tab counts, receiving unit
 * presents within the free unit slots, eating and dismantling unit presents, and listing units
 * whose images fail to load. Load runs the host for a second so the first page is built. Window
 * runs the host before looking up a popup, so a window opened by the preceding tap exists by then.
 * Server.State is edited before or during a test to set up each case.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class PresentBoxTest : GameTest
{
	private static CmpPresentBoxSceneMain Load()
	{
		CmpPresentBoxSceneMain scene = LoadScene<CmpPresentBoxSceneMain>("PresentBoxScene");
		Host.Run(1f);
		return scene;
	}

	private static int[] PageIds(CmpPresentBoxSceneMain scene)
	{
		// Ids of the presents on the page currently shown, in display order.
		return scene.scrollView_.GetPageItem().Select(item => item.presentData.id_).ToArray();
	}

	private static int[] Ids(string key)
	{
		return Server.State[key].AsArray().Select(p => p["id"].GetValue<int>()).ToArray();
	}

	private static T Window<T>() where T : Object
	{
		Host.Run(1f);
		// FindObjectOfType returns null when no window of that type is open.
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void PagesSplitEachServerPageInTwo()
	{
		CmpPresentBoxSceneMain scene = Load();
		// Pages hold five presents each, so the twelve unit presents make three pages and the
		// counter reads "1/3".
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PageIds(scene));
		Assert.Equal("1/3", scene.label_page_.text);
		Assert.Equal(new[] { "12", "6", "6" }, new[] { "Unit", "Exchange", "Other" }.Select(tab => scene.topTab_.transform.Find(tab).GetComponent<CmpPresentBoxTopTabNotification>().label_value.text));
		scene.TapNextPage();
		Host.Run(1f);
		Assert.Equal(new[] { 6, 7, 8, 9, 10 }, PageIds(scene));
		scene.TapNextPage();
		Host.Run(1f);
		Assert.Equal(new[] { 11, 12 }, PageIds(scene));
		Assert.Equal("3/3", scene.label_page_.text);

		scene.TapTopTab(1);
		Host.Run(1f);
		// On tab 1, only present 14 shows the over-cap marker.
		Assert.Equal(new[] { 14 }, scene.scrollView_.GetPageItem().Where(item => item.label_overCap_.gameObject.activeSelf).Select(item => item.presentData.id_));
		JsonArray box = Server.State["present_list"].AsArray();
		// The matches are copied with ToList before any is removed, because removing from the
		// JsonArray while it is being enumerated would break the loop. Dropping every reward of
		// type 4 or above leaves tab 2 empty, so the empty text shows.
		foreach (JsonNode present in box.Where(p => p["reward"]["type"].GetValue<int>() >= 4).ToList()) box.Remove(present);
		scene.TapTopTab(2);
		Host.Run(1f);
		Assert.Empty(PageIds(scene));
		Assert.Equal("アイテムはありません", scene.scrollView_.presentNoneText_.GetComponent<UILabel>().text);
		scene.TapHistoryTab();
		Host.Run(1f);
		Assert.Equal(new[] { 101, 102 }, PageIds(scene));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReceivedPresentsLeaveTheBoxWithinTheFreeSlots()
	{
		// With 8 unit slots and six units held, only two presents fit. The confirmation therefore
		// shows the error text and marks the first two icons.
		Server.State["user_status"]["ownunit_max"] = 8;
		CmpPresentBoxSceneMain scene = Load();
		scene.scrollView_.GetPageItem()[0].TapCheckBox(true);
		scene.TapExeButton();
		CmpPresentBoxGetConfirmationWindow window = Window<CmpPresentBoxGetConfirmationWindow>();
		Assert.True(window.objErrorText_.activeSelf);
		Assert.Equal(new[] { true, true, false, false }, window.GetComponentsInChildren<CmpPresentItemIcon>().Select(icon => icon.unitMax_.gameObject.activeSelf));
		window.TapYesButton();
		Host.Run(1f);
		// Presents 2 and 3 leave the box; the two units past the first six in unit_list are the
		// ones added, both unit 6.
		Assert.Equal(new[] { 1, 4, 5 }, Ids("present_list").Take(3));
		Assert.Equal(new[] { 6, 6 }, Server.State["unit_list"].AsArray().Skip(6).Select(u => u["unit_id"].GetValue<int>()));
		Assert.Equal(new[] { 1, 4, 5, 6, 7 }, PageIds(scene));
		// The rebuilt page shows no ticked rows.
		Assert.False(scene.scrollView_.GetPageItem()[0].check_.activeSelf);

		scene.TapTopTab(2);
		Host.Run(1f);
		// Running the tab-2 receive leaves only presents 20 and 24 listed and raises money, food,
		// stones and friend points to the totals checked below.
		scene.TapExeButton();
		Host.Run(1f);
		Assert.Equal(new[] { 20, 24 }, PageIds(scene));
		JsonNode status = Server.State["user_status"];
		Assert.Equal(new[] { 9500, 1700, 35, 450 }, new[] { "money", "food", "sstone", "friend_point" }.Select(key => status[key].GetValue<int>()));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EatenUnitsRaiseThePowerAndLearnAbilities()
	{
		CmpPresentBoxSceneMain scene = Load();
		// The first try on sub-tab 1 costs more gold than is held, so the gold-lack window reports
		// 500 short and no present is used up.
		scene.TapSubTab(1);
		scene.TapExeButton();
		Window<CmpPresentBoxEatConfirmationWindow>().TapYesButton();
		Assert.Equal("500", Window<CmpUIGoldLackWindow>().lackLabel_.text);
		Assert.Equal(24, Ids("present_list").Length);

		// Unticking the first row lowers the cost to 7000, and 8500 − 7000 leaves the 1500 checked
		// below.
		scene.scrollView_.GetPageItem()[0].TapCheckBox(false);
		scene.TapExeButton();
		CmpPresentBoxEatConfirmationWindow window = Window<CmpPresentBoxEatConfirmationWindow>();
		Assert.Equal("7000", window.windowUISprite_.transform.Find("Cost/Value").GetComponent<UILabel>().text);
		window.TapYesButton();
		CmpMaterialPowerItem[] powers = Window<CmpPresentBoxEatResultWindow>().GetComponentsInChildren<CmpMaterialPowerItem>();
		Assert.Equal(new[] { "29", "32", "7" }, powers.Select(item => item.label_numMaterial_.text));
		Assert.Equal(new[] { 1, 2 }, Ids("ability_list"));
		Assert.Equal(1500, Server.State["user_status"]["money"].GetValue<int>());
		// Eaten presents move to the history, newest first, ahead of the older entry 101.
		Assert.Equal(new[] { 5, 4, 3, 2, 101 }, Ids("present_history").Take(5));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DismantledUnitsBecomeMaterials()
	{
		CmpPresentBoxSceneMain scene = Load();
		scene.TapNextPage();
		Host.Run(1f);
		// Sub-tab 2 on page 2 dismantles that page's five unit presents. This costs 550 gold and
		// leaves 12 − 5 = 7 of ids 1 to 12 in the box.
		scene.TapSubTab(2);
		scene.TapExeButton();
		Window<CmpPresentBoxEatConfirmationWindow>().TapYesButton();
		CmpPresentItemIcon[] icons = Window<CmpPresentBoxMaterialResultWindow>().GetComponentsInChildren<CmpPresentItemIcon>();
		Assert.Equal(new[] { "鉄鉱石×2", "獣の皮×3", "薬草×2", "竜の鱗×1" }, icons.Select(icon => icon.label_name_.text + icon.label_num_.text));
		Assert.Equal(new[] { 14, 8, 0, 3, 3, 22, 2 }, Server.State["material_list"].AsArray().Select(m => m["volume"].GetValue<int>()));
		Assert.Equal(8500 - 550, Server.State["user_status"]["money"].GetValue<int>());
		Assert.Equal(7, Ids("present_list").Count(id => id <= 12));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnitPresentsWhoseImagesFailToLoadAreListedWithoutThem()
	{
		// Every bundle path containing "/unit/" is treated as missing, and the list must still
		// page the same way without errors.
		AssetBundle.Missing.Add("/unit/");
		CmpPresentBoxSceneMain scene = Load();
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, PageIds(scene));
		Assert.Equal("1/3", scene.label_page_.text);
		Assert.Empty(Host.Errors);
	}
}
