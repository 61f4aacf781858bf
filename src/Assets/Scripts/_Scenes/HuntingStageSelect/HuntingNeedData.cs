/// <summary>
/// 狩り(HuntingScene)に渡すデータ: ステージ選択で選んだものと、狩り開始(StartHunting・EndlessDungeonStart)の答え.
/// </summary>
public class HuntingNeedData
{
	/// <summary>
	/// Both are looked up in StartConnectResult from stage_id and area_id. areaData_ stays null
	/// when the stage or the area is not found, and that method reports this as failure.
	/// </summary>
	public HuntingStage.SubHuntStage stageData_;
	public HuntingStage.SubHuntArea areaData_;
	/// <summary>パーティ(デッキ)の番号(0から)</summary>
	public int partyIndex_;
	/// <summary>アビリティセットの番号(0から)</summary>
	public int abilityIndex_;

	/// <summary>パーティ(セル順のユニット)</summary>
	public API.DeckData deck_;
	/// <summary>一緒に行く傭兵(無限ダンジョンはnull)</summary>
	public HuntingStage.SubMercenaryItem friend_;
	/// <summary>持っていくアビリティ</summary>
	public AllInOnePartyAbilityData[] abilityList_;
	/// <summary>ウェーブ順の敵. 一つが{"enemy":[{"unit_id":ユニットマスターID, "lv":レベル}]}</summary>
	public JsonData[] waveList_;
}
