/*
 * Holds a material ID and count, read either from JSON or from a saved string of the form
 * "id:count".
 */
namespace API
{
    /// <summary>
    /// 作製している資材の情報
    /// </summary>
    public class MakeMaterial
    {
		/// <summary>
		/// 可有素材ID
		/// </summary>
		public int id_;

		/// <summary>
		/// 素材数
		/// </summary>
		public int num_;

		public MakeMaterial(JsonData _json)
        {
            if (_json != null)
            {
				id_ = _json.GetInt("id");
				num_ = _json.GetInt("num");
            }
        }

		/// <summary>
		/// 001:2
		/// から情報を取得
		/// </summary>
		/// <param name="_saveDBStr"></param>
        public MakeMaterial(string _saveDBStr)
        {
            if (!string.IsNullOrEmpty(_saveDBStr))
            {
                int separateNum = _saveDBStr.IndexOf(':');
                // A colon must exist and not be the first character. For example, "001:2" gives
                // id_ 1 and num_ 2. No colon, or a leading colon, leaves both fields at 0.
                // int.Parse throws on a non-numeric part.
                if(separateNum > 0)
                {
                    id_ = int.Parse(_saveDBStr.Substring(0, separateNum));
                    num_ = int.Parse(_saveDBStr.Substring(separateNum+1));
				}
            }
        }
    }
}
