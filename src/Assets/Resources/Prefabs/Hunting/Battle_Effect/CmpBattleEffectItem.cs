/*
 * Plays an ability's effect animation on a child object, applies the ability to its targets
 * partway through, and reports when it ends. CreateItem builds a new GameObject carrying this
 * component, stores the user, ability and targets, and calls Initialize, which instantiates the
 * ability's effect prefab and hides it. AnimationPlay shows the effect and raises a request flag,
 * and the next Update calls Play to restart the animator, set its color and play the sound effect.
 * Update then tracks layer 0's normalized time: at 0.6 every target receives the ability once, and
 * at 1.0 finishDelegate_ is invoked, the effect is hidden and IsUse turns false.
 */
using UnityEngine;
using System.Collections;

namespace Battle {
    public class CmpBattleEffectItem : MonoBehaviour {

        /// <summary>
        /// Receives the item that finished, so one handler can serve many effect items and tell
        /// them apart.
        /// </summary>
        public delegate void OnAbilityEffectFinish(CmpBattleEffectItem _item);

        public GameObject animatorPrefab_;

        public Animator animator_;
        /// <summary>
        /// Hash of the state the animator is in right after instantiation; Play restarts this state
        /// from time zero.
        /// </summary>
        private int stateNameHash_;

        /// <summary>
        /// True from Play until the animation reaches its end; Update only checks animation
        /// progress while this is set.
        /// </summary>
        private bool isActive_;
        public int id_ { get; private set; }
        public UnitAbility ability_ { get; set; }
        /// <summary>
        /// Keeps the ability from being applied more than once per playback; Initialize resets it.
        /// </summary>
        private bool isAction_;
        /// <summary>
        /// Set by Initialize and cleared when the animation completes.
        /// </summary>
        private bool isUse_;
        public bool IsUse { get { return this.isUse_; } }
        /// <summary>
        /// Set by AnimationPlay so that Play runs on the next Update.
        /// </summary>
        private bool requestPlay_;
        private GameObject effectItem_;

        public CmpBattleUnitBase userUnit_ { private get; set; }
        public ArrayList targetUnitList_ { private get; set; }
        public CmpBattleUnitBase targetUnit_ { private get; set; }
        public OnAbilityEffectFinish finishDelegate_;

        private void OnDestroy()
        {
            ability_ = null;

            animatorPrefab_ = null;

            animator_ = null;

            userUnit_ = null;

            if (targetUnitList_ != null) {
                targetUnitList_.Clear();
                targetUnitList_ = null;
            }

            targetUnit_ = null;

            effectItem_ = null;
            finishDelegate_ = null;
        }

        private void Awake() {
            requestPlay_ = false;
        }

        private void Start() {
            
        }

        private void Update() {

            // On the frame Play runs, the progress check is skipped, so normalized time is first
            // read one frame after the restart.
            if (requestPlay_) {
                Play();

                requestPlay_ = false;
            } else {

                if (animator_ == null || !isActive_) {
                    return;
                }

                AnimatorStateInfo info = animator_.GetCurrentAnimatorStateInfo(0);

                // Order matters here: the finish delegate runs while the effect is still active,
                // and only then is it hidden and marked unused.
                if (1.0f <= info.normalizedTime) {
                    isActive_ = false;
                    AbilityEffectFinish();

                    effectItem_.SetActive(false);

                    isUse_ = false;
                } else if (0.6f <= info.normalizedTime && !isAction_) {
                    AnimationCycleFinish();
					isAction_ = true;
                }  
            }
        }

        /// <summary>
        /// Multi-target variant: targets are read from the list and targetUnit_ is left null.
        /// </summary>
        public static CmpBattleEffectItem CreateItem(int _id, UnitAbility _ability, CmpBattleUnitBase _user, ArrayList _targets)
        {
            GameObject obj = new GameObject();

            obj.name = "Effect";

            CmpBattleEffectItem cmp_item = obj.AddComponent<CmpBattleEffectItem>();
            cmp_item.id_ = _id;
            cmp_item.ability_ = _ability;
            cmp_item.userUnit_ = _user;
            cmp_item.targetUnitList_ = _targets;
            cmp_item.targetUnit_ = null;

            // Initialize reads the prefab from the ability, so the ability has to be set before
            // this call.
            cmp_item.Initialize(cmp_item.ability_.effectPrefab_);

            return cmp_item;
        }

        /// <summary>
        /// Single-target variant: the list is null and only _target receives the ability.
        /// </summary>
        public static CmpBattleEffectItem CreateItem(int _id, UnitAbility _ability, CmpBattleUnitBase _user, CmpBattleUnitBase _target)
        {
            GameObject obj = new GameObject();

            obj.name = "Effect";

            CmpBattleEffectItem cmp_item = obj.AddComponent<CmpBattleEffectItem>();
            cmp_item.id_ = _id;
            cmp_item.ability_ = _ability;
            cmp_item.userUnit_ = _user;
            cmp_item.targetUnitList_ = null;
            cmp_item.targetUnit_ = _target;

            cmp_item.Initialize(cmp_item.ability_.effectPrefab_);

            return cmp_item;
        }

        /// <summary>
        /// The prefab is instantiated only while effectItem_ is null, so a repeat call keeps the
        /// existing child and just hides it and resets the flags.
        /// </summary>
        public void Initialize(GameObject _prefab)
        {
            if (_prefab != null)
            {
                animatorPrefab_ = _prefab;
            }

            if (effectItem_ == null)
            {
                effectItem_ = GameObject.Instantiate(_prefab) as GameObject;
                effectItem_.transform.parent = transform;
                effectItem_.transform.localPosition = Vector3.zero;

                animator_ = effectItem_.GetComponent<Animator>();
                // The state hash is read before the object is deactivated on the next step.
                stateNameHash_ = animator_.GetCurrentAnimatorStateInfo(0).shortNameHash;
            }

            effectItem_.SetActive(false);

            isActive_ = false;
            isAction_ = false;
            isUse_ = true;
        }

        /// <summary>
        /// Needs Initialize to have run so that effectItem_ exists.
        /// </summary>
        public void AnimationPlay()
        {
            effectItem_.SetActive(true);

            requestPlay_ = true;
        }

        private void Play()
        {
            // The color is set before the state restarts, so the effect plays with the ability's
            // attribute color from its first frame.
            SetEffectColor(ability_.GetAttribute());
      
			if (animator_) {
                // Restarts the stored state on layer 0 at normalized time 0.
                animator_.Play(stateNameHash_, 0, 0);
            }

			Singleton<SoundManager>.instance.Play( SoundType.SE, ability_.data_.effect_se_, 1.0f );

            isActive_ = true;
        }

        /// <summary>
        /// The list and the single target are both checked, so each unit reached through either one
        /// receives the ability; null list entries are skipped.
        /// </summary>
        private void AnimationCycleFinish()
        {
            if (targetUnitList_ != null) {
                for (int i = 0; i < targetUnitList_.Count; ++i) {
                    CmpBattleUnitBase unit_base = (CmpBattleUnitBase)targetUnitList_[i];
                    if (unit_base == null) {
                        continue;
                    }

                    ActAbility(unit_base);
                }
            }

            if (targetUnit_ != null) {
                ActAbility(targetUnit_);
            }
        }

        private void AbilityEffectFinish()
        {
            if (finishDelegate_ != null) {
                finishDelegate_(this);
            }
        }

        private void ActAbility(CmpBattleUnitBase _unit)
        {
            // 効果を発揮する
            _unit.ActAbility(userUnit_, ability_, true);
        }

        /// <summary>
        /// Writes the attribute's color type as an integer into the animator parameter named by
        /// EffectColor.Param, but only when the controller defines that parameter; controllers with
        /// no parameters at all return at once.
        /// </summary>
        private void SetEffectColor(UnitParam.ATTRIBUTE _attribute)
        {
            string param_key = EffectColor.Param;
            EffectColor.ColorType color_type = EffectColor.GetColorType(_attribute);

            AnimatorControllerParameter[] parameters = animator_.parameters;

            if (parameters.Length == 0) {
                return;
            }

            bool is_find = false;
            for (int i = 0; i < parameters.Length; ++i) {
                if (param_key.Equals(parameters[i].name)) {
                    is_find = true;
                    break;
                }
            }

            if (is_find) {
                animator_.SetInteger(param_key, (int)color_type);
            }
        }
    }
}
