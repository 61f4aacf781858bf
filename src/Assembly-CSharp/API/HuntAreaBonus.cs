namespace API
{
    public class HuntAreaBonus
    {
		/// <summary>
		/// エリアID
		/// </summary>
		public int areaId_;
		/// <summary>
		/// ボーナス種類
		/// </summary>
		public int bonusType_;
		/// <summary>
		/// 開始時刻
		/// </summary>
		public int startTime_;
		/// <summary>
		/// 終了時刻
		/// </summary>
		public int endTime_;

        /// <summary>
        /// _json must not be null. start_time and end_time are kept as raw ints and are not
        /// converted to dates.
        /// </summary>
        public HuntAreaBonus(JsonData _json)
        {
            areaId_ = _json.GetInt("area_id");
			bonusType_ = _json.GetInt("bonus_type");
			startTime_ = _json.GetInt("start_time");
			endTime_ = _json.GetInt("end_time");
		}
    }
}
