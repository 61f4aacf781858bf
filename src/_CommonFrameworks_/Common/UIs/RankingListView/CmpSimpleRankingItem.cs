using UnityEngine;

/// <summary>
/// 簡易ランキングアイテム.
/// シンプル版は順位、ユーザー名、ポイントだけ。
///
/// 1位■アイコン
/// 2位■アイコン
/// 3位■アイコン
/// それ以降は数字表記（アイコン非表示）。
/// </summary>
public class CmpSimpleRankingItem : MonoBehaviour
{
	/// <summary>
	/// 1位アイコン.
	/// </summary>
	public GameObject Rank1_;

	/// <summary>
	/// 2位アイコン.
	/// </summary>
	public GameObject Rank2_;

	/// <summary>
	/// 3位アイコン.
	/// </summary>
	public GameObject Rank3_;

	/// <summary>
	/// 順位テキスト(4位以降).
	/// </summary>
	public UILabel RankTextLabel_;

	/// <summary>
	/// ユーザー名Lbl.
	/// </summary>
	public UILabel NameTextLabel_;

	/// <summary>
	/// ポイントLbl.
	/// </summary>
	public UILabel PointTextLabel_;

    /// <summary>
    /// ◆メソッド：Start.
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// ◆メソッド：Update.
    /// </summary>
    void Update()
    {
    }

	/// <summary>
	/// 表示反映.
	/// </summary>
	/// <param name="_rank">ランク.</param>
	/// <param name="_name">名前.</param>
	/// <param name="_point">ポイント.</param>
	public void setTexts(int _rank, string _name, int _point)
	{
		NameTextLabel_.text = _name;
		// NGUI colour tag: only "pt" turns green and the number keeps the label colour. For
		// example, 1200 gives "1200[00ff00]pt".
		PointTextLabel_.text = "" + _point + "[00ff00]pt";

		// Every branch sets all three icons and the text, so a later call never leaves an icon
		// from an earlier rank visible.
		switch (_rank)
		{
			case 1:
			Rank1_.SetActive(true);
			Rank2_.SetActive(false);
			Rank3_.SetActive(false);
			RankTextLabel_.text = string.Empty;
			break;
			case 2:
			Rank1_.SetActive(false);
			Rank2_.SetActive(true);
			Rank3_.SetActive(false);
			RankTextLabel_.text = string.Empty;
			break;
			case 3:
			Rank1_.SetActive(false);
			Rank2_.SetActive(false);
			Rank3_.SetActive(true);
			RankTextLabel_.text = string.Empty;
			break;
			// Rank 4 and up, and also 0 or negative ranks, get number text and no icon.
			default:
			Rank1_.SetActive(false);
			Rank2_.SetActive(false);
			Rank3_.SetActive(false);
			RankTextLabel_.text = _rank + CommonUtility.GetRankingUnit(_rank, false);
			break;
		}
	}
}
