/*
 * Window opened over a facility that is still being built or levelled up. It keeps the tapped
 * item, passes it with the chosen action to a final confirmation window, and destroys its own
 * object through closeFinishDelegate_ when it is closed.
 */
using UnityEngine;

/// <summary>
/// 建設・レベルアップ中の施設をタップした時のウィンドウ(今すぐ完成・中止を選ぶ).
/// </summary>
public class CmpFacilityActionWindow : CmpUIWindow
{
	public static readonly string PrefabPath = "Prefabs/Facility/FacilityActionWindow";

	private CmpFacilityItem item_;

	public void OpenWindow( CmpFacilityItem _item )
	{
		item_ = _item;
		// Level 0 means the facility is not built yet, so the title reads as construction; any
		// higher level reads as a level-up.
		SetTitle( CmpFacilitySceneMain.GetFacilityName( _item.facilityType ) + ( ( _item.facilityData.level_ == 0 ) ? "を建設中" : "をレベルアップ中" ) );
		closeFinishDelegate_ = delegate
		{
			Destroy( gameObject );
		};
		Open();
	}

	// 今すぐ完成
	public void TapCompletionButton()
	{
		OpenFinalConfimation( CmpFacilityFinalConfimationWindow.WindowType.Completion );
	}

	// 中止
	public void TapDiscontinuationButton()
	{
		OpenFinalConfimation( CmpFacilityFinalConfimationWindow.WindowType.Discontinuation );
	}

	public void TapCloseButton()
	{
		Close();
	}

	private void OpenFinalConfimation( CmpFacilityFinalConfimationWindow.WindowType _type )
	{
		// The confirmation window goes under the object named "UI Root", not under this window,
		// and this window is not closed here.
		GameObject obj = NGUITools.AddChild( GameObject.Find( "UI Root" ), Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityFinalConfimationWindow.PrefabPath ) );
		obj.GetComponent<CmpFacilityFinalConfimationWindow>().SetData( _type, item_ );
	}
}
