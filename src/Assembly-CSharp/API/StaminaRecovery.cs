namespace API
{
    /// <summary>
    /// Result of a stamina recovery request, with the resulting stamina and stone counts.
    /// </summary>
    public class StaminaRecovery
    {
        /// <summary>
        /// 実行結果(成功:0、失敗:-1)
        /// </summary>
		public int result_;

		/// <summary>
		/// スタミナ
		/// </summary>
		public int stamina_;

		/// <summary>
		/// スタミナ(最大値)
		/// </summary>
		public int stamina_max_;

		/// <summary>
		/// スタミナの石
		/// </summary>
		public int sstone_;

		/// <summary>
		/// スタミナの石(無料)
		/// </summary>
		public int sstone_free_;

		/// <summary>
		/// スタミナの石(有料)
		/// </summary>
		public int sstone_paid_;

		/// <summary>
		/// _json must not be null, because every field is read without a guard.
		/// </summary>
		public StaminaRecovery(JsonData _json)
        {
			result_ = _json.GetInt("result");
			stamina_ = _json.GetInt("stamina");
			stamina_max_ = _json.GetInt("stamina_max");
			sstone_ = _json.GetInt("sstone");
			sstone_free_ = _json.GetInt("sstone_free");
			sstone_paid_ = _json.GetInt("sstone_paid");
		}
    }
}
