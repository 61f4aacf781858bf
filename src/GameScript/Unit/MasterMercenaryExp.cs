using System.Collections.Generic;

/// <summary>
/// 傭兵(プレイヤー)レベルごとの累積経験値.
/// </summary>
public class MasterMercenaryExp
{
	static Dictionary<int, MasterMercenaryExp> master_ = null;

	public int type_;
	public int level_;
	public int exp_;

	/// <summary>レベルをキーにした表.</summary>
	public static Dictionary<int, MasterMercenaryExp> Load()
	{
		if (master_ == null)
		{
			master_ = new Dictionary<int, MasterMercenaryExp>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_mercenary_exp))
			{
				MasterMercenaryExp data = new MasterMercenaryExp();
				data.type_ = (int)values.Values["type"];
				data.level_ = (int)values.Values["level"];
				data.exp_ = (int)values.Values["exp"];
				master_[data.level_] = data;
			}
		}
		return master_;
	}

	public static MasterMercenaryExp GetData(int _type, int _level)
	{
		MasterMercenaryExp data;
		return Load().TryGetValue(_level, out data) && data.type_ == _type ? data : null;
	}
}
