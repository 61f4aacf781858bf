/*
 * Reads the whole mercenary exp table on the first Load, grouped by type and then level. Later
 * calls serve from that cache. GetData goes through Load, so callers need no setup.
 */
using System.Collections.Generic;

/// <summary>
/// 傭兵(プレイヤー)レベルごとの累積経験値.
/// </summary>
public class MasterMercenaryExp
{
	/// <summary>
	/// Null until the first Load, then filled once and never refreshed.
	/// </summary>
	static Dictionary<int, Dictionary<int, MasterMercenaryExp>> master_ = null;

	public int type_;
	public int level_;
	public int exp_;

	/// <summary>_typeの、レベルをキーにした表.</summary>
	public static Dictionary<int, MasterMercenaryExp> Load(int _type = 0)
	{
		if (master_ == null)
		{
			master_ = new Dictionary<int, Dictionary<int, MasterMercenaryExp>>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_mercenary_exp))
			{
				MasterMercenaryExp data = new MasterMercenaryExp();
				data.type_ = (int)values.Values["type"];
				data.level_ = (int)values.Values["level"];
				data.exp_ = (int)values.Values["exp"];
				if (!master_.ContainsKey(data.type_))
				{
					master_[data.type_] = new Dictionary<int, MasterMercenaryExp>();
				}
				// If a type and level pair repeats, the last row read wins.
				master_[data.type_][data.level_] = data;
			}
		}
		// An unknown type gets a new empty table, so anything added to it is not kept.
		return master_.ContainsKey(_type) ? master_[_type] : new Dictionary<int, MasterMercenaryExp>();
	}

	public static MasterMercenaryExp GetData(int _type, int _level)
	{
		MasterMercenaryExp data;
		// Returns null when the level is not in that type's table.
		return Load(_type).TryGetValue(_level, out data) ? data : null;
	}
}
