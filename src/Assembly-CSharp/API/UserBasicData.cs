/*
 * Reads the player's basic profile from JSON: name, friend search key, coupon and contact keys,
 * progress status, push-notice flag, client setting string and mercenary unit ID. Besides filling
 * its own fields, the constructor passes the same JSON to the UserDataManager singleton through
 * SetUserBasic, so building one also updates that shared state. Null JSON skips both the field
 * reads and the singleton update.
 */
using UnityEngine;

namespace API
{
    public class UserBasicData
    {
        /// <summary>
        /// プレイヤー名
        /// </summary>
        public string name_;

        /// <summary>
        /// フレンドID検索キー
        /// </summary>
        public string search_key_;

        /// <summary>
        /// クーポンキー
        /// </summary>
        public string coupon_key_;

        /// <summary>
        /// 問い合わせキー
        /// </summary>
        public string contact_key_;

        /// <summary>
        /// 進行度
        /// </summary>
        public int progress_status_;

        /// <summary>
        /// プッシュ通知訴求メッセージ
        /// </summary>
        public int push_notice_flag_;

        /// <summary>
        /// クライアント設定
        /// </summary>
        public string client_setting_;

        /// <summary>
        /// 傭兵さんユニットID
        /// </summary>
        public int friendly_ownunit_id_;

        public UserBasicData(JsonData _json)
        {
            if (_json != null)
            {
                this.name_ = _json.GetString("name");
                this.search_key_ = _json.GetString("search_key");
                this.coupon_key_ = _json.GetString("coupon_key");
                this.contact_key_ = _json.GetString("contact_key");
                this.progress_status_ = _json.GetInt("progress_status");
                this.push_notice_flag_ = _json.GetInt("push_notice_flag");
                this.client_setting_ = _json.GetString("client_setting");
                this.friendly_ownunit_id_ = _json.GetInt("friendly_ownunit_id");
                // This runs on every construction with non-null JSON, after the fields above are
                // set, so creating a UserBasicData always has this side effect.
                Singleton<UserDataManager>.instance.SetUserBasic(_json);
            }
        }
    }
}
