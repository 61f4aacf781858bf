using UnityEngine;

/// <summary>
/// 各シーンのスクリプトの基底クラス.
/// Unityのメッセージを_Awake/_Start/_Update/_OnDestroyに渡す.
/// </summary>
public class CmpBaseScene : MonoBehaviour
{
	// シーンのBGM
	public SoundResource.BGM_TYPE sceneBGM_ = SoundResource.BGM_TYPE.HOME;
	// 通信中の表示
	public GameObject loadingDialog_;

	protected GameObject uiRootObject_;

	protected void Awake()
	{
		uiRootObject_ = GameObject.Find("UI Root");
		_Awake();
	}

	protected void Start()
	{
		_Start();
	}

	protected void Update()
	{
		_Update();
	}

	protected void OnDestroy()
	{
		_OnDestroy();
	}

	/// <param name="_volume">音量</param>
	public void PlaySceneBGM(float _volume = 1.0f)
	{
		Singleton<SoundManager>.instance.Play(SoundType.BGM, sceneBGM_.ToString(), _volume);
	}

	/// <param name="_fadeTime">フェードアウトの秒数</param>
	public void StopBGM(float _fadeTime)
	{
		Singleton<SoundManager>.instance.StopBGM(_fadeTime);
	}

	public void ShowLoadingDialog()
	{
		if (loadingDialog_)
		{
			loadingDialog_.SetActive(true);
		}
	}

	/// <param name="_finish">閉じた後に呼ぶ</param>
	public void DismissLoadingDialgog(System.Action _finish = null)
	{
		if (loadingDialog_)
		{
			loadingDialog_.SetActive(false);
		}
		if (_finish != null)
		{
			_finish();
		}
	}

	public virtual void _Awake() { }

	public virtual void _Start() { }

	public virtual void _Update() { }

	public virtual void _OnDestroy() { }
}
