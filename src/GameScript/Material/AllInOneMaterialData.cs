/*
 * Combines each owned material entry from the server JSON with its master row, keeping the JSON
 * order and one result per entry.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 所持素材: サーバーの値とマスターをまとめたもの.
/// </summary>
public partial class AllInOneMaterialData
{
	/// <summary>マスターに無いIDならnull.</summary>
	public MasterMaterialData master_;
	public int volume_;
	public bool lock_;
	/// <summary>売却済み数と在庫数</summary>
	public int sellVolume_;
	public int stockVolume_;

	public static AllInOneMaterialData[] Parse(JsonData[] _list)
	{
		Dictionary<int, MasterMaterialData> master = MasterMaterialData.Load();
		return _list.Select(json =>
		{
			AllInOneMaterialData data = new AllInOneMaterialData();
			// An id missing from the master leaves master_ null, and the entry is still returned.
			master.TryGetValue(json.GetInt("id"), out data.master_);
			data.volume_ = json.GetInt("volume");
			data.lock_ = json.GetBool("lock");
			data.sellVolume_ = json.GetInt("sell_volume");
			data.stockVolume_ = json.GetInt("stock_volume");
			return data;
		}).ToArray();
	}
}
