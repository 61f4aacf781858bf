/*
 * Fades in a summon effect over the enemy it is parented to. CreateEffect loads the prefab under
 * the unit and makes it fully transparent, and StartAnimation arms the timer. Update then raises
 * alpha from 0 to 1 over one second. When the second is up, it shows the unit, calls
 * finishDelegate_ if it is set, and destroys itself, so the delegate must be assigned before the
 * time runs out.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 敵の召喚(瓦礫が落ちる)演出. StartAnimationから少しの間に現れ、終わると敵を見せてfinishDelegate_を呼び、消える.
	/// </summary>
	public class CmpEffectSummon : MonoBehaviour
	{
		private static readonly string PrefabPath = "Prefabs/Hunting/Parts/Summon";
		// 演出の秒数
		private const float AnimationTime = 1.0f;

		public SpriteRenderer effectSprite_;
		public System.Action finishDelegate_;

		private CmpBattleEnemyUnit unit_;
		/// <summary>
		/// A negative value means idle. Update does nothing until StartAnimation sets this to 0,
		/// and it is reset to -1 on finishing so the end steps run only once.
		/// </summary>
		private float time_ = -1.0f;

		public static CmpEffectSummon CreateEffect(CmpBattleEnemyUnit _unit)
		{
			GameObject prefab = Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Hunting, PrefabPath);
			CmpEffectSummon effect = Instantiate(prefab, _unit.transform).GetComponent<CmpEffectSummon>();
			effect.unit_ = _unit;
			effect.SetAlpha(0.0f);
			return effect;
		}

		public void StartAnimation()
		{
			time_ = 0.0f;
		}

		public void SetAlpha(float _alpha)
		{
			Color color = effectSprite_.color;
			color.a = _alpha;
			effectSprite_.color = color;
		}

		public void DestroyObject()
		{
			Destroy(gameObject);
		}

		private void Update()
		{
			if (time_ < 0.0f)
			{
				return;
			}
			time_ += Time.deltaTime;
			// Example: after 0.25 s alpha is 0.25. Clamp01 holds the last frame's overshoot, for
			// example 1.02 s, at 1.
			SetAlpha(Mathf.Clamp01(time_ / AnimationTime));
			if (time_ < AnimationTime)
			{
				return;
			}
			time_ = -1.0f;
			unit_.SetVisibleUnit(true);
			if (finishDelegate_ != null)
			{
				finishDelegate_();
			}
			DestroyObject();
		}
	}
}
