/*
 * Enemy-side battle unit that fills in CmpBattleUnitBase's hook methods. Setup builds an ability
 * slot from the status action list and, for large units with a piece sprite, starts a coroutine
 * that stocks five CmpUnitBreakUp objects. When HP damage lands on a large unit, a burst starts on
 * the first idle stock with a fragment count scaled to the damage, and the stocks are destroyed
 * once the death fade reaches Gone. It also drives a summon entry effect through
 * SettingSummonEffect, StartSummon, and then the finish callback or SummonSkip. Facing is chosen
 * from the party area, turn choices go to the status AI, and the hit-rate adjustment is kept
 * between -25 and 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

///////////////////////////////////////////チーム用///////////////////////////////
namespace Battle {
    public class CmpBattleEnemyUnit : CmpBattleUnitBase {

		private CmpEffectSummon cmpSummon_;

        /// <summary>
        /// True from SettingSummonEffect until the summon effect calls back or SummonSkip runs.
        /// </summary>
        public bool isSummon_ { get; private set; }
        /// <summary>
        /// True from SettingSummonEffect until StartSummon or SummonSkip runs.
        /// </summary>
        public bool isWaitSummon_ { get; private set; }

		public ParserHuntingStage.Enemy baseData_;

        public int dropRank_ { get; set; }

        /// <summary>
        /// Number of break-up objects stocked for a large unit; several hits close together each
        /// take a free one until all are busy.
        /// </summary>
        private static readonly int LargeDamageStockMax = 5;
        private GameObject largeDamagePrefab_;
        private Sprite largeDamageSprite_;
        private ArrayList largeDamageObjs_;

        // 座標変更
        protected override void SetLocalCenterAnchor() {
            // Large units anchor at half the square size divided by 100; a 200 by 200 square gives
            // (1, 1, 0).
            if (unitSize_ == CmpBattleUnitBase.UnitSize.Large) {
                Vector2 cArea = parent_.GetSquareSize();
                var cPos = new Vector3(0.0f, 0.0f, 0.0f);

                cPos.x += cArea.x / 100.0f / 2.0f;
                cPos.y += cArea.y / 100.0f / 2.0f;
                if (anchorObject_) {
                    anchorObject_.transform.localPosition = cPos;
                }
            } else {
                // 通常
                base.SetLocalCenterAnchor();
            }
        }

		/// <summary>
		/// Must run before StartSummon, which only animates when cmpSummon_ has been created.
		/// </summary>
		public void SettingSummonEffect()
		{
			isSummon_ = true;
			isWaitSummon_ = true;
			cmpSummon_ = CmpEffectSummon.CreateEffect(this);
			cmpSummon_.finishDelegate_ = OnEffectSummonFinish;
		}

		public void StartSummon()
		{
			if(cmpSummon_)
			{
				cmpSummon_.StartAnimation();
			}
            // 瓦礫落下のSE
            SoundResource.SE_HUNT_TYPE se_type = SoundResource.SE_HUNT_TYPE.ENEMY_SUMMON;
            Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.HuntSE(se_type), 1.0f);

            isWaitSummon_ = false;
		}

		public void OnEffectSummonFinish()
		{
			isSummon_ = false;
		}

		/// <summary>
		/// Shows the effect at full alpha, destroys it, clears both summon flags and makes the unit
		/// visible directly.
		/// </summary>
		public void SummonSkip()
		{
			if(cmpSummon_)
			{
				cmpSummon_.SetAlpha(1.0f);
				cmpSummon_.DestroyObject();
			}
            isWaitSummon_ = false;
			isSummon_ = false;
            SetVisibleUnit(true);
        }

        /// <summary>
        /// With no action list, abilitySlot_ ends up null; otherwise it holds one UnitAbility for
        /// each action entry, in list order.
        /// </summary>
        public void SettingAbility()
        {
            var actionSlot = status_.unitActionList_;

            var unitAbilities = (UnitEnemyAbilitySlot)null;
            if (actionSlot != null) {
                unitAbilities = new UnitEnemyAbilitySlot();
                unitAbilities.Initialize();
                for (int i = 0, length = status_.unitActionList_.Length; i < length; ++i) {
                    UnitAbility unity_ability = new UnitAbility();
                    unity_ability.SettingData(unitType_, actionSlot[i]);
                    unitAbilities.AddAbility(unity_ability);
                }
            }


            abilitySlot_ = unitAbilities;
        }

        // 位置を決める
        public override void SettingPosition() {
            

            // 基準点のマスを取得
            base.SettingPosition();

            // プレイヤーの位置を比較
            SquaresPosition cPartyPos = parent_.GetPartyAreaPos();

            // Differences in squares from this unit to the party. Example: party x 5 and unit x 8
            // give nX = -3, so the unit faces Left; when nX is between -1 and 1 and nZ is 1 or
            // less, it faces Down.
            int nX = cPartyPos.x - currentPos_.x;
            int nZ = cPartyPos.y - currentPos_.y;

            // デフォルトは、左側
            UnitDirection cDirect = UnitDirection.Left;

            // プレイヤーの位置の差を見て、向きを決める
            if (nX < -1) { /* 左側 */ cDirect = UnitDirection.Left;
            } else if (1 < nX) { /* 右側 */ cDirect = UnitDirection.Right;
            } else if (1 < nZ) { /* 上側 */ cDirect = UnitDirection.Up;
            } else { /* 下側 */ cDirect = UnitDirection.Down; }

            // 方向を決める
            SetUnitDirection(cDirect);
        }

        protected override void _Start() { }

        protected override void _Update() { }

        protected override void _InitSetting()
        {
            SettingAbility();

            isSummon_ = false;
            isWaitSummon_ = false;

            if (unitSize_ == UnitSize.Large) {
                largeDamagePrefab_ = Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Hunting, "Prefabs/Hunting/Parts/BreakUp");

                if (unitAsset_ != null) {
                    largeDamageSprite_ = unitAsset_.GetPieceSprite();
                } else {
                    largeDamageSprite_ = null;
                }

                largeDamageObjs_ = new ArrayList();

                // The stock is filled over several frames, so damage taken before it is done finds
                // fewer free objects, or none.
                StartCoroutine(_LoadLargeEffect());
            }
        }

        protected override void _Destroy()
        {
            cmpSummon_ = null;

            largeDamagePrefab_ = null;
            largeDamageSprite_ = null;
        }

        protected override void _InitReady() { }

        ////////////////////////////////////////////////////////////////////////////////

        private IEnumerator _LoadLargeEffect() {
            yield return 0;

            if (unitSize_ == UnitSize.Large && largeDamageSprite_ != null) {
                // Each object is added to the list only after its StockSetup completes, so
                // UnitHpDamage never picks up a half-built stock.
                while (largeDamageObjs_.Count < LargeDamageStockMax) {
                    var damageAnimObject = GameObject.Instantiate(largeDamagePrefab_) as GameObject;
                    yield return 0;

                    damageAnimObject.transform.parent = this.transform;
                    damageAnimObject.transform.localPosition = GetLocalCenterPos();
                    var breakup = damageAnimObject.GetComponent<CmpUnitBreakUp>();
                    breakup.sprite_ = largeDamageSprite_; // 破片の画像を変更 prefab / break_up

                    // Each stock holds 5 fragments, matching the cap applied in UnitHpDamage.
                    const float maxAmount = 5.0f;
                    yield return StartCoroutine(breakup.StockSetup((int)maxAmount));

                    largeDamageObjs_.Add(damageAnimObject);
                }
            }
        }

        ////////////////////////////////////////////////////////////////////////////////

        protected override void SetUnitKoma(UnitParam.UNIT_RARITY _rarity)
        {
            Sprite _koma = null;

            if (unitOptionAsset_ != null) {
                _koma = unitOptionAsset_.GetHuntEnemyKoma(unitSize_);
            }


            if (cmpActionMotion_ != null) {
                // Large units get the large frame type and all others the small one.
                var koma_type = (unitSize_ == CmpBattleEnemyUnit.UnitSize.Large) ? BATTLE_EMERGE_FRAME_TYPE.LARGE : BATTLE_EMERGE_FRAME_TYPE.SMALL;
                cmpActionMotion_.SetKoma(_koma, (int)koma_type);
            }
        }

        protected override void _UpdateInit() { }

        protected override void _UpdateIdle() { }

        protected override void _UpdateWait() { }

        protected override void _UpdateAction() { }

        protected override void _UpdateCharge() { }

        protected override void _UpdateThink() {
			// 何をするのか、何を攻撃するのか、どこに移動するのかを決める
			var cAction = status_.huntingAIAction_.SelectAction(this);

			// When RunAbility returns false the unit walks toward its target instead; turnCount_
			// only counts turns where an ability ran.
			if (status_.huntingAI_.RunAbility(this, cAction) == false) {
				status_.huntingAI_.WalkToTarget(this, cAction);
			} else {
				turnCount_++;
			}
		 }

        protected override void _UpdateFinish() { }

        // 死亡
        protected override void _DeathAnimSetup() {
            // _DeathAnimUpdate waits for this fade to reach Gone before ending the death sequence.
            RequestFadeOut(140.0f);
        }

        // 死亡
        protected override void _DeathAnimUpdate() {

            // The break-up stocks are destroyed only after the fade finishes, and then the death
            // state moves to Finish.
            if (fadeState_ == FadeState.Gone) {
                if (largeDamageObjs_ != null) {
                    foreach (GameObject obj in largeDamageObjs_) {
                        if (obj == null) {
                            continue;
                        }
                        Destroy(obj);
                    }
                    largeDamageObjs_.Clear();
                }
                deathState_ = DeathState.Finish;
            }
        }

        // ダメージ計算
        protected override void UnitHpDamage(float _point) {
            base.UnitHpDamage(_point);

            // 大きいとき
            if (0.0f < _point && unitSize_ == UnitSize.Large && largeDamageSprite_ != null) {

                // 何個破片が作られるか？
                float dameageToMaxRate = (_point / (GetMaxHP() / 10.0f));
                float maxAmount = 5.0f;
                int breakNum = Mathf.CeilToInt(maxAmount * dameageToMaxRate);

                // 通常サイズの定数を超えないように
                int rate = (maxAmount < breakNum) ? (int)maxAmount : breakNum;

                // ストック済みのオブジェクトで空いている箇所に入れる
                if (largeDamageObjs_ != null) {
                    // Only the first idle stock is used; when all five are busy this hit shows no
                    // fragments.
                    foreach (GameObject cObj in largeDamageObjs_) {
                        var cBreakUp = cObj.GetComponent<CmpUnitBreakUp>();
                        // Unity's bool conversion makes this true when the component is missing or
                        // destroyed.
                        if (cBreakUp == false) {
                            continue;
                        }

                        if (cBreakUp.CheckIsWait()) {
                            cBreakUp.RequestStartAnimation(rate);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Large units use thresholds of -1 on the negative side and 2 on the positive side and
        /// check x before z. Example: a check square one step right on the same row matches none of
        /// them, so index 0 is used.
        /// </summary>
        public override UnitDirection GetDirection(UnitDirection _direction, SquaresPosition _currentPos, SquaresPosition _checkPos) {
            // 大きいモブの場合は、通常と異なる比較処理で行う
            if (unitSize_ == UnitSize.Large) {

                // 計算式
                int nX = _checkPos.x - _currentPos.x;
                int nZ = _checkPos.y - _currentPos.y;
                int nDirect = 0;

                /////////// 計算
                // 最も近い方向を選ぶ
                if (nX <= -1) {
                    nDirect = 0;
                } else if (2 <= nX) {
                    nDirect = 2;
                } else if (2 <= nZ) {
                    nDirect = 3;
                } else if (nZ <= -1) {
                    nDirect = 1;
                }

                // 配列を元にして、向きを返す
                return CmpBattleUnitBase.DirectionArray[nDirect];
            }

            // こちらは引数と同じ値を返す
            return base.GetDirection(_direction, _currentPos, _checkPos);
        }

        /// <summary>
        /// Copies the slot's abilities into a new array of length abilityCount_, in slot order.
        /// </summary>
        public override UnitAbility[] GetUsableAbility()
        {
            var slot = (UnitEnemyAbilitySlot)abilitySlot_;
            int count = slot.abilityCount_;

            UnitAbility[] abilities = new UnitAbility[count];
            for(int i=0; i<count; ++i){
                abilities[i] = slot.GetAbility(i);
            }

            return abilities;
        }

        /// <summary>
        /// Example: hit 80 against evasion 120 gives -10; hit 40 against 200 gives -40, clamped to
        /// -25; hit 100 against 50 gives 12.5, clamped to 0, so the result is never positive.
        /// </summary>
        protected override float _GetHitrateComparisonValue(CmpBattleUnitBase _attackerUnit)
        {
            // 基本命中率
            var hitrate_base = _attackerUnit.GetStatusHitrate();

            // 外した敵の回避値
            var evasion_base = GetStatusEvasion();

            // ランダム加算なし
            // 加算される数値
            var result = (hitrate_base - evasion_base) * 0.25f;

            if (0.0f < result) {
                result = 0.0f;
            }
            else if (result < -(25.0f)) {
                result = -(25.0f);
            }

            return result;
        }
    }
}
