/*
 * Checks that the war info windows fill their labels and sprites from a TerritoryBaseEnemyData and
 * from plain cost values. The award window is assembled in code with three panels built by Panel.
 * The NPC and cost components are added to placeholder objects, and the NPC window is fed the same
 * boss.
 */
using UnityEngine;
using Xunit;

public class WarInfoPanelTest : GameTest
{
	private static CmpWindowAwardPanel Panel(Transform parent)
	{
		// Builds the child layout the panel looks up: a frame holding an icon sprite and a
		// label_award_value label.
		var panel = new GameObject("AwardPanel");
		panel.transform.SetParent(parent, false);
		var frame = new GameObject("frame");
		frame.transform.SetParent(panel.transform, false);
		new GameObject("icon", typeof(UISprite)).transform.SetParent(frame.transform, false);
		new GameObject("label_award_value", typeof(UILabel)).transform.SetParent(frame.transform, false);
		return panel.AddComponent<CmpWindowAwardPanel>();
	}

	[Fact]
	public void PanelsShowTheRewardsAndTheBossName()
	{
		var root = new GameObject("AwardInfo");
		// The root stays inactive while the component is added and its panel list is assigned, so
		// Awake and OnEnable run only at SetActive(true), once the list exists.
		root.SetActive(false);
		CmpWindowAwardInfo award = root.AddComponent<CmpWindowAwardInfo>();
		award.cmpWindowAwardPanelList = new[] { Panel(root.transform), Panel(root.transform), Panel(root.transform) };
		root.SetActive(true);
		var boss = new TerritoryBaseEnemyData { name_ = "黒竜", rewordFood_ = 120, rewordGold_ = 3000, rewordMaterial_ = 4 };
		award.SetAward(boss);

		// Panels show food, gold and material in that order, and each value is prefixed with ×.
		string[] icons = { "icon_parts2", "icon_parts3", "icon_parts7" };
		string[] values = { "×120", "×3000", "×4" };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(icons[i], award.cmpWindowAwardPanelList[i].GetComponentInChildren<UISprite>().spriteName);
			Assert.Equal(values[i], award.cmpWindowAwardPanelList[i].GetComponentInChildren<UILabel>().text);
		}

		CmpWindowNpcInfo npc = Host.CreatePlaceholder("NpcInfo", null).AddComponent<CmpWindowNpcInfo>();
		npc.SetNpcData(boss);
		Assert.Equal("黒竜", npc.labelBossName_.text);
		CmpWindowCostInfo cost = Host.CreatePlaceholder("CostInfo", null).AddComponent<CmpWindowCostInfo>();
		cost.SetFoodValue(30);
		cost.SetGoldValue(500);
		Assert.Equal("30", cost.labelFoodValue_.text);
		Assert.Equal("500", cost.labelGoldValue_.text);
		Assert.Empty(Host.Errors);
	}
}
