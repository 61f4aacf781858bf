/*
 * Carries the figures the endless-mode result window shows, either all zero or read from a JSON
 * response by key. When the previous-best keys are missing, they take the current values, so the
 * window's greater-than checks show no NEW mark.
 */
using UnityEngine;

/// <summary>
/// エンドレス結果画面必要データ
/// </summary>
public class EndlessResultNeedData
{
	public EndlessResultNeedData()
	{
		exp_				= 0;
		gold_				= 0;
		reachingFloorCount_	= 0;
		enemyKillCount_		= 0;
		otherUserCount_		= 0;
		maxFloorOld_		= 0;
		maxEnemyScoreOld_	= 0;
	}

	public EndlessResultNeedData( JsonData _json )
	{
		exp_				= _json.GetInt("exp");
		gold_				= _json.GetInt("gold");
		reachingFloorCount_	= _json.GetInt("current_floor");
		enemyKillCount_		= _json.GetInt("enemy_score");
		otherUserCount_		= _json.GetInt("floor_user_count");
		if(_json.IsKey("max_floor_old")){
			maxFloorOld_	= _json.GetInt("max_floor_old");
		}else{
			maxFloorOld_	= reachingFloorCount_;	// 無ければ現在チェックも必要
		}
		if(_json.IsKey("max_enemy_score_old")){
			maxEnemyScoreOld_	= _json.GetInt("max_enemy_score_old");
		}else{
			maxEnemyScoreOld_	= enemyKillCount_;		// 無ければ現在チェックも必要
		}
	}

	public int exp_
	{
		set; get;
	}

	public int gold_
	{
		set; get;
	}

	public int reachingFloorCount_
	{
		set; get;
	}

	public int enemyKillCount_
	{
		set; get;
	}

	public int otherUserCount_
	{
		set; get;
	}

	public int maxFloorOld_
	{
		set; get;
	}

	public int maxEnemyScoreOld_
	{
		set; get;
	}

	/// <summary>
	/// Neither constructor sets areaId_, so it stays 0 until assigned.
	/// </summary>
	public int areaId_
	{
		set; get;
	}
}
