/*
 * Runs an enemy's turn in two steps. HuntingAIAction.SelectAction picks an ability and the nearest
 * living unit of another type. HuntingAI then either uses the ability if the target is within
 * reach, or moves one square toward it. Distance is measured between square blocks of side
 * GetSquareCount, so large units are reached from any edge of their block.
 */
using System.Linq;

namespace Battle
{
	/// <summary>
	/// 敵の行動を選ぶ: 使えるアビリティを順に使い、一番近い相手を狙う.
	/// </summary>
	public class HuntingAIAction
	{
		/// <summary>選んだ行動</summary>
		public class Action
		{
			public UnitAbility ability_;
			public CmpBattleUnitBase target_;
		}

		public Action SelectAction(CmpBattleUnitBase _unit)
		{
			Action action = new Action();
			UnitAbility[] abilities = _unit.GetUsableAbility();
			if (abilities.Length > 0)
			{
				// Rotates through the usable abilities by turn count; for example, with 3
				// abilities turn 4 uses index 1. With none usable, ability_ stays null and
				// RunAbility refuses to act.
				action.ability_ = abilities[_unit.turnCount_ % abilities.Length];
			}
			// OrderBy is stable, so units at equal distance keep list order. The target is null
			// when no unit of another type is alive.
			action.target_ = _unit.parent_.unitList_
				.Where(unit => unit.unitType_ != _unit.unitType_ && !unit.IsDead())
				.OrderBy(unit => HuntingAI.GetDistance(_unit, unit))
				.FirstOrDefault();
			return action;
		}
	}

	/// <summary>
	/// 選んだ行動をする: 相手が隣のマスにいればアビリティを使い、いなければ一マス近づく(横を先に).
	/// </summary>
	public class HuntingAI
	{
		public bool RunAbility(CmpBattleUnitBase _unit, HuntingAIAction.Action _action)
		{
			// Only distance 0 or 1 qualifies. A diagonal neighbour has a gap of 1 on both axes,
			// for a total of 2, so it is out of reach and the unit walks instead.
			if (_action.ability_ == null || _action.target_ == null || GetDistance(_unit, _action.target_) > 1)
			{
				return false;
			}
			_unit.PlayAbility(_action.ability_, _action.target_);
			return true;
		}

		public void WalkToTarget(CmpBattleUnitBase _unit, HuntingAIAction.Action _action)
		{
			if (_action.target_ == null)
			{
				return;
			}
			SquaresPosition pos = _unit.currentPos_, target = _action.target_.currentPos_;
			// Example: a unit at x 2 with size 2 covers 2..3. A target at 5 gives +1, a target at
			// 0 with size 1 gives -1, and a target at 3 gives 0.
			int dx = Step(pos.x, _unit.GetSquareCount(), target.x, _action.target_.GetSquareCount());
			int dy = Step(pos.y, _unit.GetSquareCount(), target.y, _action.target_.GetSquareCount());
			// 向きの添字(0:左 1:下 2:右 3:上)
			if ((dx != 0 && Move(_unit, dx, 0, dx < 0 ? 0 : 2, target)) || dy == 0)
			{
				return;
			}
			Move(_unit, 0, dy, dy < 0 ? 1 : 3, target);
		}

		private static bool Move(CmpBattleUnitBase _unit, int _dx, int _dy, int _direction, SquaresPosition _target)
		{
			SquaresPosition next = new SquaresPosition(_unit.currentPos_.x + _dx, _unit.currentPos_.y + _dy);
			if (!_unit.parent_.MoveUnit(_unit, next))
			{
				return false;
			}
			// The facing is updated only after a successful move, so a refused step leaves the
			// direction unchanged.
			_unit.SetUnitDirection(_unit.GetDirection(CmpBattleUnitBase.DirectionArray[_direction], next, _target));
			return true;
		}

		// 一辺_size・_sizeマスの二つの間を詰める向き(重なっていれば0)
		private static int Step(int _pos, int _size, int _target, int _targetSize)
		{
			return _target > _pos + _size - 1 ? 1 : (_target + _targetSize - 1 < _pos ? -1 : 0);
		}

		// 二つの間のマス数(横と縦の隙間の和. 隣は1)
		private static int Gap(int _pos, int _size, int _target, int _targetSize)
		{
			// Example: a unit at x 0 with size 2 covers 0..1, and a target at 4 gives 4-1 = 3.
			// Overlapping spans give 0 through the outer Max.
			return System.Math.Max(0, System.Math.Max(_target - (_pos + _size - 1), _pos - (_target + _targetSize - 1)));
		}

		public static int GetDistance(CmpBattleUnitBase _unit, CmpBattleUnitBase _target)
		{
			return Gap(_unit.currentPos_.x, _unit.GetSquareCount(), _target.currentPos_.x, _target.GetSquareCount())
				+ Gap(_unit.currentPos_.y, _unit.GetSquareCount(), _target.currentPos_.y, _target.GetSquareCount());
		}
	}
}
