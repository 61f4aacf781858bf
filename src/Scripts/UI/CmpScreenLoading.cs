/*
 * Animates a loading screen. A character and text sprites fade in, then each text sprite hops in
 * turn, then the dot sprites fade in one by one; after a one-second pause the text and dot
 * sequence repeats. Visible resets the text positions and starts the fade from alpha 0, or from 1
 * when _immediate is true. Invisible disables the sprites and deactivates the object at once. All
 * timing uses unscaled time.
 */
using UnityEngine;

public class CmpScreenLoading : MonoBehaviour
{
	public enum State
	{
		Visible = 0,
		Invisible = 1,
	}

	public SpriteRenderer character_ = null;
	public SpriteRenderer[] srTextList_ = null;
	public SpriteRenderer[] srDotList_ = null;

	bool isTextAnim_ = false;
	int textCountMax_ = 0;
	int textCount_ = 0;
	int dotCountMax_ = 0;
	int dotCount_ = 0;
	float animCounter_ = 0.0f;
	float alphaCounter_ = 0.0f;
	State state_ = State.Visible;

	/// <summary>
	/// Alpha change per second during the fade; at 4, a fade from 0 to 1 takes 0.25 s.
	/// </summary>
	public static float AlphaSpeed = 4.0f;

	void OnDestroy()
	{
		character_ = null;
		if (srTextList_ != null)
		{
			for (int index = 0; index < srTextList_.Length; ++index)
			{
				srTextList_[index] = null;
			}
			srTextList_ = null;
		}
		if (srDotList_ != null)
		{
			for (int index = 0; index < srDotList_.Length; ++index)
			{
				srDotList_[index] = null;
			}
			srDotList_ = null;
		}
	}

	void Awake()
	{
		state_ = State.Visible;
	}

	void Start()
	{
		// The loop lengths are taken once here from the assigned arrays.
		textCountMax_ = srTextList_.Length;
		dotCountMax_ = srDotList_.Length;
	}

	void Update()
	{
		switch (state_)
		{
			case State.Visible:
				{
					// Runs while fading in, and for one more frame after reaching 1 if the text
					// animation has not started, so an immediate Visible still passes through the
					// reset below. Dots are held at alpha 0 throughout.
					if (alphaCounter_ < 1.0f || !isTextAnim_)
					{
						alphaCounter_ += Time.unscaledDeltaTime * AlphaSpeed;
						// 1 に変更
						if (1.0f < alphaCounter_)
						{
							alphaCounter_ = 1.0f;
							animCounter_ = 0;
							textCount_ = 0;
							dotCount_ = 0;
							isTextAnim_ = true;
						}
						SetAlpha(alphaCounter_);
						SetDotAlpha(0.0f);
					}
				}
				break;

			case State.Invisible:
				{
					if (0 < alphaCounter_)
					{
						alphaCounter_ += Time.unscaledDeltaTime * AlphaSpeed;
						// 0 に変更
						if (alphaCounter_ < 0.0f)
						{
							alphaCounter_ = 0.0f;
							isTextAnim_ = false;
						}
						SetAlpha(alphaCounter_);
						SetDotAlpha(alphaCounter_);
					}
				}
				break;
		}

		if (isTextAnim_)
		{
			if (textCount_ < textCountMax_)
			{
				// Each text sprite rises and falls once as animCounter_ goes from 0 to 180 at 500
				// per second, about 0.36 s. Its height is 0.2 times CommonUtility.MySin of the
				// counter. The clamp makes the counter land exactly on 180, which the equality
				// check below needs before it advances.
				animCounter_ += Time.unscaledDeltaTime * 500.0f;
				if (180.0f < animCounter_)
				{
					animCounter_ = 180.0f;
				}

				if (srTextList_ != null && textCount_ < srTextList_.Length)
				{
					Vector3 pos = srTextList_[textCount_].transform.localPosition;
					pos.y = 0.2f * CommonUtility.MySin(CommonUtility.Ragian(animCounter_));
					srTextList_[textCount_].transform.localPosition = pos;
				}

				if (animCounter_ == 180.0f)
				{
					textCount_ += 1;
					animCounter_ = 0;
				}
			}
			else
			{
				if (dotCount_ < dotCountMax_)
				{
					// Each dot fades in as animCounter_ goes from 0 to 90 at 250 per second, about
					// 0.36 s. The clamp to 90 again lets the equality check move on to the next
					// dot.
					animCounter_ += Time.unscaledDeltaTime * 250.0f;
					if (90.0f < animCounter_)
					{
						animCounter_ = 90.0f;
					}

					if (srDotList_ != null && dotCount_ < srDotList_.Length)
					{
						Color col = srDotList_[dotCount_].color;
						col.a = 1.0f * CommonUtility.MySin(CommonUtility.Ragian(animCounter_));
						srDotList_[dotCount_].color = col;
					}

					if (animCounter_ == 90.0f)
					{
						dotCount_ += 1;
						animCounter_ = 0;
					}
				}
				// ドットアニメーションの終了処理を行う
				// 再度テキストアニメーションを行う
				else
				{
					// Here animCounter_ counts plain seconds: after 1 s all counters reset and the
					// dots are hidden, which restarts the text hop.
					animCounter_ += Time.unscaledDeltaTime;
					if (1.0f < animCounter_)
					{
						animCounter_ = 0;
						textCount_ = 0;
						dotCount_ = 0;
						SetDotAlpha(0.0f);
					}
					
				}
			}
		}
	}

	public void Visible(bool _immediate)
	{
		isTextAnim_ = false;
		// _immediate only picks the starting alpha; the fade branch in Update still runs for at
		// least one frame.
		alphaCounter_ = _immediate ? 1.0f : (0.0f);

		// ポジションをリセットする
		SetPositionReset();

		SetVisiableAndAlpha(true, alphaCounter_);
		state_ = State.Visible;
		gameObject.SetActive(true);
	}

	public void Invisible(bool _immediate)
	{
		// The object is hidden at once either way; _immediate only picks the alpha written to the
		// sprites.
		alphaCounter_ = _immediate ? 0.0f : (1.0f);
		SetVisiableAndAlpha(false, alphaCounter_);
		state_ = State.Invisible;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// ポジションをリセットする
	/// </summary>
	private void SetPositionReset()
	{
		if (srTextList_ != null)
		{
			for (int index = 0; index < srTextList_.Length; ++index)
			{
				SpriteRenderer sr = srTextList_[index];
				if (sr == null)
				{
					continue;
				}

				// ポジションをリセットする
				var pos = sr.transform.localPosition;
				pos.y = 0.0f;
				sr.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// 表示非表示+透明度の設定
	/// </summary>
	private void SetVisiableAndAlpha(bool _ennable, float _alpha)
	{
		if (character_ != null)
		{
			SetSpriteAlpha(ref character_, _alpha);
			character_.enabled = _ennable;
			// Only the character has its GameObject toggled; text and dot sprites just have their
			// renderers enabled or disabled.
			character_.gameObject.SetActive(_ennable);
		}

		if (srTextList_ != null)
		{
			for (int index = 0; index < srTextList_.Length; ++index)
			{
				SpriteRenderer sr = srTextList_[index];
				if (sr == null)
				{
					continue;
				}
				SetSpriteAlpha(ref sr, _alpha);
				sr.enabled = _ennable;
			}
		}

		if (srDotList_ != null)
		{
			for (int index = 0; index < srDotList_.Length; ++index)
			{
				SpriteRenderer sr = srDotList_[index];
				if (sr == null)
				{
					continue;
				}
				SetSpriteAlpha(ref sr, _alpha);
				sr.enabled = _ennable;
			}
		}
	}

	/// <summary>
	/// 透明度を設定する
	/// </summary>
	private void SetAlpha(float _alpha)
	{
		if (character_ != null)
		{
			SetSpriteAlpha(ref character_, _alpha);
		}

		if (srTextList_ != null)
		{
			for (int index = 0; index < srTextList_.Length; ++index)
			{
				SpriteRenderer sr = srTextList_[index];
				if (sr == null)
				{
					continue;
				}
				SetSpriteAlpha(ref sr, _alpha);
			}
		}
	}


	/// <summary>
	/// 透明度を設定する
	/// </summary>
	private void SetDotAlpha(float _alpha)
	{
		if (srDotList_ != null)
		{
			for (int index = 0; index < srDotList_.Length; ++index)
			{
				SpriteRenderer sr = srDotList_[index];
				if (sr == null)
				{
					continue;
				}
				SetSpriteAlpha(ref sr, _alpha);
			}
		}
	}


	private void SetSpriteAlpha(ref SpriteRenderer _sr, float _alpha)
	{
		if (_sr == null)
		{
			return;
		}
		Color col = _sr.color;
		col.a = _alpha;
		_sr.color = col;
	}
}
