/*
 * Adds hunting progress to UserDataManager: the story stage list and two values kept for starting
 * the endless dungeon.
 */
using System.Collections.Generic;

/// <summary>
/// 狩りの進み具合.
/// </summary>
public partial class UserDataManager
{
	/// <summary>ストーリーのステージとエリアの進行状況(狩りステージ選択で更新)</summary>
	public List<HuntingStage.SubHuntStage> HuntStageData { get; set; }
	/// <summary>無限ダンジョンの開始(EndlessDungeonStart)に送る値とその番号</summary>
	public int EDS { get; set; }
	public int EDS_Index { get; set; }
}
