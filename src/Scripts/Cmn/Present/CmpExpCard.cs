/*
 * ExpCard holds one unit's experience state. CmpExpCard animates it from currentExp_ to
 * currentExp_ plus addExp_, writing progress and levels back into the card. Call SetAcquisition
 * first, then StartExpUpdate; SetExpSkip jumps to the end.
 */
using UnityEngine;

/// <summary>
/// 経験値を得るユニット一体.
/// </summary>
public class ExpCard
{
	public AllInOneUnitData unit_;
	// 得る経験値
	public int addExp_;
	public int level;
	// レベルごとの累積経験値(添字がレベル-1)
	public int[] expTable_;
	public int currentExp_;
	public bool isSurvival_;
	public Sprite iconSprite_;

	public ExpCard(AllInOneUnitData _unit, int _addExp)
	{
		unit_ = _unit;
		addExp_ = _addExp;
	}
}

/// <summary>
/// 経験値カード: 得た経験値を一秒かけて足し、レベルを上げて見せる.
/// </summary>
public class CmpExpCard : MonoBehaviour
{
	public enum State
	{
		Idle,
		BonusEnd,	// ボーナス演出の終わり
		Exp,		// 経験値を足している
		End,
	}

	public State state_ = State.Idle;
	public UILabel label_level_;
	public UI2DSprite sp_icon_;

	private ExpCard card_;
	private int targetExp_;
	private float exp_;

	public void SetAcquisition(ExpCard _card, bool _bonus)
	{
		card_ = _card;
		exp_ = _card.currentExp_;
		targetExp_ = _card.currentExp_ + _card.addExp_;
		sp_icon_.sprite2D = _card.iconSprite_;
		SetExp(exp_);
	}

	public void StartBonusUpdate()
	{
		state_ = State.BonusEnd;
	}

	public void StartExpUpdate()
	{
		state_ = State.Exp;
	}

	public void SetExpSkip()
	{
		SetExp(targetExp_);
		state_ = State.End;
	}

	void Update()
	{
		if (state_ == State.Exp)
		{
			// Adding addExp_ per second ends in about one second; 200 exp at 50 ms per frame adds
			// 10 a frame, capped at the target.
			SetExp(Mathf.Min(targetExp_, exp_ + card_.addExp_ * Time.deltaTime));
			if (exp_ >= targetExp_)
			{
				state_ = State.End;
			}
		}
	}

	private void SetExp(float _exp)
	{
		exp_ = _exp;
		card_.currentExp_ = (int)_exp;
		// expTable_[level] is the total needed for the next level; with table {0,100,250}, level 1
		// and exp 260, the level rises to 3 and stops at the table's end.
		while (card_.level < card_.expTable_.Length && card_.expTable_[card_.level] <= card_.currentExp_)
		{
			card_.level++;
		}
		label_level_.text = "Lv " + card_.level;
	}
}
