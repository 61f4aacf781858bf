namespace API
{
	/// <summary>
	/// 覚えているアビリティ一件. サーバーのJSONは {"id":アビリティID}.
	/// </summary>
	public class AbilityData
	{
		public int id_;

		public AbilityData(JsonData _json)
		{
			id_ = _json.GetInt("id");
		}
	}
}
