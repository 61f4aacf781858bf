/*
 * Defines the unit sides, directions and frame sizes for battle, and the base component of every
 * battle unit. Initialize places a unit. On each unpaused frame the unit runs its subclass hook
 * and the fade, then either the death sequence or a state loop. In that loop it idles until the
 * manager's battle starts, charges for 2 s and thinks. Then it either acts until the ability
 * effect is gone or waits 0.5 s, and starts charging again. Abilities land through ActAbility,
 * which changes HP. At 0 HP a fade-out starts, and when it ends deathState_ becomes Finish, which
 * the manager uses to remove the unit. Subclasses fill in the empty virtual hooks.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>ユニットの陣営</summary>
	public enum UnitType
	{
		Party,
		Enemy,
	}

	/// <summary>ユニットの向き</summary>
	public enum UnitDirection
	{
		Left,
		Down,
		Right,
		Up,
	}

	/// <summary>行動する時の枠(コマ)の大きさ</summary>
	public enum BATTLE_EMERGE_FRAME_TYPE
	{
		SMALL,
		LARGE,
	}

	/// <summary>
	/// バトルのユニット(味方・敵)の基底.
	/// 置かれると(Initialize)バトルの開始を待ち、溜まるたびに考えて(_UpdateThink)行動するか歩く.
	/// アビリティを受けるとHPが減り(ActAbility)、0になるとフェードアウトして終わる(deathState_がFinish).
	/// </summary>
	public class CmpBattleUnitBase : MonoBehaviour
	{
		public enum UnitSize
		{
			Small,
			// 2x2マス
			Large,
		}

		public enum FadeState
		{
			None,
			FadeOut,
			Gone,
		}

		public enum DeathState
		{
			None,
			Start,
			Anim,
			Finish,
		}

		private enum State
		{
			Init,
			Idle,
			Charge,
			Think,
			Action,
			Wait,
			Finish,
		}

		/// <summary>向き(添字 0:左 1:下 2:右 3:上)</summary>
		public static readonly UnitDirection[] DirectionArray = { UnitDirection.Left, UnitDirection.Down, UnitDirection.Right, UnitDirection.Up };

		// 行動が溜まるまでの秒数
		private const float ChargeTime = 2.0f;
		// 一マス歩く秒数
		private const float WalkTime = 0.5f;
		// 命中率(%)の基本値. 相手との差(_GetHitrateComparisonValue)を足す
		private const float BaseHitRate = 100.0f;
		// 倒れた時のフェードアウトの速さ
		private const float DeathFadeSpeed = 140.0f;

		// ユニットの中心
		public GameObject anchorObject_;
		public SpriteRenderer unitSprite_;
		public CmpActionMotion cmpActionMotion_;

		public CmpBattleUnitManager parent_ { get; private set; }
		public UnitType unitType_ { get; private set; }
		public UnitSize unitSize_ { get; private set; }
		public UnitStatus status_ { get; private set; }
		public AllInOneUnitData unitData_ { get; private set; }
		public UnitBuffManager buffManager_ { get; private set; }
		/// <summary>いるマス(大きいユニットは左下)</summary>
		public SquaresPosition currentPos_ { get; set; }
		public UnitDirection direction_ { get; private set; }
		/// <summary>行動した回数</summary>
		public int turnCount_ { get; protected set; }
		public DeathState deathState_ { get; protected set; }

		protected UnitAsset unitAsset_;
		protected UnitOptionAsset unitOptionAsset_;
		// アビリティの枠(敵はUnitEnemyAbilitySlot)
		protected object abilitySlot_;
		protected FadeState fadeState_;

		private State state_;
		// 溜め・歩きの残り秒数
		private float time_;
		/// <summary>
		/// Alpha on a 0 to 255 scale during a fade; it is turned into 0 to 1 for the sprite color.
		/// </summary>
		private float alpha_;
		private float fadeSpeed_;
		/// <summary>
		/// The effect from the latest PlayAbility. The Action state waits until this object is
		/// destroyed, after which Unity's null test reports it as false.
		/// </summary>
		private CmpBattleEffectItem actionEffect_;

		/// <summary>バトルに置く.</summary>
		public void Initialize(CmpBattleUnitManager _parent, UnitType _type, AllInOneUnitData _data, UnitStatus _status, SquaresPosition _pos, UnitAsset _asset, UnitOptionAsset _option)
		{
			parent_ = _parent;
			unitType_ = _type;
			unitData_ = _data;
			status_ = _status;
			// The size comes from the status and decides how many squares the unit covers.
			unitSize_ = _status.size_;
			currentPos_ = _pos;
			unitAsset_ = _asset;
			unitOptionAsset_ = _option;
			buffManager_ = new UnitBuffManager();
			// The asset must already be loaded; CmpBattleUnitManager.LoadAsset reads its sprites
			// before it creates a unit.
			unitSprite_.sprite = _asset.GetFrontSprite();

			// Order: subclass setup, placement on its square, the rarity frame, then Init for the
			// first Update.
			_InitSetting();
			SettingPosition();
			SetUnitKoma(_data.master_.rarity_);
			state_ = State.Init;
		}

		private void Start()
		{
			_Start();
		}

		private void Update()
		{
			// While the game is paused nothing advances: no hooks, no fade and no timers.
			if (HuntingGameManager.instance.isPause)
			{
				return;
			}
			_Update();
			UpdateFade();

			// Once a unit is dying, the state loop is skipped from then on, so a dead unit never
			// charges or acts again.
			if (deathState_ != DeathState.None)
			{
				// UnitHpDamage sets Start. The setup runs once, then Anim repeats until the fade
				// reports Gone.
				if (deathState_ == DeathState.Start)
				{
					_DeathAnimSetup();
					deathState_ = DeathState.Anim;
				}
				if (deathState_ == DeathState.Anim)
				{
					_DeathAnimUpdate();
				}
				return;
			}

			switch (state_)
			{
			// Init lasts one frame: its hooks run, then the unit idles.
			case State.Init:
				_UpdateInit();
				_InitReady();
				state_ = State.Idle;
				break;
			case State.Idle:
				_UpdateIdle();
				// Only Idle checks isBattle_; a unit that is already charging keeps its loop until
				// FinishBattle.
				if (parent_.isBattle_)
				{
					StartCharge();
				}
				break;
			case State.Charge:
				_UpdateCharge();
				// Timers use deltaTime, so the 2 s charge lasts about 120 frames at 60 fps.
				time_ -= Time.deltaTime;
				if (time_ <= 0.0f)
				{
					state_ = State.Think;
				}
				break;
			// The state and timer are set before the hook, so a hook that calls PlayAbility
			// replaces them with Action.
			case State.Think:
				// 行動(PlayAbility)しなければ、歩く間待つ
				state_ = State.Wait;
				time_ = WalkTime;
				_UpdateThink();
				break;
			case State.Action:
				_UpdateAction();
				// actionEffect_ tests false once finishDelegate_ has destroyed the effect object.
				if (!actionEffect_)
				{
					StartCharge();
				}
				break;
			case State.Wait:
				_UpdateWait();
				time_ -= Time.deltaTime;
				if (time_ <= 0.0f)
				{
					StartCharge();
				}
				break;
			// Set by FinishBattle; from then on only _UpdateFinish runs each frame.
			case State.Finish:
				_UpdateFinish();
				break;
			}
		}

		private void OnDestroy()
		{
			_Destroy();
		}

		private void StartCharge()
		{
			time_ = ChargeTime;
			state_ = State.Charge;
		}

		/// <summary>バトルが終わった.</summary>
		public void FinishBattle()
		{
			state_ = State.Finish;
		}

		public bool IsDead()
		{
			// True from the moment HP reaches 0, during the fade as well, and not only after
			// Finish.
			return deathState_ != DeathState.None;
		}

		/// <summary>一辺のマス数</summary>
		public int GetSquareCount()
		{
			// A large unit covers a 2x2 block with currentPos_ as its lower-left corner.
			return unitSize_ == UnitSize.Large ? 2 : 1;
		}

		/// <summary>今のマスに置く.</summary>
		public virtual void SettingPosition()
		{
			// Uses the grid position of currentPos_, so callers set currentPos_ first, as MoveUnit
			// does.
			transform.localPosition = parent_.cmpSquares_.GetSquareLocalPosition(currentPos_);
			SetLocalCenterAnchor();
		}

		protected virtual void SetLocalCenterAnchor()
		{
			anchorObject_.transform.localPosition = Vector3.zero;
		}

		public Vector3 GetLocalCenterPos()
		{
			return anchorObject_.transform.localPosition;
		}

		/// <summary>
		/// Stores the direction and flips the sprite only for Right; Up and Down leave the
		/// left-facing image unflipped.
		/// </summary>
		public void SetUnitDirection(UnitDirection _direction)
		{
			direction_ = _direction;
			// 画像は左向き
			unitSprite_.flipX = _direction == UnitDirection.Right;
		}

		/// <summary>_currentPosから_checkPosへ向く時の向き. 普通のユニットは_direction.</summary>
		public virtual UnitDirection GetDirection(UnitDirection _direction, SquaresPosition _currentPos, SquaresPosition _checkPos)
		{
			// Base units ignore the positions; a subclass can override this to derive the
			// direction from them.
			return _direction;
		}

		public void SetVisibleUnit(bool _visible)
		{
			unitSprite_.enabled = _visible;
		}

		public virtual UnitAbility[] GetUsableAbility()
		{
			// Base units have no abilities; they return an empty array rather than null.
			return new UnitAbility[0];
		}

		/// <summary>アビリティの演出を相手の所で流す(当たると相手のActAbility). 流れ終わるまで行動中.</summary>
		public void PlayAbility(UnitAbility _ability, CmpBattleUnitBase _target)
		{
			// The effect is parented to the target, so it plays at the target's center and moves
			// with it.
			CmpBattleEffectItem item = CmpBattleEffectItem.CreateItem(0, _ability, this, _target);
			item.transform.SetParent(_target.transform, false);
			item.transform.localPosition = _target.GetLocalCenterPos();
			// When the animation finishes, the effect destroys its own object, which ends the
			// user's Action state.
			item.finishDelegate_ = (CmpBattleEffectItem _item) => Destroy(_item.gameObject);
			item.AnimationPlay();
			actionEffect_ = item;
			state_ = State.Action;
			parent_.ShowActionInfo(this, _ability);
		}

		/// <summary>
		/// アビリティを受ける. 支援は味方だけを回復し、それ以外は敵だけに当たってダメージと使い手の追加効果を与える.
		/// </summary>
		/// <param name="_isHitCheck">命中を判定する</param>
		public void ActAbility(CmpBattleUnitBase _user, UnitAbility _ability, bool _isHitCheck)
		{
			bool isSupport = _ability.data_.typeInfo_.category_ == AbilityParam.ABILITY_CATEGORY.SUPPORT;
			// Skips dead targets and the wrong side: a support ability affects only units on the
			// user's side, and any other ability only units on the other side. For example, a
			// party heal aimed at an enemy stops here.
			if (IsDead() || isSupport != (_user.unitType_ == unitType_))
			{
				return;
			}
			if (isSupport)
			{
				// Healing reuses damage with a negative amount, and the clamp caps HP at maxHp_.
				// Support never misses and adds no effects.
				UnitHpDamage(-_ability.data_.power_);
				return;
			}
			// Random.Range(0, 100) returns 0 to 99, and a roll at or above the hit rate misses. A
			// rate of 100 never misses; a rate of 70 misses on rolls 70 to 99, a 30% chance.
			if (_isHitCheck && GetHitRate(_user) <= Random.Range(0, 100))
			{
				TraceLogUtility.Log(name + ": miss");
				return;
			}
			UnitHpDamage(_ability.data_.power_);
			// Each of the user's add effects is rolled on its own; a rate_ of 25 gives a 25%
			// chance of that buff.
			foreach (AddEffectData effect in _user.status_.addEffect_)
			{
				if (Random.Range(0, 100) < effect.rate_)
				{
					buffManager_.AddBuff(effect.type_);
				}
			}
		}

		/// <summary>_attackerの攻撃が当たる率(%)</summary>
		public float GetHitRate(CmpBattleUnitBase _attacker)
		{
			// Base 100 plus the subclass's comparison value; the base class adds 0.
			return BaseHitRate + _GetHitrateComparisonValue(_attacker);
		}

		protected virtual float _GetHitrateComparisonValue(CmpBattleUnitBase _attackerUnit)
		{
			return 0.0f;
		}

		/// <summary>HPを減らす(負なら回復). 0になると倒れる.</summary>
		protected virtual void UnitHpDamage(float _point)
		{
			// Clamped to 0 to maxHp_: 30 HP taking 50 becomes 0, and healing 20 at 90/100 stops at
			// 100.
			status_.hp_ = Mathf.Clamp(status_.hp_ - _point, 0.0f, status_.maxHp_);
			TraceLogUtility.Log(string.Format("{0}: HP {1}/{2}", name, status_.hp_, status_.maxHp_));
			// Start lets the next Update begin the fade, and because IsDead is now true, later
			// hits are ignored.
			if (status_.hp_ <= 0.0f)
			{
				deathState_ = DeathState.Start;
			}
		}

		public float GetMaxHP()
		{
			return status_.maxHp_;
		}

		public float GetStatusHitrate()
		{
			return status_.hitrate_;
		}

		public float GetStatusEvasion()
		{
			return status_.evasion_;
		}

		/// <param name="_speed">一秒に下げるアルファ(255で不透明)</param>
		protected void RequestFadeOut(float _speed)
		{
			// A fade always starts from fully opaque, 255.
			alpha_ = 255.0f;
			fadeSpeed_ = _speed;
			fadeState_ = FadeState.FadeOut;
		}

		private void UpdateFade()
		{
			if (fadeState_ != FadeState.FadeOut)
			{
				return;
			}
			// With DeathFadeSpeed 140, alpha falls from 255 to 0 in about 1.8 s.
			alpha_ -= fadeSpeed_ * Time.deltaTime;
			Color color = unitSprite_.color;
			// Max keeps the alpha from going negative on the last frame.
			color.a = Mathf.Max(alpha_, 0.0f) / 255.0f;
			unitSprite_.color = color;
			if (alpha_ <= 0.0f)
			{
				// Gone stops further fading, and _DeathAnimUpdate waits for it.
				fadeState_ = FadeState.Gone;
			}
		}

		protected virtual void _DeathAnimSetup()
		{
			RequestFadeOut(DeathFadeSpeed);
		}

		protected virtual void _DeathAnimUpdate()
		{
			if (fadeState_ == FadeState.Gone)
			{
				deathState_ = DeathState.Finish;
			}
		}

		/// <summary>
		/// Empty in the base; Initialize calls it with the unit's rarity.
		/// </summary>
		protected virtual void SetUnitKoma(UnitParam.UNIT_RARITY _rarity) { }

		/// <summary>
		/// The hooks from here on are empty in the base. Subclasses override the ones they need,
		/// and Update calls them in the state order above.
		/// </summary>
		protected virtual void _Start() { }

		protected virtual void _Update() { }

		protected virtual void _InitSetting() { }

		protected virtual void _InitReady() { }

		protected virtual void _Destroy() { }

		protected virtual void _UpdateInit() { }

		protected virtual void _UpdateIdle() { }

		protected virtual void _UpdateCharge() { }

		protected virtual void _UpdateThink() { }

		protected virtual void _UpdateAction() { }

		protected virtual void _UpdateWait() { }

		protected virtual void _UpdateFinish() { }
	}
}
