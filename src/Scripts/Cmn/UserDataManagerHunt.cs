using System.Collections.Generic;

/// <summary>
/// 狩りの進み具合.
/// </summary>
public partial class UserDataManager
{
	/// <summary>ストーリーのステージとエリアの進行状況(狩りステージ選択で更新)</summary>
	public List<HuntingStage.SubHuntStage> HuntStageData { get; set; }
	/// <summary>無限ダンジョンを続きから始める時の階(0なら最初から)とその記録の番号(EndlessDungeonStartに送る)</summary>
	public int EDS { get; set; }
	public int EDS_Index { get; set; }
}
