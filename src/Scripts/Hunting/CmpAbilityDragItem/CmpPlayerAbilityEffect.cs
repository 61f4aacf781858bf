/*
 * Plays one ability effect and applies it to the units on the given squares, then destroys its own
 * object when the effect item reports it has finished. Initialize must run before AnimationPlay.
 */
using System.Collections;
using Battle;
using UnityEngine;

/// <summary>
/// プレイヤーのアビリティの演出(範囲のマス一つ分). CmpBattleEffectItemで流し、そのマスのユニットに効かせ、終わると消える.
/// </summary>
public class CmpPlayerAbilityEffect : MonoBehaviour
{
	private CmpBattleEffectItem effectItem_;

	/// <param name="_prefab">演出のプレハブ(アビリティのもの)</param>
	/// <param name="_infos">演出するマス(SquareStayInfo)</param>
	/// <param name="_units">効かせるユニット. nullならマスにいるユニット</param>
	public void Initialize(GameObject _prefab, ArrayList _infos, ArrayList _units, PlayerAbility _ability, CmpBattleUnitBase _user)
	{
		ArrayList targets = _units;
		// With no unit list, one entry is collected per square in _infos, so an empty square adds
		// a null entry to the targets.
		if (targets == null)
		{
			targets = new ArrayList();
			foreach (SquareStayInfo info in _infos)
			{
				targets.Add(info.currentUnit_);
			}
		}
		effectItem_ = CmpBattleEffectItem.CreateItem(0, _ability, _user, targets);
		effectItem_.transform.SetParent(transform, false);
		// Destroying this parent object also removes the effect item, since the item was parented
		// here.
		effectItem_.finishDelegate_ = (CmpBattleEffectItem _item) => Destroy(gameObject);
	}

	public void AnimationPlay()
	{
		effectItem_.AnimationPlay();
	}
}
