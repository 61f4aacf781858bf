/*
 * Rotates banner sprites. SetBanner resets to the first sprite, and Update moves to the next every
 * 3 seconds, wrapping around, only when there are at least two.
 */
using UnityEngine;

/// <summary>
/// ガチャのバナー. 複数あれば順に切り替える.
/// </summary>
public class CmpGatshaBanner : MonoBehaviour
{
	public UI2DSprite sprite_banner_;

	private Sprite[] banners_ = null;
	private int index_ = 0;
	private float time_ = 0.0f;

	public void SetBanner(Sprite[] _banner)
	{
		banners_ = _banner;
		index_ = 0;
		time_ = 0.0f;
		sprite_banner_.sprite2D = (_banner.Length > 0) ? _banner[0] : null;
	}

	void Update()
	{
		if (banners_ == null || banners_.Length < 2)
		{
			return;
		}
		time_ += Time.deltaTime;
		if (time_ >= 3.0f)
		{
			time_ = 0.0f;
			// With three banners the index runs 0, 1, 2, 0.
			index_ = (index_ + 1) % banners_.Length;
			sprite_banner_.sprite2D = banners_[index_];
		}
	}
}
