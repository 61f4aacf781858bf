namespace Battle
{
	/// <summary>
	/// パーティのユニット(プレイヤーと仲間). 自分では動かず、敵のアビリティを受ける.
	/// </summary>
	public class CmpBattlePartyUnit : CmpBattleUnitBase
	{
	}
}
