/*
 * Moves one fragment in local space after StartAnimation. Each frame it steps by its velocity,
 * scales the velocity by (1 - deceleration_), and for MockPhysics adds downward gravity.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 破片一つ. 始点(startingPoint_)から遠くの点(anchorPoint_)へ速さspeed_で飛び、毎フレームdeceleration_の割合で遅くなる.
	/// MockPhysicsは落ちもする.
	/// </summary>
	public class CmpBreakUpBlownOff : MonoBehaviour
	{
		public enum Type
		{
			RandomForce,
			MockPhysics,
		}

		// MockPhysicsの重力
		private const float Gravity = 9.8f;

		// 割れたユニットの位置
		public Vector3 targetPos_;
		public Vector3 startingPoint_;
		public Vector3 anchorPoint_;
		public float speed_;
		public float deceleration_;
		public Type type_;

		private Vector3 velocity_;
		private bool isAnimation_;

		public void Initialize()
		{
			isAnimation_ = false;
			transform.localPosition = startingPoint_;
		}

		public void StartAnimation()
		{
			// Direction runs from start to anchor, scaled to speed_. Start (0,0,0), anchor (3,4,0)
			// and speed 10 give (6,8,0); equal points give zero velocity.
			velocity_ = (anchorPoint_ - startingPoint_).normalized * speed_;
			isAnimation_ = true;
		}

		private void Update()
		{
			if (!isAnimation_)
			{
				return;
			}
			transform.localPosition += velocity_ * Time.deltaTime;
			velocity_ *= 1.0f - deceleration_;
			if (type_ == Type.MockPhysics)
			{
				velocity_ += Vector3.down * (Gravity * Time.deltaTime);
			}
		}
	}
}
