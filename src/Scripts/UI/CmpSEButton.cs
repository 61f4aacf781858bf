/*
 * Plays a sound effect when the UIButton or UIToggle on the same GameObject is used, looking up
 * the clip name for seType_ in a fixed table. Also provides a static coroutine that loads SE clips
 * into ResourceLoader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CmpSEButton : MonoBehaviour
{
	private	static	Dictionary<ButtonSeType, string>	ButtonSeList	= new Dictionary<ButtonSeType, string>()
	{	{	ButtonSeType.SELECT		, "se001"}			// 汎用SE
	,	{	ButtonSeType.TITLE		, "se002"}			// タイトル画面決定ボタン  
	,	{	ButtonSeType.CLOSE		, "se003"}			// 汎用ウィンドウ全般　x系の閉じるボタン
	};

	[SerializeField]
						public		ButtonSeType		seType_	= ButtonSeType.None;


						private		UIButton			uiButton_	= null;
						private		UIToggle			uiToggle_	= null;

	public static string GetSeName(ButtonSeType _type)
	{
		// Types missing from the table, None included, log an error and yield an empty name;
		// OnClickSE and OnToggleSE return before the lookup for None.
		if (ButtonSeList.ContainsKey(_type))
		{
			return ButtonSeList[_type];
		}
		else
		{
			Debug.LogError("CmpSEButton#GetSeName " + _type);
		}
		return string.Empty;
	}

	void OnDestroy()
	{
		uiButton_	= null;
		uiToggle_	= null;
	}

	void Awake()
	{
		if (!uiButton_)
		{
			uiButton_	= GetComponent<UIButton>();
		}
		if (!uiToggle_)
		{
			uiToggle_	= GetComponent<UIToggle>();
		}
	}

	void Start()
	{
		if (uiButton_)
		{
			EventDelegate.Add(uiButton_.onClick, OnClickSE);
		}

		if (uiToggle_)
		{
			// The delegate is bound by method name with its first parameter set to the toggle, so
			// OnToggleSE receives the toggle that changed.
			EventDelegate	eventDelegate = new EventDelegate(this, "OnToggleSE");
			EventDelegate.Parameter	param = eventDelegate.parameters[0];
			param.obj = uiToggle_;
			uiToggle_.onChange.Add(eventDelegate);
		}
	}

	/// <param name="_component">コルーチンを実行するクラス</param>
	/// <param name="_asset">呼び出し元でロード済みの場合は使用する、しない場合はnullでOK</param>
	public static IEnumerator Load(MonoBehaviour _component, SoundAsset _asset, RCATEGORY _category, string _seName)
	{
		// Waits one frame first. If _asset is null, a SoundAsset is loaded here and cleared at the
		// end; a caller-supplied asset is left for the caller. A failed load ends the coroutine
		// without registering a clip.
		yield return 0;

		if (_component != null)
		{
			// 呼び出し元で削除しない限りそのままにしてください。
			SoundAsset	seAsset = null;
			if (_asset == null)
			{
				// ロードが必要な場合のみ呼ぶ
				bool	seRet = false;
				SoundAsset.Load(SoundType.SE, _seName, (_data) =>
				{
					if (_data.isSuccess())
					{
						seAsset = _data;
					}


					seRet = true;
					TraceLogUtility.Log("SEButton SE Load OK! <" + _seName + ">");
				});
				while (!seRet) { yield return 0; }
			}
			else
			{
				seAsset = _asset;
			}

			if (seAsset == null)
			{
				// 読めなかった
				yield break;
			}

			yield return _component.StartCoroutine(seAsset.ReadSound(_seName));

			AudioClip	seClip	= seAsset.GetAudioClip(_seName);
			if (seClip != null)
			{
				// リソースへ転送
				ResourceLoader.instance.AddAudioClip(_category, _seName, seClip);
			}
			if (_asset == null && seAsset != null)
			{
				seAsset.Clear();
			}
		}
	}

	public void OnClickSE()
	{
		if (seType_ == ButtonSeType.None)
		{
			return;
		}
			
		// SEを鳴らす
		SoundManager.instance.Play(SoundType.SE, GetSeName(seType_), 1.0f);
	}

	public void OnToggleSE(Object _obj)
	{
		if (seType_ == ButtonSeType.None)
		{
			return;
		}

		if (_obj is UIToggle)
		{
			UIToggle toggle = _obj as UIToggle;
			
			// Only switching a toggle on plays the sound; switching it off is silent.
			if (toggle.value)
			{
				// SEを鳴らす
				SoundManager.instance.Play(SoundType.SE, GetSeName(seType_), 1.0f);
			}
		}
	}
}
