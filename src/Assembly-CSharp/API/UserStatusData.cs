/*
 * Reads the player's status values from a nested "user_status" object: stamina, friend points,
 * food, money, stones, unit capacity, facility_stuff, mercenary progress and tutorial state.
 * Full-recovery time and war phase status are read from the outer object instead, and only if
 * present. If "user_status" is absent, the constructor returns early and every field keeps its
 * default, with friend_max_ at 20.
 */
using UnityEngine;

namespace API
{
    public class UserStatusData
    {
        public static readonly int IS_GET_WAR_INFO = 1;

        // 戦闘状態
        public int play_status_;
        // スタミナ
        public int stamina_;
        // スタミナ最大値
        public int stamina_max_;
        // FP
        public int friend_point_;
        // 食料
        public int food_;
        // 食料上限
        public int food_max_;
        // 資金
        public int money_;
        // 資金上限
        public int money_max_;
        // スタミナの石
        public int sstone_;
        // スタミナの石(無料)
        public int sstone_free_;
        // スタミナの石(有料)
        public int sstone_paid_;
        // 所持可能ユニット数
        public int ownunit_max_;
        // 施設査定（設備）
        public int facilitySutff_;
        // 傭兵EXP
        public int mercenary_exp_;
        // 傭兵レベル
        public int mercenary_level_;
        // 全回復時刻
        public int stamina_time_;

        // チュートリアルステータス
        public int tutorial_status_;
        // チュートリアルフラグ
        public int tutorial_flag_;

        // FP上限
        public int friend_max_ = 20;

        // 戦況取得許可ステータス
        public int war_phase_status_;

        public UserStatusData(JsonData _json)
        {
            // _json itself must be non-null, since IsKey is called on it without a check.
            if (!_json.IsKey("user_status"))
            {
                return;
            }

            // Prints the whole outer JSON to the Unity console on every construction that gets
            // past the key check.
            MonoBehaviour.print("user_status : " + _json.CreateJson());

            JsonData user_status = _json.GetJson("user_status");

            this.play_status_ = user_status.GetInt("play_status");
            this.stamina_ = user_status.GetInt("stamina");
            this.stamina_max_ = user_status.GetInt("stamina_max");
            this.friend_point_ = user_status.GetInt("friend_point");
            this.food_ = user_status.GetInt("food");
            this.food_max_ = user_status.GetInt("food_max");
            this.money_ = user_status.GetInt("money");
            this.money_max_ = user_status.GetInt("money_max");
            this.sstone_ = user_status.GetInt("sstone");
            this.sstone_free_ = user_status.GetInt("sstone_free");
            this.sstone_paid_ = user_status.GetInt("sstone_paid");
            this.ownunit_max_ = user_status.GetInt("ownunit_max");
            this.facilitySutff_ = user_status.GetInt("facility_stuff");
            this.mercenary_exp_ = user_status.GetInt("mercenary_exp");
            this.mercenary_level_ = user_status.GetInt("mercenary_level");
            this.tutorial_status_ = user_status.GetInt("tutorial_status");
            this.tutorial_flag_ = user_status.GetInt("tutorial_flag");

            // These two keys sit beside "user_status" in the outer object, not inside it. Without
            // them, stamina_time_ and war_phase_status_ stay 0.
            if (_json.IsKey("full_recovery_datetime"))
            {
                this.stamina_time_ = _json.GetInt("full_recovery_datetime");
            }

            if (_json.IsKey("war_phase_status"))
            {
                this.war_phase_status_ = _json.GetInt("war_phase_status");
            }

            // friend_max_ keeps its default of 20 unless the server sends friend_max. The new
            // value is then printed.
            if (user_status.IsKey("friend_max"))
            {
                this.friend_max_ = user_status.GetInt("friend_max");
                MonoBehaviour.print("friend_max_ : " + friend_max_);
            }
        }
    }
}
