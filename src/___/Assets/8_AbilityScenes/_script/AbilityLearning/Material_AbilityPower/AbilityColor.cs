using System.Collections.Generic;

/// <summary>
/// アビリティの分類ごとのアイコン背景のスプライト名.
/// </summary>
public class AbilityColor
{
	public static readonly Dictionary<AbilityParam.ABILITY_CATEGORY, string> abilitySpriteName_ = new Dictionary<AbilityParam.ABILITY_CATEGORY, string>
	{
		{ AbilityParam.ABILITY_CATEGORY.ATTACK, "ability_base_attack" },
		{ AbilityParam.ABILITY_CATEGORY.MAGIC, "ability_base_magic" },
		{ AbilityParam.ABILITY_CATEGORY.SUPPORT, "ability_base_support" },
		{ AbilityParam.ABILITY_CATEGORY.PASSIVE, "ability_base_passive" },
	};
}
