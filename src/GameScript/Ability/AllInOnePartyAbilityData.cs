/*
 * Wraps learned party ability ids with their master rows.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 覚えているパーティアビリティ.
/// </summary>
public partial class AllInOnePartyAbilityData
{
	public MasterPartyAbilityData master_;

	/// <summary>アビリティIDの列から作る. マスターに無いIDは除く.</summary>
	public static AllInOnePartyAbilityData[] Parse(int[] _ids)
	{
		Dictionary<int, MasterPartyAbilityData> master = MasterPartyAbilityData.Load();
		// A null array counts as empty, and ids missing from the master are dropped while
		// duplicates are kept: [3, 99, 3] with 99 unknown gives two entries for 3.
		return (_ids ?? new int[0]).Where(master.ContainsKey).Select(id => new AllInOnePartyAbilityData { master_ = master[id] }).ToArray();
	}

	public static AllInOnePartyAbilityData[] Parse(API.AbilityData[] _abilities)
	{
		return Parse(_abilities.Select(ability => ability.id_).ToArray());
	}
}
