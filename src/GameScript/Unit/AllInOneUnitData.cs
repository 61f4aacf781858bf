/*
 * Builds owned-unit objects from master rows or server data, and works out levels from a
 * cumulative experience table shared by all instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 可有ユニット一体: サーバーの値とマスターをまとめたもの.
/// </summary>
public partial class AllInOneUnitData
{
	static int[] expTable_ = null;

	public MasterUnitData master_;
	/// <summary>可有ユニットID</summary>
	public int partyId_;
	public int lv_;
	public int exp_;
	/// <summary>レベル上限</summary>
	public int lvCap_;
	public UnitParam.ATTRIBUTE[] color_;

	public bool IsPlayer()
	{
		return master_ != null && master_.IsPlayer();
	}

	/// <summary>レベルごとの累積経験値(添字がレベル-1).</summary>
	public int[] GetExpTable()
	{
		if (expTable_ == null)
		{
			// Loaded once and sorted by level, so index 0 holds the level-1 total whatever the
			// table's row order.
			expTable_ = MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_unit_exp)
				.OrderBy(values => (int)values.Values["level"]).Select(values => (int)values.Values["exp"]).ToArray();
		}
		return expTable_;
	}

	/// <summary>経験値を足した時のレベル.</summary>
	public int CheckLevel(int _addExp)
	{
		int[] table = GetExpTable();
		int level = 1;
		// Example: table [0, 100, 250], exp_ 30, _addExp 90: 100 <= 120 gives level 2, then 250 >
		// 120 stops, so the result is 2. The level never exceeds the table length.
		while (level < table.Length && table[level] <= exp_ + _addExp)
		{
			level++;
		}
		return level;
	}

	/// <summary>マスターだけから作る(Lv1).</summary>
	public static AllInOneUnitData Parse(MasterUnitData _master)
	{
		AllInOneUnitData unit = new AllInOneUnitData();
		unit.master_ = _master;
		unit.lv_ = 1;
		unit.lvCap_ = 1;
		unit.color_ = new UnitParam.ATTRIBUTE[0];
		return unit;
	}

	public static AllInOneUnitData Parse(API.UnitData _data)
	{
		MasterUnitData master;
		// An unknown unit id leaves master null; the unit is still built, and IsPlayer then
		// returns false.
		MasterUnitData.Load().TryGetValue(_data.unitId_, out master);
		AllInOneUnitData unit = Parse(master);
		unit.partyId_ = _data.id_;
		unit.lv_ = _data.lv_;
		unit.exp_ = _data.exp_;
		unit.lvCap_ = _data.lvCap_;
		unit.color_ = (_data.color_ ?? new int[0]).Select(MasterUnitData.IntToAttribute).ToArray();
		return unit;
	}

	/// <summary>一フレームに数体ずつ作り、終わったら結果を渡す.</summary>
	public static IEnumerator ParseCoroutine(API.UnitData[] _units, Action<AllInOneUnitData[]> _result)
	{
		AllInOneUnitData[] units = new AllInOneUnitData[_units.Length];
		for (int i = 0; i < _units.Length; i++)
		{
			units[i] = Parse(_units[i]);
			// Yields after every tenth unit: 25 units pause twice, then the last five finish and
			// _result runs in that same frame.
			if (i % 10 == 9)
			{
				yield return null;
			}
		}
		_result(units);
	}
}
