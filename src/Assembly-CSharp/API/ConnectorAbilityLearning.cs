using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>プレイヤーの素材パワー. 答えはResponse.ReadMaterialPowers.</summary>
		public void GetPlayerMaterialPower(Action<Response> _callback)
		{
			Request("GetPlayerMaterialPower", null, _callback);
		}

		/// <summary>覚えたパーティアビリティ. 答えはResponse.ReadAbilities.</summary>
		public void GetAbilities_server(Action<Response> _callback)
		{
			Request("GetAbilities", null, _callback);
		}

		/// <summary>
		/// 素材を_volume個消費して素材パワーにする. 答えは消費したゴールド(cost_gold)、素材パワー、
		/// 新しく覚えたアビリティ(learn_ability_id_list). ゴールドが足りなければ7013.
		/// </summary>
		public void ConvertMaterial(Action<Response> _callback, AllInOneMaterialData _material, int _volume)
		{
			ConvertMaterial(_callback, "material_id", _material.master_.id_, _volume);
		}

		/// <summary>装備品を_volume個消費して素材パワーにする.</summary>
		public void ConvertMaterial(Action<Response> _callback, AllInOneFitmentData _fitment, int _volume)
		{
			ConvertMaterial(_callback, "fitment_id", _fitment.master_.id_, _volume);
		}

		private void ConvertMaterial(Action<Response> _callback, string _key, int _id, int _volume)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param[_key] = _id;
			param["volume"] = _volume;
			Request("ConvertMaterial", param, _callback);
		}
	}

	public partial class Response
	{
		/// <summary>素材パワーID → 値.</summary>
		public Dictionary<int, int> ReadMaterialPowers()
		{
			return ReadList("material_power_list", false).ToDictionary(json => json.GetInt("id"), json => json.GetInt("value"));
		}

		/// <summary>覚えたアビリティのID(AllInOnePartyAbilityData.Parseに渡す).</summary>
		public int[] ReadAbilities()
		{
			return json_.GetIntArray("ability_id_list") ?? new int[0];
		}
	}
}
