/*
 * Parses a mission progress entry from JSON. MissionStatusList carries the mission ID, status,
 * current count and deadline, and builds a nested MissionInfo from the "mission_info" object.
 * MissionInfo holds the mission's text, type, category, sort order, rule values, reward and active
 * period, plus an optional list of valid weekdays. Start and end dates are stored twice: converted
 * to DateTime and as raw Unix values. Both constructors leave every field at its default when
 * passed null.
 */
using System;

namespace API
{
    public class MissionInfo
    {
        /// <summary>
        /// ミッション名
        /// </summary>
        public string name_;

        /// <summary>
        /// 説明文
        /// </summary>
        public string description_;

        /// <summary>
        /// ミッションタイプ
        /// </summary>
        public int type_;

        /// <summary>
        /// ミッションカテゴリ
        /// </summary>
        public int category_;

        /// <summary>
        /// ソート順
        /// </summary>
        public int sortNum_;

        /// <summary>
        /// 開始(予定)日時
        /// </summary>
        public DateTime startDate_;

        /// <summary>
        /// 終了(予定)日時
        /// </summary>
        public DateTime endDate_;

        /// <summary>
        /// ミッション詳細ルール①
        /// </summary>
        public int ruleDetail1_;

        /// <summary>
        /// ミッション詳細ルール②
        /// </summary>
        public int ruleDetail2_;

        /// <summary>
        /// ルールNum
        /// </summary>
        public int ruleNum_;

        /// <summary>
        /// 報酬種別
        /// </summary>
        public int rewardType_;

        /// <summary>
        /// 報酬ID
        /// </summary>
        public int rewardId_;

        /// <summary>
        /// 報酬オプション①
        /// </summary>
        public int rewardOption1_;

        /// <summary>
        /// 報酬オプション②
        /// </summary>
        public int rewardOption2_;

        /// <summary>
        /// 報酬数
        /// </summary>
        public int rewardVolume_;


        /// <summary>
        /// 開始(予定)日時 value
        /// </summary>
        public Int64 startDateValue_;

        /// <summary>
        /// 終了(予定)日時 value
        /// </summary>
        public Int64 endDateValue_;

        /// <summary>
        /// 有効曜日
        /// </summary>
        public int[] week_;

        public MissionInfo(JsonData _json)
        {
            if (_json != null)
            {
                name_ = _json.GetString("name");
                description_ = _json.GetString("description");
                type_ = _json.GetInt("type");
                category_ = _json.GetInt("category");
                sortNum_ = _json.GetInt("sort_num");
                // start_date and end_date are read twice: here as DateTime via UnixToDate, and
                // below as raw Int64 values in startDateValue_ and endDateValue_.
                startDate_ = CommonUtility.UnixToDate(_json.GetLong("start_date"));
                endDate_ = CommonUtility.UnixToDate(_json.GetLong("end_date"));
                ruleDetail1_ = _json.GetInt("rule_detail1");
                ruleDetail2_ = _json.GetInt("rule_detail2");
                ruleNum_ = _json.GetInt("rule_num");
                // The reward is described by type, ID, two options and volume, all stored as sent
                // with no checks.
                rewardType_ = _json.GetInt("reward_type");
                rewardId_ = _json.GetInt("reward_id");
                rewardOption1_ = _json.GetInt("reward_option1");
                rewardOption2_ = _json.GetInt("reward_option2");
                rewardVolume_ = _json.GetInt("reward_volume");

                startDateValue_ = _json.GetLong("start_date");
                endDateValue_ = _json.GetLong("end_date");

                // "week" is a comma-separated list of integers; for example, "1,3,5" gives week_ =
                // {1, 3, 5}. A null or empty string leaves week_ null, not an empty array.
                string weekData = _json.GetString("week");

                if (!string.IsNullOrEmpty(weekData))
                {
                    string[] weeks = weekData.Split(',');
                    if (weeks != null && weeks.Length > 0)
                    {
                        week_ = new int[weeks.Length];
                        for (int i = 0; i < weeks.Length; i++)
                        {
                            // int.Parse throws FormatException on a non-numeric piece, such as the
                            // empty piece from "1,,3" or from a trailing comma. The exception
                            // leaves the constructor.
                            week_[i] = int.Parse(weeks[i]);
                        }
                    }
                    else
                    {
                        week_ = null;
                    }
                }
                else
                {
                    week_ = null;
                }
            }
        }
    }

    /// <summary>
    /// One entry of the player's mission status, pairing progress values with the mission's
    /// definition.
    /// </summary>
    public class MissionStatusList
    {
        /// <summary>
        /// ミッションID
        /// </summary>
        public int missionId_;

        /// <summary>
        /// ステータス
        /// </summary>
        public int status_;

        /// <summary>
        /// 現在値
        /// </summary>
        public int currentNum_;

        /// <summary>
        /// 期限日時
        /// </summary>
        public DateTime limitDate_;

        /// <summary>
        /// MissionInfo
        /// </summary>
        public MissionInfo missionInfo_;
        
        public MissionStatusList(JsonData _json)
        {
            if (_json != null)
            {
                missionId_ = _json.GetInt("mission_id");
                status_ = _json.GetInt("status");
                currentNum_ = _json.GetInt("current_num");

                // limit_date is a Unix value converted with UnixToDate.
                limitDate_ = CommonUtility.UnixToDate(_json.GetLong("limit_date"));

                // If GetJson gives null, MissionInfo is still created with all fields at defaults,
                // so missionInfo_ is non-null whenever _json was non-null.
                missionInfo_ = new MissionInfo(_json.GetJson("mission_info"));
            }
        }
    }
}
