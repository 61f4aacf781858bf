/*
 * Builds FacilityData from the response: one per "facility_list" entry, or one from the "facility"
 * object for a single changed facility.
 */
using System.Linq;

namespace API
{
	public partial class Response
	{
		/// <summary>所持している施設一覧.</summary>
		public FacilityData[] ReadFacilityList()
		{
			return ReadList("facility_list", false).Select(json => new FacilityData(json)).ToArray();
		}

		/// <summary>変わった施設.</summary>
		public FacilityData ReadFacility()
		{
			return new FacilityData(json_.GetJson("facility"));
		}
	}
}
