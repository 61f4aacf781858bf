/*
 * Keeps one lazily created shared mercenary list. Parse swaps in a new list built from the JSON,
 * while Clear empties the current one in place, so a list reference held across a Parse goes
 * stale.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 傭兵(一緒に狩りに行けるほかのプレイヤー)の一覧(GetMercenaryListの答えから).
/// </summary>
public class MercenaryData
{
	static MercenaryData instance_ = null;

	public List<HuntingStage.SubMercenaryItem> mercenaryList_ = new List<HuntingStage.SubMercenaryItem>();

	public static MercenaryData GetInstance()
	{
		if (instance_ == null)
		{
			instance_ = new MercenaryData();
		}
		return instance_;
	}

	/// <summary>{"mercenary_list":[{"id", "name", "unit"}]}</summary>
	public void Parse(JsonData _json)
	{
		mercenaryList_ = _json.GetJsonArray("mercenary_list").Select(json => new HuntingStage.SubMercenaryItem(json)).ToList();
	}

	public void Clear()
	{
		mercenaryList_.Clear();
	}
}
