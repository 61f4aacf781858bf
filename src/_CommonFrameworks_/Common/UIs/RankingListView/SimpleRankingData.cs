using UnityEngine;

/// <summary>
/// 簡易ランキングデータ。
/// </summary>
public class SimpleRankingData
{
	/// <summary>
	/// Plain data holder. No field is checked, so rank_ may be any int.
	/// </summary>
	public int id_;
	public string userName_;
	public int rank_;
	public int point_;
	public bool isMyData_;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
	public SimpleRankingData()
	{
	}
}
