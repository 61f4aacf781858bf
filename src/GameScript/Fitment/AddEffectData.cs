/*
 * Loads the additional-effect table into a static cache that groups rows by id, so one id maps to
 * every effect listed under it. Load(true) rebuilds the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 装備の追加効果(状態異常など). 追加効果IDごとに複数持つ.
/// </summary>
public class AddEffectData
{
	/// <summary>状態異常の種類(baddef1〜9の順)</summary>
	public enum TYPE
	{
		NONE = 0,
		POISON,
		PARALYSIS,
		SLEEP,
		CONFUSION,
		SILENCE,
		SEAL,
		BLIND,
		CURSE,
		STUN,
	}

	static Dictionary<int, AddEffectData[]> master_ = null;

	public int id_;
	public TYPE type_;
	/// <summary>発生率(%)</summary>
	public int rate_;

	/// <summary>追加効果ID → 効果. _reLoadなら読み直す.</summary>
	public static Dictionary<int, AddEffectData[]> Load(bool _reLoad)
	{
		if (master_ == null || _reLoad)
		{
			// GroupBy keeps the rows of each id in table order.
			master_ = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_add_effect)
				.Select(values => new AddEffectData
				{
					id_ = (int)values.Values["id"],
					type_ = IntToType((int)values.Values["type"]),
					rate_ = (int)values.Values["rate"],
				})
				.GroupBy(data => data.id_)
				.ToDictionary(group => group.Key, group => group.ToArray());
		}
		return master_;
	}

	public static TYPE IntToType(int _type)
	{
		// Values outside the enum become NONE: 4 gives CONFUSION, 42 gives NONE.
		return Enum.IsDefined(typeof(TYPE), _type) ? (TYPE)_type : TYPE.NONE;
	}
}
