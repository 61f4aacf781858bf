/*
 * Drives the unit strengthen execution scene through its public tap handlers against a simulated
 * server. It then checks labels, windows, server state and gold. Each scenario goes through Load,
 * which puts the base and material units into the "UnitStrengthen" intent and sets the player's
 * gold before the scene loads. Units come either from the server's unit_list, so the server holds
 * the same records the request names, or are built from JSON for the exp and cap cases. Every test
 * ends by requiring that Host logged no errors.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class UnitStrengthenTest : GameTest
{
	/// <summary>What the unit-select scenes (not in the tree) and Home leave before UnitStrengthenExeScene, then the scene.</summary>
	private static CmpUnitStrengthenExeSceneMain Load(AllInOneUnitData _base, AllInOneUnitData[] _materials, int _gold = 8500)
	{
		// Maps the scene name to the unit-strengthen script type, so LoadScene attaches that
		// component; WithNoBaseUnitPutTheSceneStartsEmpty repeats this mapping because it skips
		// Load.
		Host.SceneScripts["UnitStrengthenExeScene"] = typeof(CmpUnitStrengthenExeUnitSceneMain);
		var intent = new IntentManager.Intent();
		intent.putObject("BaseUnitData", _base);
		intent.putObject("MaterialUnitData", _materials);
		IntentManager.instance.putIntent("UnitStrengthen", intent);
		// Only the client's gold is set here; the server's money comes from Server.State, which
		// ShortOfGoldOpensTheGoldLackWindow changes separately to get a refusal from the server.
		UserDataManager.instance.MaxGold = 20000;
		UserDataManager.instance.Gold = _gold;
		CmpUnitStrengthenExeSceneMain main = LoadScene<CmpUnitStrengthenExeUnitSceneMain>("UnitStrengthenExeScene").cmpExeMain_;
		// One simulated second lets the scene finish its start-up before the caller reads labels.
		Host.Run(1f);
		return main;
	}

	private static AllInOneUnitData Unit(int _id)
	{
		// Copies the unit_list entry with this id as JSON, so the client unit matches the server
		// record; First throws if the id is absent.
		return AllInOneUnitData.Parse(new API.UnitData(JsonData.Parse(Server.State["unit_list"].AsArray().First(u => (int)u["id"] == _id).ToJsonString())));
	}

	private static AllInOneUnitData Unit(int _unitId, int _exp)
	{
		// Every unit built here has id 9, level 1, cap 20 and color 1; only unit_id and exp vary.
		return AllInOneUnitData.Parse(new API.UnitData(JsonData.Parse("{\"id\":9,\"unit_id\":" + _unitId + ",\"lv\":1,\"exp\":" + _exp + ",\"lv_cap\":20,\"color\":[1]}")));
	}

	private static string Label(Component _parent, string _path) { return _parent.transform.Find(_path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Returns null once the id is gone, which the tests use to tell that a material unit was
	/// consumed.
	/// </summary>
	private static JsonNode ServerUnit(int _id) { return Server.State["unit_list"].AsArray().FirstOrDefault(u => (int)u["id"] == _id); }

	[Fact]
	public void StrengthenWithTwoMaterialUnits()
	{
		CmpUnitStrengthenExeSceneMain main = Load(Unit(2), new[] { Unit(6), Unit(3) });
		Assert.Equal(new[] { "見習い剣士", "人間", "Lv.5/20", "0/50 exp" }, new[] { main.cmpBaseUnit_.name_.text, main.cmpBaseUnit_.type_.text, Label(main.cmpBaseUnit_.objNowLevel_.transform, "Level"), Label(main.cmpBaseUnit_.objNowLevel_.transform, "ExpText") });
		Assert.Equal("Lv.6/45", Label(main.cmpBaseUnit_.objAfterLevel_.transform, "Level"));
		Assert.Equal("520", main.label_cost_.text);
		// Sorting material slots by object name gives a stable order; only the first two are
		// compared.
		var slots = Object.FindObjectsOfType<CmpUnitStrengthenExeUnitItem>().Where(i => i.name.StartsWith("Material")).OrderBy(i => i.name).ToArray();
		Assert.Equal(new[] { "attribute_7", "attribute_4" }, slots.Take(2).Select(i => i.sprite_attribute_.spriteName));
		Assert.Equal(new[] { Color.white, Color.gray }, slots.Take(2).Select(i => i.sprite_attribute_.color));

		main.TapGoStrengthen();
		Host.Run(1f);
		Assert.Equal(2, main.confirmationWindow_.parent_materialUnit_.GetComponentsInChildren<CmpUnitStrengthenExeUnitItem>().Length);
		main.confirmationWindow_.TapYesButton();
		Assert.True(Host.RunUntil(() => main.changeColorWindow_.state_ == CmpUIWindow.State.View, 5f));
		Assert.Equal("attribute_7", main.changeColorWindow_.spriteAfterAttribute_.spriteName);
		Assert.Equal("{\"id\":2,\"unit_id\":2,\"lv\":6,\"exp\":203,\"lv_cap\":45,\"color\":[7]}", ServerUnit(2).ToJsonString());
		Assert.True(ServerUnit(3) == null && ServerUnit(6) == null);
		// The 8500 starting gold minus the 520 cost shown before the tap gives 7980, on the server
		// and in UserDataManager alike.
		Assert.Equal(7980, (int)Server.State["user_status"]["money"]);
		Assert.Equal(7980, UserDataManager.instance.Gold);
		// After success the now-level shows what was the after-level, and the cost label drops to
		// 0.
		Assert.Equal("Lv.6/45", Label(main.cmpBaseUnit_.objNowLevel_.transform, "Level"));
		Assert.Equal("0", main.label_cost_.text);

		main.TapBackButton();
		Host.Run(1f);
		// After a strengthen, back leads to UnitStrengthenScene; with no materials, further down,
		// it leads to UnitStrengthenUnitSelectScene instead.
		Assert.Equal("UnitStrengthenScene", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShortOfGoldOpensTheGoldLackWindow()
	{
		CmpUnitStrengthenExeSceneMain main = Load(Unit(2), new[] { Unit(6), Unit(3) }, 500);
		main.TapGoStrengthen();
		Host.Run(1f);
		// With 500 gold against the 520 cost, the lack label reads 520 − 500 = 20, and the
		// confirmation window stays closed.
		Assert.Equal("20", GameObject.Find("UI Root").GetComponentInChildren<CmpUIGoldLackWindow>().lackLabel_.text);
		Assert.Equal(CmpUIWindow.State.Close, main.confirmationWindow_.state_);

		// the server's own check (7013): nothing is spent
		Server.State["user_status"]["money"] = 500;
		// Load resets the client's gold to 8500, so the client check passes and only the server,
		// holding 500, refuses; unit 3 stays on the server and the client gold is unchanged.
		main = Load(Unit(2), new[] { Unit(6), Unit(3) });
		main.TapGoStrengthen();
		main.confirmationWindow_.TapYesButton();
		Assert.True(Host.RunUntil(() => GameObject.Find("UI Root").GetComponentInChildren<CmpUIGoldLackWindow>() != null, 5f));
		Assert.NotNull(ServerUnit(3));
		Assert.Equal(8500, UserDataManager.instance.Gold);

		// no materials: a cost of 0 does nothing, and back goes to the unit select
		main = Load(Unit(2), new AllInOneUnitData[0]);
		// With an empty material array the tap opens no confirmation window.
		main.TapGoStrengthen();
		Host.Run(1f);
		Assert.Equal(CmpUIWindow.State.Close, main.confirmationWindow_.state_);
		main.TapBackButton();
		Host.Run(1f);
		Assert.Equal("UnitStrengthenUnitSelectScene", Application.loadedLevelName);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1, 1000000, "Lv.45/45")]	// +25 a same unit; the level stops at the cap
	[InlineData(4, 0, "Lv.8/100")]			// the cap is at most 100
	public void AfterLevelFollowsTheExpUpToTheRaisedCap(int _sameUnits, int _otherExp, string _after)
	{
		// Builds _sameUnits level-1 units with unit_id 2, the same unit_id as the base from
		// Unit(2), followed by one unit_id-3 unit carrying _otherExp.
		AllInOneUnitData[] materials = Enumerable.Range(0, _sameUnits).Select(i => Unit(2, 0)).Append(Unit(3, _otherExp)).ToArray();
		CmpUnitStrengthenExeSceneMain main = Load(Unit(2), materials);
		Assert.Equal(_after, Label(main.cmpBaseUnit_.objAfterLevel_.transform, "Level"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnitListRowTapOpensTheUnitWindowButALongPressDoesNot()
	{
		CmpUnitStrengthenSceneMain scene = LoadScene<CmpUnitStrengthenSceneMain>("UnitStrengthenScene");
		Host.Run(1f);
		Assert.Equal(6, scene.grid_.GetComponentsInChildren<CmpUnitItem>().Length);
		GameObject row = GameObject.Find("Unit_1");
		// Held for two simulated seconds before release, the press counts as long and leaves the
		// info window's name empty; the immediate press and release below fills it.
		UICamera.Notify(row, "OnPress", true);
		Host.Run(2f);
		UICamera.Notify(row, "OnPress", false);
		Assert.Equal(string.Empty, scene.unitInfoWindow_.nameLabel_.text);
		UICamera.Notify(row, "OnPress", true);
		UICamera.Notify(row, "OnPress", false);
		Assert.Equal(new[] { "冒険者", "Lv 10/40" }, new[] { scene.unitInfoWindow_.nameLabel_.text, scene.unitInfoWindow_.levelLabel_.text });
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WithNoBaseUnitPutTheSceneStartsEmpty()
	{
		Host.SceneScripts["UnitStrengthenExeScene"] = typeof(CmpUnitStrengthenExeUnitSceneMain);
		CmpUnitStrengthenExeSceneMain main = LoadScene<CmpUnitStrengthenExeUnitSceneMain>("UnitStrengthenExeScene").cmpExeMain_;
		Host.Run(1f);
		// This test puts no intent, so the scene must load with no base unit and still log no
		// errors.
		Assert.Null(main.baseUnit);
		Assert.Empty(Host.Errors);
	}
}
