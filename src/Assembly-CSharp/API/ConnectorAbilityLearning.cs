/*
 * Converts owned materials or fitments into element power. Both public overloads send the item's
 * master id under their own key through one private request builder.
 */
using System;
using System.Collections.Generic;

namespace API
{
	public partial class Connector
	{
		/// <summary>
		/// 素材を_volume個消費して源素にする. 答えは消費したゴールド(cost_gold)、源素(ReadMaterialPowers)、
		/// 新しく覚えたアビリティ(learn_ability_id_list). ゴールドが足りなければ7013.
		/// </summary>
		public void ConvertMaterial(Action<Response> _callback, AllInOneMaterialData _material, int _volume)
		{
			ConvertMaterial(_callback, "material_id", _material.master_.id_, _volume);
		}

		/// <summary>装備品を_volume個消費して源素にする.</summary>
		public void ConvertMaterial(Action<Response> _callback, AllInOneFitmentData _fitment, int _volume)
		{
			ConvertMaterial(_callback, "fitment_id", _fitment.master_.id_, _volume);
		}

		/// <summary>
		/// Example: a material whose master id is 12, with _volume 5, sends
		/// {"material_id":12,"volume":5} to ConvertMaterial; a fitment uses the key fitment_id
		/// instead.
		/// </summary>
		private void ConvertMaterial(Action<Response> _callback, string _key, int _id, int _volume)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param[_key] = _id;
			param["volume"] = _volume;
			Request("ConvertMaterial", param, _callback);
		}
	}
}
