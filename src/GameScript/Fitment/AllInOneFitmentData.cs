/*
 * Combines each owned equipment entry from the server JSON with its master row, giving one result
 * per JSON entry in the same order.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 所持装備: サーバーの値とマスターをまとめたもの.
/// </summary>
public partial class AllInOneFitmentData
{
	/// <summary>マスターに無いIDならnull.</summary>
	public MasterFitmentData master_;
	public int volume_;
	public bool lock_;
	/// <summary>レシピの状態(2:未開放)</summary>
	public int makeFlag_;

	public static AllInOneFitmentData[] Parse(JsonData[] _list)
	{
		Dictionary<int, MasterFitmentData> master = MasterFitmentData.Load();
		return _list.Select(json =>
		{
			AllInOneFitmentData data = new AllInOneFitmentData();
			// TryGetValue sets master_ to null for an unknown id, and the entry is still kept.
			master.TryGetValue(json.GetInt("id"), out data.master_);
			data.volume_ = json.GetInt("volume");
			data.lock_ = json.GetBool("lock");
			data.makeFlag_ = json.GetInt("make_flag");
			return data;
		}).ToArray();
	}
}
