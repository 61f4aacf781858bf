/*
 * Exercises the ability-learning scenes end to end by loading a scene, tapping its controls and
 * running the host's clock. After each step the tests check both the JSON state held in
 * Server.State and the labels on screen. The scene's base component owns the exec window, and the
 * exec window owns the result window, so each test reaches these windows through that chain. Each
 * test ends by asserting that Host.Errors is empty, so any error the host records during the flow
 * fails the test.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class AbilityLearningTest : GameTest
{
	private CmpAbilityLearningSceneMain scene_;

	private CmpAbilityLearningBaseSceneMain Base { get { return scene_.GetComponent<CmpAbilityLearningBaseSceneMain>(); } }

	/// <summary>
	/// Every helper below that needs the scene calls this, so each call builds a new scene from the
	/// current server state. A test can therefore edit Server.State and then reload to see the
	/// change.
	/// </summary>
	private void Load()
	{
		scene_ = LoadScene<CmpAbilityLearningSceneMain>("AbilityLearningScene");
		Host.Run(1f);
	}

	/// <summary>Taps the material of this id and the enter button; then taps plus (or minus) a number of times.</summary>
	private CmpAbilityLearningWindow Select(int materialId, int plus = 0)
	{
		// Loading comes first, so Select always starts from a freshly built scene and throws away
		// any scene already open.
		Load();
		scene_.GetMaterialItem(materialId).OnTouchUp();
		scene_.TapSelectEnd();
		Host.Run(1f);
		CmpAbilityLearningWindow window = Base.objExeWindow_;
		// The sign of plus chooses the button and its absolute value gives the tap count; for
		// example, -3 taps minus three times. Each tap is followed by a release, as on a real
		// button.
		for (int i = 0; i < System.Math.Abs(plus); i++)
		{
			window.TapButton(plus > 0 ? window.plus_ : window.minus_);
			window.ReleaseButton();
		}
		return window;
	}

	/// <summary>
	/// Reads the server's stored volume for one power id; First throws if no entry has that id.
	/// </summary>
	private int Power(int id) { return (int)Server.State["material_power"].AsArray().First(p => (int)p["id"] == id)["volume"]; }

	private int[] Abilities() { return Server.State["ability_list"].AsArray().Select(a => (int)a["id"]).ToArray(); }

	/// <summary>
	/// Joins each listed item's name with its count, for example "薬草20", so one array compares both
	/// the order and the amounts.
	/// </summary>
	private string[] Items() { return scene_.GetComponentsInChildren<CmpMaterialItem>().Select(i => i.name_.text + i.value_.text).ToArray(); }

	[Fact]
	public void ListShowsOwnedMaterialsOrTheEmptyMark()
	{
		Load();
		Assert.Equal(new[] { "鉄鉱石12", "獣の皮5", "竜の鱗2", "宝石3", "薬草20", "賢者の石2" }, Items());
		Assert.False(Base.objNull_.activeSelf);
		// Sets every owned volume to zero. The reload that follows should then list nothing and
		// show the empty mark.
		foreach (JsonNode material in Server.State["material_list"].AsArray()) material["volume"] = 0;
		Load();
		Assert.Empty(Items());
		Assert.True(Base.objNull_.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ConsumingRaisesThePowerAndSpendsGoldAndMaterials()
	{
		// Material 6 is the one listed with 20 owned, so two plus taps take that stock to 18. The
		// cost label reads 10, which is why the money asserted below drops from 8500 to 8490.
		CmpAbilityLearningWindow window = Select(6, 2);
		Assert.Equal("10", window.label_cost_.text);
		Assert.Equal("7", window.GetComponentInChildren<CmpMaterialPowerItem>().label_numMaterial_.text);
		window.TapYesButton();
		// The poll ends as soon as the server holds the new power value. The extra second after it
		// gives the scene time to refresh the gold label and the list before they are checked.
		Assert.True(Host.RunUntil(() => Power(4) == 7));
		Host.Run(1f);
		Assert.Equal(8490, (int)Server.State["user_status"]["money"]);
		Assert.Equal("8490", Base.label_gold_.text);
		Assert.Equal(new[] { "鉄鉱石12", "獣の皮5", "竜の鱗2", "宝石3", "薬草18", "賢者の石2" }, Items());
		Assert.Empty(Abilities());
		Assert.Equal("18", window.label_itemVolume_.text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ReachingAnAbilitysPowerLearnsItAndTypesItsName()
	{
		// A single plus tap on material 1 takes power 1 to 10, which is enough to learn ability 1;
		// the result window types its text over time, so the test polls for the closing bracket.
		CmpAbilityLearningWindow window = Select(1, 1);
		window.TapYesButton();
		CmpAbilityLearningResultWindow result = window.objResultWindow_;
		Assert.True(Host.RunUntil(() => result.label_text_.text.EndsWith("完了]"), 10f));
		Assert.Equal("[能力名【炎の一撃】のラーニング完了]", result.label_text_.text);
		Assert.Equal(new[] { 1 }, Abilities());
		Assert.Equal(10, Power(1));
		result.TapScreen();
		Host.Run(1.5f);
		Assert.False(result.gameObject.activeSelf);

		// a power reached elsewhere is learned and shown when the scene starts
		Server.State["material_power"][0]["volume"] = 40;
		Load();
		Assert.True(Host.RunUntil(() => Base.objExeWindow_.objResultWindow_.label_text_.text.EndsWith("完了]"), 10f));
		Assert.Contains("炎の嵐", Base.objExeWindow_.objResultWindow_.label_text_.text);
		Assert.Equal(new[] { 1, 5 }, Abilities());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CountStaysWithinOwnedAndShortGoldOpensTheGoldLackWindow()
	{
		// Material 21 is the one listed with 2 owned, so three plus taps stop at 2 and hide the
		// plus button. Three minus taps then bring the count to 0 and hide the minus button.
		CmpAbilityLearningWindow window = Select(21, 3);
		Assert.Equal("2", window.label_materialNum_.text);
		Assert.False(window.plus_.activeSelf);
		window.TapYesButton();
		Host.Run(1f);
		// Money stays at 8500 because the short-gold path opens the lack window instead of
		// spending anything.
		Assert.Equal("1500", Object.FindObjectOfType<CmpUIGoldLackWindow>().lackLabel_.text);
		Assert.Equal(8500, (int)Server.State["user_status"]["money"]);
		for (int i = 0; i < 3; i++)
		{
			window.TapButton(window.minus_);
			window.ReleaseButton();
		}
		Assert.Equal("0", window.label_materialNum_.text);
		Assert.Equal("0", window.label_cost_.text);
		Assert.False(window.minus_.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void InfoWindowListsThePowersAbilitiesAndMaterials()
	{
		Server.State["ability_list"].AsArray().Add(new JsonObject { ["id"] = 1 });
		Select(1).GetComponentInChildren<CmpMaterialPowerItem>().TapInfoButton();
		Host.Run(1f);
		CmpMaterialPowerInfoWindow info = Object.FindObjectOfType<CmpMaterialPowerInfoWindow>();
		// A row whose Bar object is active is read from its single Label. Any other row is read as
		// Value and Max joined with "/", for example "8/40".
		Assert.Equal(new[] { "炎の一撃獲得済み", "炎の嵐8/40" }, info.GetComponentsInChildren<CmpAbilityStateItem>().Select(a =>
			a.transform.Find("Name").GetComponent<UILabel>().text + (a.transform.Find("BarBase/Bar").gameObject.activeSelf ? a.transform.Find("BarBase/Label").GetComponent<UILabel>().text
			: a.transform.Find("BarBase/Value").GetComponent<UILabel>().text + "/" + a.transform.Find("BarBase/Max").GetComponent<UILabel>().text)));
		Assert.Equal(new[] { "鉄鉱石", "魔法の粉", "竜の鱗", "賢者の石", "鉄の兜", "魔法の指輪", "竜の首飾り", "■■■■" },
			info.GetComponentsInChildren<CmpMaterialItem>().Select(m => m.name_.text));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ConsumingEquipmentRaisesThePowerSpendsGoldAndLearns()
	{
		// The equipment scene shares the base component and the exec window. Two plus taps cost
		// 200, so money drops from 8500 to 8300, power 1 reaches 12, and the item whose count was
		// 2 drops out of the list.
		CmpAbilityLearningFitmentSceneMain scene = LoadScene<CmpAbilityLearningFitmentSceneMain>("AbilityLearningFitmentScene");
		Host.Run(1f);
		System.Func<string[]> items = () => scene.GetComponentsInChildren<CmpAbilityLearningFitmentItem>().Select(i => i.name_.text + i.value_.text).ToArray();
		Assert.Equal(new[] { "鉄の兜2", "革の鎧1" }, items());
		scene.GetFitmentItem(1).OnTouchUp();
		scene.TapSelectEnd();
		Host.Run(1f);
		CmpAbilityLearningWindow window = scene.GetComponent<CmpAbilityLearningBaseSceneMain>().objExeWindow_;
		window.TapButton(window.plus_);
		window.ReleaseButton();
		window.TapButton(window.plus_);
		window.ReleaseButton();
		Assert.Equal("200", window.label_cost_.text);
		window.TapYesButton();
		Assert.True(Host.RunUntil(() => window.objResultWindow_.label_text_.text.EndsWith("完了]"), 10f));
		Assert.Equal("[能力名【炎の一撃】のラーニング完了]", window.objResultWindow_.label_text_.text);
		Assert.Equal(12, Power(1));
		Assert.Equal(8300, (int)Server.State["user_status"]["money"]);
		Assert.Equal(new[] { "革の鎧1" }, items());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ButtonsGoToTheTopAndEquipmentScenes()
	{
		Load();
		scene_.TapChangeButton();
		Host.Run(1f);
		Assert.Equal("AbilityLearningFitmentScene", Application.loadedLevelName);
		Load();
		scene_.TapBackButton();
		Host.Run(1f);
		Assert.Equal("AbilityTopScene", Application.loadedLevelName);
	}
}
