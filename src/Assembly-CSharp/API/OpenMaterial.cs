/*
 * Holds a material ID and required count, read either from JSON or from a saved string of the form
 * "id:count".
 */
namespace API
{
    /// <summary>
    /// 開発できる資材の情報
    /// </summary>
    public class OpenMaterial
    {
		/// <summary>
		/// 資材ID
		/// </summary>
        public int id_;
		
		/// <summary>
		/// 素材の必要数
		/// </summary>
        public int num_;

        public OpenMaterial(JsonData _json)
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
		public OpenMaterial(string _saveDBStr)
        {
            if (!string.IsNullOrEmpty(_saveDBStr))
            {
                int separateNum = _saveDBStr.IndexOf(':');
                // A colon must exist and not come first. For example, "001:2" gives id_ 1 and num_
                // 2. A missing or leading colon leaves both at 0. int.Parse throws on non-numeric
                // parts.
                if(separateNum > 0)
                {
					id_ = int.Parse(_saveDBStr.Substring(0, separateNum));
					num_ = int.Parse(_saveDBStr.Substring(separateNum+1));
				}
            }
        }
    }
}
