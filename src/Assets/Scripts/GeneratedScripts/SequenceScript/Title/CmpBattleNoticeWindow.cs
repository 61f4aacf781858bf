/*
 * Window that shows a single notice image. On view setup it reuses a sprite it already holds, or
 * otherwise loads the notice asset bundle, reads the battle_notice image from it in a coroutine,
 * and passes the sprite to SetImage. SetImage assigns it to infoImage_, reveals the image and
 * closes the bundle. The close button leaves for the home scene, and on destroy the held asset is
 * cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// お知らせ画面
/// </summary>
public class CmpBattleNoticeWindow : CmpUIWindow
{
	//======Public Constant or Static Readonly================================================
	//======public field================================================
	//======private field================================================
	public UI2DSprite infoImage_;		// インフォメーション
	private Sprite noticeSprite_;
	private BattleNoticeAsset battleNoticeAsset_;



	//======life Cycle Methods================================================
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		this.infoImage_ = null;
		this.noticeSprite_ = null;

		if(this.battleNoticeAsset_ != null)
		{
			this.battleNoticeAsset_.Clear();
			this.battleNoticeAsset_ = null;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		if(this.infoImage_ != null)
		{
			// Hidden until a sprite has been assigned, so an empty image never shows.
			this.infoImage_.enabled = false;
		}
	}
	
	/// <summary>
	/// 開くときの設定
	/// </summary>
	protected override void OpenSetup()
	{
		base.OpenSetup();
	}
	
	/// <summary>
	/// 閉じるときの設定
	/// </summary>
	protected override void CloseSetup()
	{
		base.CloseSetup();
	}

	/// <summary>
	/// 中身のビューの表示設定（openSetup()実行後に実行される）
	/// </summary>
	protected override void ViewSetup()
	{
		base.ViewSetup();

		// A sprite kept from an earlier open skips the bundle load.
		if(this.noticeSprite_ != null)
		{
			this.StartCoroutine(this.SetImage(this.noticeSprite_));
		}
		else
		{
			this.StartCoroutine(this.LoadNoticeImage());
		}
	}

	private IEnumerator LoadNoticeImage()
	{
		yield return 0;
		
		// お知らせ画像
		BattleNoticeAsset.Load(
			(BattleNoticeAsset _asset) =>
			{
				this.battleNoticeAsset_ = _asset;
				// A null or unsuccessful asset stops here, and the image stays hidden.
				if(this.battleNoticeAsset_ != null && this.battleNoticeAsset_.isSuccess())
				{
					this.StartCoroutine(this.battleNoticeAsset_.ReadImage(BattleNoticeAsset.ImageList.battle_notice,
					                                                      (Sprite _sprite) =>
					{
						this.StartCoroutine(this.SetImage(_sprite));
					}));
				}
			});
	}

	private IEnumerator SetImage(Sprite _sprite)
	{
		yield return 0;
		
		this.noticeSprite_ = _sprite;
		
		if(this.infoImage_ != null)
		{
			this.infoImage_.sprite2D = this.noticeSprite_;
			this.infoImage_.enabled = true;
		}

		// The bundle is closed once its sprite has been assigned to the image.
		this.battleNoticeAsset_.CloseBundle();
	}

	public void OnCloseButton()
	{
		// Closing the notice loads the home scene through the fade manager rather than just
		// closing the window.
		Singleton<FadeManager>.instance.LoadLevel("HomeScene");
	}


	
}
