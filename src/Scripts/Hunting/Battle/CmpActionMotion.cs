/*
 * Holds the frame sprite shown when a unit acts and the frame type number set with it; SetKoma
 * updates both together.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// ユニットが行動する時の演出. 枠(コマ)の画像と大きさ(BATTLE_EMERGE_FRAME_TYPE)を持つ.
	/// </summary>
	public class CmpActionMotion : MonoBehaviour
	{
		public SpriteRenderer komaSprite_;
		public int frameType_;

		public void SetKoma(Sprite _koma, int _frameType)
		{
			komaSprite_.sprite = _koma;
			frameType_ = _frameType;
		}
	}
}
