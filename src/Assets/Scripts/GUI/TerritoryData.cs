/// <summary>
/// テリトリー一つ分 (対戦相手と、ボスかどうか).
/// </summary>
public class TerritoryData
{
	public TerritoryBaseEnemyData enemyData_;
	public bool isBoss_;
}

/// <summary>
/// テリトリーの対戦相手 (NPC・ボス).
/// </summary>
public class TerritoryBaseEnemyData
{
	public string name_;
	public string imageName_;
	// 勝利報酬
	public int rewordFood_;
	public int rewordGold_;
	public int rewordMaterial_;
}

/// <summary>
/// テリトリーの対戦相手 (ライバルのプレイヤー).
/// </summary>
public class TerritoryRivalEnemyData : TerritoryBaseEnemyData
{
	// フェーズ順位 (-1: 順位なし)
	public int phaseRank_ = -1;
	public int mercenaryLevel_;
}
