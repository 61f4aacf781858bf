/*
 * Facility scene of the town. At start LoadFacility fetches the facility list, hands each entry to
 * the map child named after its FacilityType, then plays the BGM. TapFacility sends a tap, by the
 * item's state, to the action window, a harvest or the construction window. Every server call goes
 * through Connect, which shows loading, offers a retry on error and refreshes the status bar when
 * the reply carries user status, before the success handler runs.
 */
using UnityEngine;
using System;
using System.Collections;
using Dialog;

/// <summary>
/// 施設シーン. 施設をタップして建設・レベルアップ、今すぐ完成、中止、収穫をする.
/// </summary>
public class CmpFacilitySceneMain : CmpBaseScene
{
	// 施設の種類(値はMasterFacilityData.TYPE)
	public enum FacilityType
	{
		HomeBase = 1,	// 自分の家
		Safe,			// 貴重品保管庫
		FoodStorage,	// 食糧貯蔵庫
		LoadMaster,		// 公民
		Lumber,			// 製材所
		Farm,			// 農場
		HotSpring,		// 温泉地帯
		Training,		// 訓練場
		Smithy,			// 鍛冶屋
		Guild,			// 冒険者ギルド
	}

	/// <summary>
	/// Indexed by the enum's int value: index 0 is an empty filler because HomeBase starts at 1,
	/// and Guild (10) is the last entry; a value outside 0–10 throws IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] FACILITY_NAME = { "", "自分の家", "貴重品保管庫", "食糧貯蔵庫", "公民", "製材所", "農場", "温泉地帯", "訓練場", "鍛冶屋", "冒険者ギルド" };
	private static readonly string[] FACILITY_DETAIL = { "", "食糧とゴールドの上限、\nユニットの所持数が増えます", "ゴールドの上限が増えます", "食糧の上限が増えます",
		"ゴールドを生産します", "建設の時間が短くなります", "食糧を生産します", "", "経験値を生産します", "作れる装備が増えます", "フレンドの上限が増えます" };

	// 施設を並べた街(子の名前はFacilityType)
	public GameObject facilityMap_;

	public override void _Start()
	{
		LoadFacility( delegate
		{
			PlaySceneBGM();
		} );
	}

	public static string GetFacilityName( FacilityType _type )
	{
		return FACILITY_NAME[(int)_type];
	}

	public static string GetFacilityDetailText( FacilityType _type )
	{
		return FACILITY_DETAIL[(int)_type];
	}

	// 家のレベルアップでフレンドの上限も増える時の説明
	public static string GetFacilityDetail2Text( FacilityType _type )
	{
		return ( _type == FacilityType.HomeBase ) ? "フレンドの上限も増えます" : string.Empty;
	}

	public static MasterFacilityData.TYPE GetFacilityType( FacilityType _type )
	{
		// A plain cast: the int value passes unchanged, so both enums must keep the same numbers.
		return (MasterFacilityData.TYPE)_type;
	}

	// 施設をタップ: 建設中なら完成・中止の選択、収穫できれば収穫、それ以外は次のレベルがあれば建設の確認
	public void TapFacility( GameObject _obj )
	{
		CmpFacilityItem item = _obj.GetComponent<CmpFacilityItem>();
		// The checks run in this order: an upgrade in progress wins over a harvest, and a facility
		// with nothing to harvest and no master data for level_ + 1 ignores the tap.
		if ( item.facilityData.upGrade_ )
		{
			if ( CheckFinishedUpGrade( item ) )
				CreateEndUpGradeWindow( item );
			else
				AddWindow( CmpFacilityActionWindow.PrefabPath ).GetComponent<CmpFacilityActionWindow>().OpenWindow( item );
		}
		else if ( item.facilityData.production_ > 0 )
		{
			Harvest( item );
		}
		else if ( MasterFacilityData.GetFacilityData( GetFacilityType( item.facilityType ), item.facilityData.level_ + 1 ) != null )
		{
			OpenConstructionWindow( item );
		}
	}

	// 画面上のステータス
	public void UpDataStatusBar()
	{
		UserDataManager user = Singleton<UserDataManager>.instance;
		StatusBar( "Gold" ).UpData( user.MaxGold, user.Gold );
		StatusBar( "Food" ).UpData( user.MaxFood, user.Food );
		StatusBar( "Stone" ).UpData( 0, user.SpiritStone );
		StatusBar( "Sutff" ).UpData( 0, user.FacilitySutff );
		StatusBar( "Level" ).SetLevel();
	}

	public bool CheckFinishedUpGrade( CmpFacilityItem _item )
	{
		// upGrade_ is checked first, because timeLimit_ is set even for a facility with no upgrade
		// running.
		return _item.facilityData.upGrade_ && _item.facilityData.timeLimit_ <= DateTime.Now;
	}

	// 施設一覧を読み直して、完成を知らせる
	public void CreateEndUpGradeWindow( CmpFacilityItem _item )
	{
		LoadFacility( delegate
		{
			DialogManager.CreateDialog( "完成", string.Empty, GetFacilityName( _item.facilityType ) + "がLv." + _item.facilityData.level_ + "になりました", null, "OK", true,
				(DialogCallbackListener)null, false, uiRootObject_.transform ).Show();
		} );
	}

	// 精霊石で今すぐ完成させる
	public IEnumerator _Completion( Action _callback, CmpFacilityItem _item )
	{
		// The request is sent only when the caller starts enumerating this, e.g. via
		// StartCoroutine; the enumerator then ends at once, and _callback runs later, only if the
		// server reports success.
		Connect( delegate( Action<API.Response> _cb ) { Singleton<API.Connector>.instance.FacilityCompletion( _cb, GetFacilityType( _item.facilityType ) ); }, delegate( API.Response _res )
		{
			_callback();
			CreateEndUpGradeWindow( _item );
		} );
		yield break;
	}

	// 中止する(資源は半分戻る)
	public IEnumerator _Discontinuation( Action _callback, CmpFacilityItem _item )
	{
		// Unlike _Completion, this updates only this item from the reply and shows no dialog.
		Connect( delegate( Action<API.Response> _cb ) { Singleton<API.Connector>.instance.FacilityDiscontinuation( _cb, GetFacilityType( _item.facilityType ) ); }, delegate( API.Response _res )
		{
			_item.SetData( _res.ReadFacility() );
			_callback();
		} );
		yield break;
	}

	// 精霊石が足りない: ショップで買うか聞く
	public void CreateConfimationBuyStone( int _cost )
	{
		int stone = Singleton<UserDataManager>.instance.SpiritStone;
		DialogManager.CreateDialog( "精霊石が足りません", string.Empty, "今すぐ完成させるには精霊石が" + _cost + "個必要です。\n(所持:" + stone + "個)\nショップで購入しますか？", "いいえ", "はい", true,
			delegate( int _id, DialogButtonType _type )
			{
				if ( _type == DialogButtonType.Positive )
				{
					StatusBar( "Stone" ).OpenShopWinodw();
				}
				return true;
			}, null, false, uiRootObject_.transform ).Show();
	}

	private void LoadFacility( Action _finish )
	{
		Connect( Singleton<API.Connector>.instance.GetFacilityList, delegate( API.Response _res )
		{
			foreach ( FacilityData data in _res.ReadFacilityList() )
			{
				// Each entry finds its map child by enum name, e.g. type 9 gives "Smithy". A type
				// with no such child makes Find return null and GetComponent throw, so _finish is
				// never called.
				facilityMap_.transform.Find( ( (FacilityType)data.type_ ).ToString() ).GetComponent<CmpFacilityItem>().SetData( data );
			}
			_finish();
		} );
	}

	// 建設・レベルアップの確認. 「はい」で始める
	private void OpenConstructionWindow( CmpFacilityItem _item )
	{
		GameObject obj = AddWindow( CmpFacilityConstructionWindow.PrefabPath );
		CmpFacilityConstructionWindow window = obj.GetComponent<CmpFacilityConstructionWindow>();
		window.closeFinishDelegate_ = delegate
		{
			Destroy( obj );
		};
		window.yes_delegate_ = delegate
		{
			// Pressing yes only starts the request; the window stays open until the upgrade call
			// succeeds, then Close leads to closeFinishDelegate_ destroying it.
			Connect( delegate( Action<API.Response> _cb ) { Singleton<API.Connector>.instance.FacilityUpGrade( _cb, GetFacilityType( _item.facilityType ) ); }, delegate( API.Response _res )
			{
				_item.SetData( _res.ReadFacility() );
				window.Close();
			} );
		};
		// The first argument is "facility_" plus the enum number, e.g. Smithy gives "facility_9";
		// the bool is true for a first build (level 0).
		window.SetData( "facility_" + (int)_item.facilityType, _item.facilityData.level_ == 0, _item );
	}

	// 収穫して、施設から取れた分を飛ばす
	private void Harvest( CmpFacilityItem _item )
	{
		Connect( delegate( Action<API.Response> _cb ) { Singleton<API.Connector>.instance.FacilityHarvest( _cb, GetFacilityType( _item.facilityType ) ); }, delegate( API.Response _res )
		{
			// SetData runs first, so the effect uses the production type from the reply; the
			// amount shown is the reply's "get" field, not production_.
			_item.SetData( _res.ReadFacility() );
			GameObject obj = NGUITools.AddChild( _item.gameObject, Singleton<ResourceLoader>.instance.LoadPrefab( CmpFacilityHarvestProduction.PrefabPath ) );
			obj.GetComponent<CmpFacilityHarvestProduction>().StartHarvest( _item.facilityData.productionType_, _item.transform.localPosition, _res.json_.GetInt( "get" ) );
		} );
	}

	// 通信する. 失敗したらエラーを出し、リトライで送り直す. 答えにユーザーステータスがあれば反映する
	private void Connect( Action<Action<API.Response>> _request, Action<API.Response> _success )
	{
		ShowLoadingDialog();
		_request( delegate( API.Response _res )
		{
			DismissLoadingDialgog();
			// The loading dialog is always dismissed first. On failure LaunchError shows the
			// error; a positive answer calls Connect again with the same request and handler, as
			// often as the player chooses, and any other answer drops the call so _success never
			// runs.
			if ( !_res.isSuccess() )
			{
				Singleton<API.Connector>.instance.LaunchError( _res, uiRootObject_, delegate( DialogButtonType _type )
				{
					if ( _type == DialogButtonType.Positive )
					{
						Connect( _request, _success );
					}
				} );
				return;
			}
			if ( _res.json_.IsKey( "user_status" ) )
			{
				SetUserStatus( _res.ReadUserStatus() );
				UpDataStatusBar();
			}
			_success( _res );
		} );
	}

	private GameObject AddWindow( string _prefabPath )
	{
		return NGUITools.AddChild( uiRootObject_, Singleton<ResourceLoader>.instance.LoadPrefab( _prefabPath ) );
	}

	// 画面上のステータス(UI Root/State/以下)
	private CmpHomeStatusBar StatusBar( string _name )
	{
		return uiRootObject_.transform.Find( "State/" + _name ).GetComponent<CmpHomeStatusBar>();
	}
}
