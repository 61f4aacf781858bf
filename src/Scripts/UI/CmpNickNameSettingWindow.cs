/*
 * Lets the player enter and register a nickname in one window that shows an input frame, a
 * completion frame or an error frame, chosen by windowMode_. OpenWindow fills the field from
 * UserDataManager. OnClickOKButton validates the text, then either asks for confirmation
 * (tutorial) or sends it at once. The coroutine _ConnectSetUserName posts the name through
 * API.Connector and, on success, writes it back to UserDataManager. isOverlap_ blocks repeated
 * taps until a step finishes, and isConnect_ blocks a second request while one is in flight.
 * Outside the tutorial, closeFinishDelegate_ is assigned before each Close() to chain to the next
 * frame.
 */
using UnityEngine;
using System.Collections;

public class CmpNickNameSettingWindow : CmpUIWindow, Dialog.DialogCallbackListener
{
	public static readonly	string		PrefabPath = "Prefabs/CommonUI/NickNameSettingWindow";
	/// <summary>
	/// {0} is filled with inputNumMax_ in Start, so the hint under the field shows the same number
	/// as the limit given to inputText_.
	/// </summary>
	public static readonly string BottomBaseText	= "※全角{0}文字以内";

	// 入力文字数最大
	public	int			inputNumMax_	= 6;

	//!< 退避位置
	private static readonly Vector3 InvisibleAnchor = new Vector3( 0, 1000, 0 );
	//!< 表示位置
	private static readonly Vector3 VisibleAnchor	= new Vector3( 0, 0, 0 );

	//! 名前登録の確認ダイアログ
	private static Dialog.OnDismissDialogDelegate OnDismissDelegate = delegate(int _id){};

	[SerializeField]	public		UIInput			inputText_;
	[SerializeField]	public		UILabel			bottomLabel_;

	[SerializeField]	public		GameObject		closeButton_;
	[SerializeField]	public		GameObject		frameInputName_;
	[SerializeField]	public		GameObject		frameComplete_;
	[SerializeField]	public		GameObject		frameError_;
						/// <summary>
						/// Set by each OK or close tap, and cleared by OpenSetup, by the tutorial
						/// dialog paths, or when the registration coroutine ends.
						/// </summary>
						private		bool			isOverlap_	= false;

						private		WindowMode		windowMode_;

						public		CmpBaseScene	baseScene_	= null;
						private		bool			isConnect_	= false;

						// チュートリアルでの実行か?
						public bool isTutorial_ = false;
						/// <summary>
						/// In tutorial mode the window does not close itself after a successful
						/// registration, so this delegate is the only notice the caller gets.
						/// </summary>
						public OnNameRegistDelegate nameRegistDelegate_ = null;
						
	public delegate void OnNameRegistDelegate();

	protected override void OnDestroy()
	{
		base.OnDestroy();
		inputText_				= null;
		bottomLabel_			= null;
		closeButton_			= null;
		frameInputName_			= null;
		frameComplete_			= null;
		frameError_				= null;
		
		baseScene_				= null;
		nameRegistDelegate_ = null;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
		// テキスト展開
		bottomLabel_.text = string.Format(BottomBaseText, inputNumMax_);
		// 入力文字数最大設定
		inputText_.characterLimit = inputNumMax_;

		// In the tutorial the window is placed on screen at once; otherwise it is parked at (0,
		// 1000, 0) until one of the Open methods moves it to the visible anchor.
		if (isTutorial_)
		{
			transform.localPosition = VisibleAnchor;
		}
		else
		{
			transform.localPosition = InvisibleAnchor;
		}

		if (tweenControl_)
		{
			tweenControl_.Skip(isTutorial_);
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	// ニックネーム設定情報のロード
	public void Load()
	{
		inputText_.value = UserDataManager.instance.UserName;
	}
	
	public void SetBaseScene(CmpBaseScene _baseScene)
	{
		baseScene_ = _baseScene;
	}
	
	/// <summary>
	/// Each Open method sets windowMode_ before Open() so OpenSetup activates the matching frame.
	/// Only this input mode calls Load, so returning here from the error frame replaces the
	/// rejected text with the stored name.
	/// </summary>
	public	void	OpenWindow()
	{
		windowMode_ = WindowMode.InputName;
		transform.localPosition = VisibleAnchor;

		// データロード
		Load();
		Open();
	}

	public	void	OpenCompleteWindow()
	{
		windowMode_ = WindowMode.Complete;
		transform.localPosition = VisibleAnchor;
		Open();
	}

	public	void	OpenErrorWindow()
	{
		windowMode_ = WindowMode.Error;
		transform.localPosition = VisibleAnchor;
		Open();
	}
	
	public	void	SetHide()
	{
		transform.localPosition = InvisibleAnchor;
	}
	
	protected override void OpenSetup()
	{
		base.OpenSetup();
		// Both guards are cleared on every open, so a window reopened after a chained close
		// accepts taps again.
		isOverlap_		= false;
		isConnect_		= false;
		switch(windowMode_)
		{
		case WindowMode.InputName:
			closeButton_.SetActive(true);
			frameInputName_.SetActive(true);
			frameComplete_.SetActive(false);
			frameError_.SetActive(false);
			break;
		case WindowMode.Complete:
			closeButton_.SetActive(true);
			frameInputName_.SetActive(false);
			frameComplete_.SetActive(true);
			frameError_.SetActive(false);
			break;
		case WindowMode.Error:
			closeButton_.SetActive(true);
			frameInputName_.SetActive(false);
			frameComplete_.SetActive(false);
			frameError_.SetActive(true);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Input mode validates with CheckIsCompleted, complete mode just closes, and error mode closes
	/// and then reopens the input frame.
	/// </summary>
	public void	OnClickOKButton()
	{
		// 連打ガード
		if(isOverlap_){ return; }
		isOverlap_	= true;
		
		switch(windowMode_)
		{
		case WindowMode.InputName:
			if (isConnect_) { return;  }

			// In the tutorial, a valid name goes through a yes/no confirmation whose Positive
			// button starts the request. Outside the tutorial the request starts at once, and
			// isOverlap_ stays set until the coroutine ends.
			if (CheckIsCompleted())
			{
				if (isTutorial_)
				{
					Dialog.DialogItem item = Dialog.DialogManager.CreateDialog(
					"入力確認",
					string.Empty,
					"「" + inputText_.value +"」\n\nでよろしいですか？",
					"いいえ", "はい",
					true,
					delegate (int _id, Dialog.DialogButtonType _type)
					{
						if (_type == Dialog.DialogButtonType.Positive)
						{
							ConnectSetUserName();
						}
						else
						{
							// 通信しない
						}
						return true;
					},
					OnDismissDelegate,
					false,
					GameObject.Find("UI Root").transform);
					item.Show();
					// Released right after the dialog is shown; a second request is still stopped
					// by isConnect_ in ConnectSetUserName.
					isOverlap_ = false;
				}
				else
				{
					ConnectSetUserName();
				}

			}
			else
			{
				if (isTutorial_)
				{
					// ダイアログを呼ぶ
					Dialog.DialogItem item = Dialog.DialogManager.CreateDialog(
					"入力エラー",
					string.Empty,
					"その名前で登録することはできません。",
					null, "OK",
					true,
					this,
					false,
					GameObject.Find("UI Root").transform);
					item.Show();
					isOverlap_ = false;
				}
				else
				{
					// Outside the tutorial, an empty or blank name closes this window and reopens
					// it in error mode.
					closeFinishDelegate_	= delegate()
					{
						OpenErrorWindow();
					};
					Close();
				}
			}
			break;
		case WindowMode.Complete:
			closeFinishDelegate_	= delegate()
			{
			};
			isOverlap_		= true;
			Close();
			break;
		case WindowMode.Error:
			closeFinishDelegate_	= delegate()
			{
				OpenWindow();
			};
			isOverlap_		= true;
			Close();
			break;
		default:
			break;
		}
	}

	// 通信
	public void ConnectSetUserName()
	{
		if (isConnect_)
		{
			return;
		}
		StartCoroutine(_ConnectSetUserName());
	}

	// ニックネーム登録通信
	private IEnumerator _ConnectSetUserName()
	{
		// res is set in both response branches, so the wait at the end finishes once a response
		// arrives; only then is isOverlap_ cleared.
		if(baseScene_){ baseScene_.ShowLoadingDialog(); } 
		bool	res = false;

		isConnect_ = true;
		API.Connector.instance.SetUserBasic((_res) =>
		{
			if(baseScene_){ baseScene_.DismissLoadingDialgog(null); } 
			if(_res.isSuccess())
			{
				res = true;
				isConnect_ = false;
				// The stored name is the raw field text, while the server received the escaped
				// form from GetInputText.
				UserDataManager.instance.UserName = inputText_.value;	// クライアントのデータベース更新

				if (isTutorial_)
				{
					if (nameRegistDelegate_ != null)
					{
						nameRegistDelegate_();
					}
				}
				else
				{
					closeFinishDelegate_	= delegate()
					{
						OpenCompleteWindow();
					};
					Close();

				}
			}
			else
			{
				res = true;
				isConnect_ = false;
				
				// err_code stays 0 when resultInfo_ is missing, which routes the failure to the
				// generic LaunchError path.
				int err_code = 0;
				if (_res.resultInfo_ != null)
				{
					err_code = _res.resultInfo_.err_code_;
				}

				// 登録済みの名前だった場合
				if (err_code == 4011)
				{
					// エラーコメントを表示する
					// ダイアログを呼ぶ
					Dialog.DialogItem item = Dialog.DialogManager.CreateDialog(
						"名前登録エラー",
						string.Empty,
						"登録できない名前です。\n他の名前で登録をお願いします。",
						null, "OK",
						true,
						this,
						false,
						GameObject.Find("UI Root").transform);
					item.Show();
				}
				else
				{
					// Any other failure shows the connector's error dialog. Choosing Positive
					// repeats the request through ConnectSetUserName, which goes ahead because
					// isConnect_ was already cleared above.
					API.Connector.instance.LaunchError(_res, GameObject.Find("UI Root"), (_type) =>
					{
						if (_type == Dialog.DialogButtonType.Positive)
						{
							ConnectSetUserName();
						}
					}, false);
				}
			}
		}
		, API.Connector.UserBasicType_string.UserName
		, GetInputText()
		);

		while(!res){ yield return 0; }
		isOverlap_	= false;
	}

	/// <summary>
	/// 入力テキストを"や\で分割される様な物でなければ返す
	/// </summary>
	private string GetInputText()
	{
		// Backslashes are doubled before quotes are escaped; in the other order, the backslash
		// added before a quote would itself be doubled. Example: the two characters \" become the
		// four characters \\\".
		string	value		= inputText_.value;
		string	retVal		= value.Replace("\\", "\\\\");

		retVal				= retVal.Replace("\"", "\\\"");
		return retVal;
	}

	public void	OnClickCloseButton()
	{
		// 連打ガード
		if(isOverlap_){ return; }
		isOverlap_	= true;
		closeFinishDelegate_	= delegate()
		{
		};
		Close();
	}

		private bool CheckIsCompleted()
		{
			// Rejects null, empty and whitespace-only input. A name with spaces around it passes,
			// and it is sent untrimmed.
			if(!string.IsNullOrEmpty(inputText_.value))
			{
				string	value		= inputText_.value.Trim();
				if (!string.IsNullOrEmpty(value))
				{
					return	true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// 名前編集中
		/// </summary>
		public void OnChangeInputName()
		{
			// Drops every UTF-16 surrogate char. A character outside the Basic Multilingual Plane,
			// such as most emoji, therefore disappears as a whole pair rather than leaving half of
			// it behind.
			if (!string.IsNullOrEmpty(inputText_.value))
			{
				string escape = string.Empty;
				// サロゲートペア、絵文字を削除
				for (int i = 0; i < inputText_.value.Length; ++i)
				{
					char ch = inputText_.value[i];
					if (!char.IsSurrogate(ch))
					{
						escape += ch;
					}
				}
				inputText_.value = escape;
			}
		}

	/// <summary>
	/// Dialog.DialogCallbackListener onClickDialog
	/// </summary>
	public bool OnClickDialog(int _id, Dialog.DialogButtonType _type)
	{
		// The error dialogs created with this window as listener need no follow-up, so every
		// button click returns true and dismissal does nothing.
		return true;

	}

	/// <summary>
	/// Dialog.DialogCallbackListener OnDismissDialog
	/// </summary>
	public void OnDismissDialog(int _id)
	{
	}
		
		/// <summary>
		/// ウィンドウモード
		/// </summary>
		private enum WindowMode
		{
			InputName	= 0		// ニックネーム入力
			, Complete	= 1		// 完了ウィンドウ
			, Error		= 2		// エラーウィンドウ
		}
}
