/*
 * Scene controller that shows the battle notice window on awake and starts the scene music on
 * start. The window is moved into view and opened, and its close-finish delegate is set to this
 * scene's handler, which moves the window off-screen to y = 1000 instead of destroying it.
 */
using UnityEngine;

public class CmpBattleNoticeScene : CmpBaseScene 
{
	//======Public Constant or Static Readonly================================================
	//======public field================================================
	public CmpBattleNoticeWindow battleNoticeWindow_;

	//======Public Method================================================
	//======cycle scene methods================================================
	public override void _Awake()
	{
		// windowを表示する
		this.ShowBattleNoticeWindow();
	}

	public override void _Start()
	{
		this.PlaySceneBGM(1f);
	}
	
	public override void _Update()
	{
	}

	public override void _OnDestroy()
	{
		// Dropping the reference makes the close handler do nothing if it fires after destroy.
		this.battleNoticeWindow_ = null;
	}

	//======For self window================================================
	/// <summary>
	/// 運営からのお知らせウィンドウを表示する
	/// </summary>
	private void ShowBattleNoticeWindow()
	{
		if(this.battleNoticeWindow_ != null)
		{
			this.battleNoticeWindow_.transform.localPosition = Vector3.zero;
			this.battleNoticeWindow_.Open();
			this.battleNoticeWindow_.closeFinishDelegate_ = OnBattleNoticeCloseFinish;
		}
	}
	
	/// <summary>
	/// 運営からのお知らせウィンドウが閉じたと
	/// </summary>
	public void OnBattleNoticeCloseFinish()
	{
		if(this.battleNoticeWindow_ != null)
		{
			// Hides the window by offsetting it rather than deactivating it, so it can be reopened
			// in place.
			this.battleNoticeWindow_.transform.localPosition = new Vector3(0f, 1000f, 0f);
		}
	}
}
