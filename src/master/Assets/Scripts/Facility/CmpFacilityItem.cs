/*
 * One facility on the town map. SetData stores the server's FacilityData and fills the name and
 * level labels once, and Update rewrites the state label every frame from that same data, so a
 * countdown advances without new calls.
 */
using UnityEngine;
using System;

/// <summary>
/// 街に置いた施設一つ(名前・レベル・建設の残り時間か収穫できる量).
/// </summary>
public class CmpFacilityItem : MonoBehaviour
{
	public CmpFacilitySceneMain.FacilityType facilityType;
	public FacilityData facilityData;

	public UILabel label_name_;
	public UILabel label_level_;
	public UILabel label_state_;

	public void SetData( FacilityData _data )
	{
		facilityData = _data;
		facilityType = (CmpFacilitySceneMain.FacilityType)_data.type_;
		label_name_.text = CmpFacilitySceneMain.GetFacilityName( facilityType );
		label_level_.text = ( _data.level_ == 0 ) ? "未建設" : "Lv." + _data.level_;
	}

	void Update()
	{
		if ( facilityData == null )
			return;
		if ( facilityData.upGrade_ )
		{
			TimeSpan span = facilityData.timeLimit_ - DateTime.Now;
			TimeSpan left = CommonUtility.GetFacilityTimeLeft( span );
			// Hours are the whole total and do not wrap at 24: 1 day 2 h 5 min left shows
			// 完成まで26:05. The choice rests on the raw span, so once it reaches zero the label reads
			// 完成 until the player taps.
			label_state_.text = ( span.Ticks > 0 ) ? string.Format( "完成まで{0}:{1:00}", (int)left.TotalHours, left.Minutes ) : "完成";
		}
		else
		{
			label_state_.text = ( facilityData.production_ > 0 ) ? "収穫 " + facilityData.production_ : string.Empty;
		}
	}
}
