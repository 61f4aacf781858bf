/*
 * Requests the player's element power and learned abilities, and reads both replies from a
 * Response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>プレイヤーの源素. 答えはResponse.ReadMaterialPowers.</summary>
		public void GetPlayerMaterialPower(Action<Response> _callback)
		{
			Request("GetPlayerMaterialPower", null, _callback);
		}

		/// <summary>覚えているアビリティ. 答えはResponse.ReadAbilities.</summary>
		public void GetAbilities_server(Action<Response> _callback)
		{
			Request("GetAbilities", null, _callback);
		}
	}

	public partial class Response
	{
		/// <summary>源素ID → 量.</summary>
		public Dictionary<int, int> ReadMaterialPowers()
		{
			return ReadVolumes("material_power");
		}

		/// <summary>
		/// Each ability_list entry becomes an AbilityData; a reply without the list gives an empty
		/// array.
		/// </summary>
		public AbilityData[] ReadAbilities()
		{
			return ReadList("ability_list", false).Select(json => new AbilityData(json)).ToArray();
		}
	}
}
