/*
 * Shows a window comparing an attribute sprite before and after a change, hiding it by moving it
 * off screen rather than deactivating it. Start parks it at InvisibleAnchor and skips the tween.
 * OpenWindow then fills both sprite names, moves the window to VisibleAnchor and calls Open.
 * isOverlap_ lets the close button act once per opening.
 */
using UnityEngine;

public class CmpUnitStrengthenChangeColorWindow : CmpUIWindow
{
	//===================================================
	//　public,protected変数
	//===================================================
	public static readonly string			PrefabPath = @"Prefabs/UnitCustom/ChangeColorWindow";

	//===================================================
	//　private変数
	//===================================================
	private static readonly Vector3			InvisibleAnchor = new Vector3(0, 1000f, 0);
	private static readonly Vector3			VisibleAnchor = Vector3.zero;
	private bool							isOverlap_;

    public UISprite 						spriteBeforeAttribute_;
    public UISprite 						spriteAfterAttribute_;

	//===================================================
	//　Unity関係
	//===================================================
	protected override void OnDestroy()
	{
		base.OnDestroy();
        spriteBeforeAttribute_ = null;
        spriteAfterAttribute_ = null;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	//===================================================
	//　初期化関係
	//===================================================
	protected override void OpenSetup()
	{
		base.OpenSetup();
		// Reset on each open so OnClickCloseButton works again after an earlier close.
		isOverlap_ = false;
	}

	private void Start()
	{
		//最初は表示しない
		transform.localPosition = InvisibleAnchor;
		if(tweenControl_)
		{
			tweenControl_.Skip(false);	//閉じるために取る
		}
	}

	private void Update()
	{

	}

	public void Load()
	{
	}

    public void OpenWindow(string _beforeAttributeName, string _afterAttributeName)
    {
        // Both sprite names are set before the window is moved into view and opened.
        spriteBeforeAttribute_.spriteName = _beforeAttributeName;
        spriteAfterAttribute_.spriteName = _afterAttributeName;
        transform.localPosition = VisibleAnchor;
        Open();
    }

	//===================================================
	//　通常関係
	//===================================================
	public void SetHide()
	{
		// Moves the window 1000 units up instead of deactivating it, so it stays active while out
		// of sight.
		transform.localPosition = InvisibleAnchor;
	}

	public void OnClickCloseButton()
	{
		// Later taps before the next OpenSetup are ignored, so Close runs at most once per
		// opening.
		if(isOverlap_)
		{
			return;
		}
		isOverlap_ = true;

		//閉じる
		Close();
	}
}
