namespace API
{
    /// <summary>
    /// 開発できるエリアの情報
    /// </summary>
    public class OpenArea
    {
		/// <summary>
		/// エリアID
		/// </summary>
        public int id_;

        public OpenArea(JsonData _json)
        {
            if (_json != null)
            {
				id_ = _json.GetInt("id");
            }
        }
        
		/// <summary>
		/// 001
		/// から情報を取得
		/// </summary>
		/// <param name="_saveDBStr"></param>
		public OpenArea(string _saveDBStr)
        {
            // Leading zeros are dropped, so "001" gives 1. An empty string leaves id_ at 0, and
            // non-numeric text makes int.Parse throw.
            if (!string.IsNullOrEmpty(_saveDBStr))
            {
				id_ = int.Parse(_saveDBStr);
            }
        }
    }
}
