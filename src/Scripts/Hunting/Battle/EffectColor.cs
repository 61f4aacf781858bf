/*
 * Maps an ability attribute to an effect colour for the animator integer parameter named by Param.
 * The conversion is a plain integer cast, so ColorType's order must match UnitParam.ATTRIBUTE's
 * underlying values.
 */
namespace Battle
{
	/// <summary>
	/// エフェクトの色. アニメーターのint型パラメーター(Param)に、アビリティの属性の色を入れる.
	/// </summary>
	public static class EffectColor
	{
		public static readonly string Param = "EffectColor";

		/// <summary>UnitParam.ATTRIBUTE順</summary>
		public enum ColorType
		{
			White,
			Red,
			Blue,
			Purple,
			Green,
			Orange,
			Yellow,
			Black,
		}

		public static ColorType GetColorType(UnitParam.ATTRIBUTE _attribute)
		{
			return (ColorType)(int)_attribute;
		}
	}
}
