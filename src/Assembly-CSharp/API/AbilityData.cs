namespace API
{
	/// <summary>
	/// 覚えたアビリティ一つ.
	/// </summary>
	public class AbilityData
	{
		public MasterPartyAbilityData master_;
	}
}
