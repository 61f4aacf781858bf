/// <summary>
/// ユニットのパラメータの種類.
/// </summary>
public class UnitParam
{
	/// <summary>レア度(順に高い)</summary>
	public enum UNIT_RARITY
	{
		/// <summary>
		/// Declared from lowest to highest, so comparing the underlying values (N is 0) orders
		/// rarities.
		/// </summary>
		N,
		N_PLUS,
		R,
		R_PLUS,
		SR,
		SSR,
		LE,
	}

	/// <summary>属性(色)</summary>
	public enum ATTRIBUTE
	{
		NONE = 0,
		RED,
		BLUE,
		PURPLE,
		GREEN,
		ORANGE,
		YELLOW,
		BLACK,
	}

	/// <summary>種族</summary>
	public enum SPECIES
	{
		/// <summary>
		/// Numbering starts at 1, so zero is not a species.
		/// </summary>
		HUMAN = 1,
		DEMIHUMAN,
		BEAST,
	}
}
