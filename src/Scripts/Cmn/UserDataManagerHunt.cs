using System.Collections.Generic;

/// <summary>
/// 狩りの進み具合.
/// </summary>
public partial class UserDataManager
{
	/// <summary>ストーリーのステージとエリアの進行状況(狩りステージ選択で更新)</summary>
	public List<HuntingStage.SubHuntStage> HuntStageData { get; set; }
}
