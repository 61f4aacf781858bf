/*
 * Covers all four ABILITY_CATEGORY values, so indexing with any defined category finds a sprite
 * name in this shared static table.
 */
using System.Collections.Generic;

/// <summary>
/// アビリティの分類ごとのアイコン背景(スプライト名).
/// </summary>
public static class AbilityColor
{
	public static readonly Dictionary<AbilityParam.ABILITY_CATEGORY, string> abilitySpriteName_ = new Dictionary<AbilityParam.ABILITY_CATEGORY, string>
	{
		{ AbilityParam.ABILITY_CATEGORY.ATTACK, "ability_red" },
		{ AbilityParam.ABILITY_CATEGORY.MAGIC, "ability_blue" },
		{ AbilityParam.ABILITY_CATEGORY.SUPPORT, "ability_green" },
		{ AbilityParam.ABILITY_CATEGORY.PASSIVE, "ability_yellow" },
	};
}
