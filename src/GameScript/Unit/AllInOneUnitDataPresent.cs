public partial class AllInOneUnitData
{
	/// <summary>表示名(傭兵ならその持ち主の名前)</summary>
	public string name_;

	/// <summary>プレゼント(ガシャの結果など)のユニットから作る(Lv1).</summary>
	public static AllInOneUnitData Parse(API.PresentData _present)
	{
		MasterUnitData master;
		MasterUnitData.Load().TryGetValue(_present.reward_.id_, out master);
		AllInOneUnitData unit = Parse(master);
		// Unlike the API.UnitData overload, level, cap and partyId_ keep the Lv1 defaults, and the
		// present's colors are used as given.
		unit.color_ = _present.color_;
		return unit;
	}
}
