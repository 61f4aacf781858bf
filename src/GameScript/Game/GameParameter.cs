/// <summary>
/// ゲームパラメータのID(game_paramテーブルのid).
/// </summary>
public enum GameParameter
{
	/// <summary>ユニット強化の係数</summary>
	CA_unit_strengthening_cost = 101,
	/// <summary>ユニット強化のLv補正係数</summary>
	CA_unit_strengthening_cost_level = 102,
	/// <summary>素材強化の係数</summary>
	CA_material_strengthening_cost = 103,
	/// <summary>ユニットを食べさせる費用の係数</summary>
	CA_eating_cost = 201,
	/// <summary>ユニット解体の費用の係数</summary>
	CA_unit_dismantling_cost = 202,
	/// <summary>アビリティ習得の費用の係数</summary>
	CA_ability_acquisition_cost = 301,
	/// <summary>装備売却の係数</summary>
	CA_fitment_fee = 701,
	/// <summary>素材売却(ゴールド)の係数</summary>
	CA_material_fee = 801,
	/// <summary>素材売却(食料)の係数</summary>
	CA_material_fee_food = 802,
	/// <summary>売却専用素材の係数</summary>
	CA_material_sale_only = 803,
}
