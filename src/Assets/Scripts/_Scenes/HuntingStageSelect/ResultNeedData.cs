/// <summary>
/// 狩りの結果画面(HuntingResultScene)に渡すデータ.
/// </summary>
public class ResultNeedData
{
	/// <summary>
	/// Only public fields and no logic: whoever opens the result screen fills every value, and
	/// nothing here checks or derives them.
	/// </summary>
	public int areaId_;
	/// <summary>ドロップ</summary>
	public RewardData[] dropList_;
	public bool isGamble_;
	public int exp_;
	public int gold_;
	/// <summary>傭兵団の経験値</summary>
	public int mercenaryExp_;
	/// <summary>効いたエリアボーナス</summary>
	public HuntingStage.BONUS_TYPE[] bonusTypeList_;
	/// <summary>パーティのユニット(狩りの前)</summary>
	public API.UnitData[] unitDataList_;
	public bool isAreaClear_;
}
