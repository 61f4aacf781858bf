/*
 * Singleton holding hunt-wide flags for pause and touch lock. It also keeps the endless dungeon
 * code received at start, the score to send at the end, and five unnamed integer slots.
 */
using UnityEngine;

/// <summary>
/// 狩り(バトル)全体の状態. シーンを跨いで残るので、無限ダンジョンの結果はステージ選択から送れる.
/// </summary>
public class HuntingGameManager : Singleton<HuntingGameManager>
{
	/// <summary>ポーズ中(アビリティをドラッグできない)</summary>
	public bool isPause = false;
	/// <summary>タッチを受け付けない(演出中など)</summary>
	public bool isTouchDisable_ = false;

	// 無限ダンジョンの結果(EndlessDungeonEndで送る)
	public int EndlessDungeonEnemyScore { get; set; }
	/// <summary>EndlessDungeonStartで受け取った狩りのコード</summary>
	public string EndlessDungeonCode { get; set; }
	public int EndlessDungeonParam1 { get; set; }
	public int EndlessDungeonParam2 { get; set; }
	public int EndlessDungeonParam3 { get; set; }
	public int EndlessDungeonParam4 { get; set; }
	public int EndlessDungeonParam5 { get; set; }
}
