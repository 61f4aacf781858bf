/*
 * Strengthens a base unit by sending its party id, the party ids of the material units, optional
 * material or fitment master ids, and a volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace API
{
	public partial class Connector
	{
		/// <summary>
		/// ユニット強化. ベースユニットに素材ユニット・素材・装備品(_volume個)を使う.
		/// 答えは強化後のユニット(unit)とsuccess_type. ゴールド不足は7013.
		/// </summary>
		public void StrengthenUnit(Action<Response> _callback, AllInOneUnitData _base, AllInOneUnitData[] _units, AllInOneMaterialData _material, AllInOneFitmentData _fitment, int _volume)
		{
			Dictionary<string, object> param = new Dictionary<string, object>();
			param["base_id"] = _base.partyId_;
			// A null array becomes empty and null slots are dropped, so [a, null, b] sends
			// [a.partyId_, b.partyId_]. material_id and fitment_id are left out when their
			// argument is null.
			param["unit_id_list"] = (_units ?? new AllInOneUnitData[0]).Where(unit => unit != null).Select(unit => unit.partyId_).ToArray();
			if (_material != null)
			{
				param["material_id"] = _material.master_.id_;
			}
			if (_fitment != null)
			{
				param["fitment_id"] = _fitment.master_.id_;
			}
			param["volume"] = _volume;
			Request("StrengthenUnit", param, _callback);
		}
	}
}
