/*
 * One facility row of the server's list; the constructor fills every field from one JSON object.
 */
using System;

/// <summary>
/// 所持している施設一つ分(サーバーの施設一覧の一行).
/// </summary>
public class FacilityData
{
	// 収穫する物
	public enum ProductionType
	{
		Gold,
		Food,
		Exp,
	}

	public MasterFacilityData.TYPE type_;
	public int level_;					// 0は未建設
	public bool upGrade_;				// 建設・レベルアップ中
	public DateTime timeLimit_;			// 建設・レベルアップの完成時刻
	public ProductionType productionType_;
	public int production_;				// 収穫できる量

	public FacilityData(JsonData _json)
	{
		type_ = (MasterFacilityData.TYPE)_json.GetInt("type");
		level_ = _json.GetInt("level");
		long endTime = _json.GetLong("end_time");
		// An end_time above 0 marks a construction or level-up in progress; timeLimit_ is
		// converted even when it is 0, so check upGrade_ before reading it.
		upGrade_ = endTime > 0;
		timeLimit_ = CommonUtility.UnixToDate(endTime);
		productionType_ = (ProductionType)_json.GetInt("production_type");
		production_ = _json.GetInt("production");
	}
}
