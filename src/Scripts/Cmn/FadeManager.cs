/*
 * Fades a full-screen sprite child between transparent and black over FadeTime seconds of unscaled
 * time. LoadLevel darkens, loads the scene, waits a frame and brightens. SceneFadeOutStart
 * brightens and then runs the delegate from SetDelegateSceneFadeOut. FadeStart runs simple fades
 * that use their own delegates.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// シーン遷移と画面のフェードを管理する.
/// LoadLevelは画面を暗くしてからシーンを読み込み、読み込んだら明るくする.
/// シーンは準備ができたらSceneFadeOutStartを呼び、明るくなったらSetDelegateSceneFadeOutのデリゲートが呼ばれる.
/// </summary>
public class FadeManager : Singleton<FadeManager>
{
	public enum Type
	{
		Scene = 0,		// シーン遷移
		FadeIn,			// 暗くする
		FadeOut,		// 明るくする
	}

	public delegate void OnFadeFinishDelegate();

	// フェードの秒数
	public static readonly float FadeTime = 0.5f;

	public Type type_ = Type.FadeOut;

	// true: 次のシーン遷移で背景を黒くしない (一度の遷移で戻る)
	public bool sceneFadeOutOptional_ = false;

	private UI2DSprite fadeSprite_ = null;
	private OnFadeFinishDelegate sceneFadeOutDelegate_ = null;
	private OnFadeFinishDelegate simpleFadeInDelegate_ = null;
	private OnFadeFinishDelegate simpleFadeOutDelegate_ = null;

	void Awake()
	{
		GameObject obj = new GameObject("FadeSprite");
		obj.transform.SetParent(transform, false);
		fadeSprite_ = obj.AddComponent<UI2DSprite>();
		// The sprite starts fully transparent, so the first scene is not covered.
		fadeSprite_.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	}

	public void LoadLevel(string _sceneName)
	{
		type_ = Type.Scene;
		// 前のシーンのデリゲートは呼ばない
		sceneFadeOutDelegate_ = null;
		simpleFadeInDelegate_ = null;
		simpleFadeOutDelegate_ = null;
		// Stops any running fade, so two fades never drive the alpha at once.
		StopAllCoroutines();
		StartCoroutine(_LoadLevel(_sceneName, sceneFadeOutOptional_));
		// The optional flag applies to this one load and is cleared right after it is read.
		sceneFadeOutOptional_ = false;
	}

	/// <param name="_optional">true: 暗くせずに遷移する</param>
	private IEnumerator _LoadLevel(string _sceneName, bool _optional)
	{
		if (!_optional)
		{
			yield return StartCoroutine(_Fade(1.0f, null));
		}
		Application.LoadLevel(_sceneName);
		// 読み込み後に明るくする
		yield return 0;
		yield return StartCoroutine(_Fade(0.0f, null));
	}

	public void SceneFadeOutStart()
	{
		type_ = Type.Scene;
		StartCoroutine(_Fade(0.0f, () =>
		{
			if (sceneFadeOutDelegate_ != null)
			{
				sceneFadeOutDelegate_();
			}
		}));
	}

	public void FadeStart(Type _type)
	{
		type_ = _type;
		if (_type == Type.FadeIn)
		{
			StartCoroutine(_Fade(1.0f, simpleFadeInDelegate_));
		}
		else
		{
			StartCoroutine(_Fade(0.0f, simpleFadeOutDelegate_));
		}
	}

	public void SetDelegateSceneFadeOut(OnFadeFinishDelegate _delegate)
	{
		sceneFadeOutDelegate_ = _delegate;
	}

	public void SetDelegateSimpleFadeIn(OnFadeFinishDelegate _delegate)
	{
		simpleFadeInDelegate_ = _delegate;
	}

	public void SetDelegateSimpleFadeOut(OnFadeFinishDelegate _delegate)
	{
		simpleFadeOutDelegate_ = _delegate;
	}

	private IEnumerator _Fade(float _alpha, OnFadeFinishDelegate _finish)
	{
		// Starting from the current alpha lets a fade begin mid-way; from 0.4 toward 1 it still
		// takes the full 0.5 s.
		float startAlpha = fadeSprite_.alpha;
		// Unscaled time keeps fades running while Time.timeScale is 0.
		for (float time = 0.0f; time < FadeTime; time += Time.unscaledDeltaTime)
		{
			fadeSprite_.alpha = Mathf.Lerp(startAlpha, _alpha, time / FadeTime);
			yield return 0;
		}
		// The loop can stop short of the target, so the final alpha is set exactly before the
		// callback runs.
		fadeSprite_.alpha = _alpha;
		if (_finish != null)
		{
			_finish();
		}
	}
}
