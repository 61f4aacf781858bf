/*
 * Builds one learned ability from server JSON by reading its id and looking that id up in the
 * party ability master table.
 */
namespace API
{
	/// <summary>
	/// 覚えているアビリティ一件. サーバーのJSONは {"id":アビリティID}.
	/// </summary>
	public class AbilityData
	{
		public int id_;
		/// <summary>マスターに無いIDならnull.</summary>
		public MasterPartyAbilityData master_;

		public AbilityData(JsonData _json)
		{
			id_ = _json.GetInt("id");
			MasterPartyAbilityData.Load().TryGetValue(id_, out master_);
		}
	}
}
