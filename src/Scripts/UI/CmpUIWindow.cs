/*
 * Base window with a three-state life cycle. Open activates the object and plays the open tween,
 * then OnAnimationFinish moves to View and calls ViewSetup and openFinishDelegate_. Close plays
 * the reverse tween and then calls closeFinishDelegate_. Without a tween both finish at once,
 * inside the same call.
 */
using UnityEngine;

/// <summary>
/// ウィンドウの基底クラス.
/// Open: OpenSetup → 開くアニメーション → ViewSetup → openFinishDelegate_
/// Close: CloseSetup → 閉じるアニメーション → closeFinishDelegate_
/// </summary>
public class CmpUIWindow : MonoBehaviour
{
	public enum State
	{
		Close = 0,		// 閉じている・閉じている途中
		Open,			// 開いている途中
		View,			// 表示中
	}

	public delegate void OnFinishDelegate();

	public CmpUITweenControl tweenControl_;
	public UISprite windowUISprite_;
	public UILabel titleLabel_;

	public OnFinishDelegate openFinishDelegate_ = null;
	public OnFinishDelegate closeFinishDelegate_ = null;

	public State state_ = State.Close;

	protected virtual void Awake()
	{
	}

	/// <summary>
	/// Drops both callbacks so that objects they point to are not called after the window is
	/// destroyed.
	/// </summary>
	protected virtual void OnDestroy()
	{
		openFinishDelegate_ = null;
		closeFinishDelegate_ = null;
	}

	/// <summary>
	/// 開くときの設定
	/// </summary>
	protected virtual void OpenSetup()
	{
	}

	/// <summary>
	/// 閉じるときの設定
	/// </summary>
	protected virtual void CloseSetup()
	{
	}

	/// <summary>
	/// 中身のビューの表示設定（OpenSetup()後、開くアニメーションが終わってから実行される）
	/// </summary>
	protected virtual void ViewSetup()
	{
	}

	public void SetTitle(string _title)
	{
		if (titleLabel_)
		{
			titleLabel_.text = _title;
		}
	}

	/// <summary>
	/// 開く(隠してあれば出す)
	/// </summary>
	public void Open()
	{
		// Activation comes first so that a hidden window can run its tween.
		gameObject.SetActive(true);
		state_ = State.Open;
		OpenSetup();
		PlayAnimation(true);
	}

	public void Close()
	{
		// The state is set before the tween starts, so a finish that arrives afterwards takes the
		// Close branch even if the window was opening.
		state_ = State.Close;
		CloseSetup();
		PlayAnimation(false);
	}

	private void PlayAnimation(bool _open)
	{
		if (tweenControl_)
		{
			// The callback is set on every play, because the tween may be shared or reset
			// elsewhere.
			tweenControl_.finishDelegate_ = OnAnimationFinish;
			tweenControl_.Play(_open);
		}
		else
		{
			// Without a tween the finish runs synchronously, so callers see the final state and
			// the callbacks before Open or Close returns.
			OnAnimationFinish(null);
		}
	}

	/// <summary>
	/// 開閉アニメーションの終了
	/// </summary>
	public virtual void OnAnimationFinish(CmpUITweenControl _uiControl)
	{
		if (state_ == State.Open)
		{
			state_ = State.View;
			ViewSetup();
			if (openFinishDelegate_ != null)
			{
				openFinishDelegate_();
			}
		}
		else if (state_ == State.Close)
		{
			if (closeFinishDelegate_ != null)
			{
				closeFinishDelegate_();
			}
		}
	}
}
