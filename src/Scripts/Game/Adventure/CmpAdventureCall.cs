/*
 * Loads every BGM and SE through a coroutine, then enables a start button. Pressing the button
 * starts an adventure through AdventureCall.CallAdventure, and its end delegate returns the screen
 * to the ready state so it can be replayed. Update runs a state machine in which each SetUp state
 * does its work once and moves to its waiting state in the same frame. Load waits for _SoundLoad
 * to switch to ViewSetUp, and View waits for TapStartButton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CmpAdventureCall : MonoBehaviour
{
	//----
	public GameObject objAdvParent_;		//アドベンチャー展開用の親
	/// <summary>
	/// The button and label are optional. SetButton and SetButtonText skip them when they are
	/// unset.
	/// </summary>
	public UIButton startButton_;
	public UILabel startButton_Text_;

	//変更不可-------------------------------------------------

	private enum State
	{
		LoadSetUp,
		Load,

		ViewSetUp,
		View,

		AdventureSetUp,
		Adventure,
	}

	//メンバ
	private State state_;
	
	//stop用フラグ
	private bool stopFlag_;

	//スクリプトの実態入れる用
	private CmpAdventureMain cmpAdv_;

	//---------------------------------------------------------

	//起動
	void Awake()
	{
		// Set in Awake, so full volume is in place before Start begins loading.
		Singleton<SoundManager>.instance.SetVolume( SoundType.SE, 1f );
		Singleton<SoundManager>.instance.SetVolume( SoundType.BGM, 1f );
	}

	void Start()
	{
		SetState ( State.LoadSetUp );
		// Replaces any inspector value with the scene object found by this name.
		objAdvParent_ = GameObject.Find ("UI Root");
	}

	void Update ()
	{
		switch (state_) 
		{
//----------------------------------//
		//データロード段階---------
		case State.LoadSetUp:
			SetButton(false);
			SetButtonText("読み込み中");

			// Started once. Moving to Load straight after stops the next frame from starting
			// another load.
			StartCoroutine( _SoundLoad() );

			SetState ( State.Load );
			break;

		case State.Load:

			break;

//----------------------------------//
		//ゲーム待機
		case State.ViewSetUp:
			SetButton(true);
			SetButtonText("再生");

			SetState ( State.View );
			break;
		
		case State.View:
			break;
//----------------------------------//
		//ゲームのアドベンチャー再生
		case State.AdventureSetUp:
			SetButton(false);
			SetButtonText("再生中");

			cmpAdv_ = AdventureCall.CallAdventure( objAdvParent_, "DataBase/Adventure", "500", null );
			// Accepts every tap index.
			cmpAdv_.tapDelegate_ = delegate(int _index)
			{
				return true;
			};
			cmpAdv_.endDelegate_ = delegate()
			{
				// Returns to ViewSetUp, which re-enables the button for another run.
				SetState ( State.ViewSetUp );
			};

			SetState(State.Adventure);
			break;
			
//----------------------------------//
		case State.Adventure:
			if(stopFlag_)
			{
				// While stopFlag_ is set, the first left mouse press reactivates the adventure
				// object, resumes it and clears the flag.
				if(Input.GetMouseButtonDown(0))
				{	
					cmpAdv_.gameObject.SetActive(true);
					cmpAdv_.NextStart();
					stopFlag_ = false;
				}
			}
			break;
		}
	}

	//サウンドロード用
	private IEnumerator _SoundLoad()
	{
		Singleton<TraceLogQue>.instance.SendMessage("[Sound] Load");

		// BGM
		foreach( SoundResource.BGM_TYPE bgm in System.Enum.GetValues( typeof(SoundResource.BGM_TYPE) ) )
		{
			// Indexed by the enum's int value, so BGM_LIST needs an entry for each value in enum
			// order.
			string label = SoundResource.BGM_LIST[(int)bgm];
			SoundAsset bgmAsset = null;
			bool bgmRet = false;
			SoundAsset.Load( SoundType.BGM, label , delegate(SoundAsset _data)
			{
				if ( _data.isSuccess() )
				{
					bgmAsset = _data;
				}

				bgmRet = true;
			} );
			// Waits frame by frame for the load callback. On failure bgmAsset stays null and this
			// BGM is skipped.
			while( !bgmRet )
				yield return 0;

			if( bgmAsset != null )
				yield return StartCoroutine( bgmAsset.ReadSound( label ) );
			
			var clip = bgmAsset != null ? bgmAsset.GetAudioClip( label ) : null;
			if( clip != null )
				Singleton<SoundManager>.instance.SetData( SoundType.BGM, bgm.ToString(), clip );

			if( bgmAsset != null ) bgmAsset.Clear();
		}

		// SEButton
		Dictionary<string, bool> seRetList = new Dictionary<string, bool>();

		{
			// button
			RCATEGORY category = RCATEGORY.Default;

			foreach( ButtonSeType se in System.Enum.GetValues( typeof(ButtonSeType) ) )
			{
				// Names already in seRetList are skipped, so each SE name loads once across both
				// passes.
				if( se == ButtonSeType.None )
					continue;

				string seName = CmpSEButton.GetSeName( se );
				if( seRetList.ContainsKey( seName ) )
					continue;

				SoundAsset seAsset = null;
				bool seRet = false;
				SoundAsset.Load( SoundType.SE, seName , delegate(SoundAsset _data)
				{
					if ( _data.isSuccess() )
					{
						seAsset = _data;
					}	
					
					seRet = true;
				} );
				while( !seRet )
					yield return 0;

				// Marked pending before the load and set to done once the clip is registered.
				seRetList.Add( seName, false );
				// Receives seAsset even when the load failed and it is null.
				yield return StartCoroutine( CmpSEButton.Load( this,seAsset,category, seName ) );

				var clip = Singleton<ResourceLoader>.instance.GetAudioClip( category, seName );
				Singleton<SoundManager>.instance.SetData( SoundType.SE, category, seName, clip );
				seRetList[ seName ] = true;

				if( seAsset != null ) seAsset.Clear();
			}
		}

		// SECommon
		{
			foreach( SoundResource.SE_COMMON_TYPE se in System.Enum.GetValues( typeof(SoundResource.SE_COMMON_TYPE) ) )
			{
				string seName = SoundResource.CommonSE(se);
				// Skips names already loaded as button SEs.
				if( seRetList.ContainsKey( seName ) )
					continue;

				SoundAsset seAsset = null;
				bool seRet = false;
				SoundAsset.Load( SoundType.SE, seName ,delegate(SoundAsset _data)
				{
					if ( _data.isSuccess() )
					{
						seAsset = _data;
					}
					
					seRet = true;
				} );
				while( !seRet )
					yield return 0;
				
				// 読めなかったSEは待たない
				seRetList.Add( seName, seAsset == null );
				// When the asset failed, res is already true and the wait below ends at once.
				// Otherwise it waits for the ReadSound callback.
				bool res = seAsset == null;

				if( seAsset != null )
					StartCoroutine( seAsset.ReadSound( RCATEGORY.Default, seName , delegate(AudioClip _clip,string _name)
				                                  {
					// The callback registers the clip in both managers and marks its name done.
					Singleton<ResourceLoader>.instance.AddAudioClip( RCATEGORY.Default, _name, _clip );
					Singleton<SoundManager>.instance.SetData( SoundType.SE, RCATEGORY.Default, _name, _clip );
					if( seRetList.ContainsKey( _name ) )
						seRetList[ _name ] = true;

					res = true;
				} ) );

				// SEs are read one at a time because each waits here before the next starts.
				while( !res )
					yield return 0;
				if( seAsset != null ) seAsset.Clear();
			}
		}

		// チェック
		bool seCommonRet = false;
		// Waits until every entry in seRetList is true, yielding at least one frame.
		while( !seCommonRet )
		{
			seCommonRet = true;
			foreach( KeyValuePair<string,bool> pair in seRetList )
			{
				if( !pair.Value )
				{
					seCommonRet = false;
					break;
				}
			}	
			yield return 0;
		}
		
		Singleton<TraceLogQue>.instance.SendMessage("[Sound] Complete");
		yield return 0;

		// Enables the start button through ViewSetUp.
		SetState ( State.ViewSetUp );
	}

	void SetButton( bool _active )
	{
		if ( startButton_ ) 
		{
			startButton_.isEnabled = _active;
		}
	}	
	
	void SetButtonText(string _text)
	{
		if ( startButton_Text_ ) 
		{
			startButton_Text_.text = _text;
		}
	}

	//ステートセット
	void SetState( State _state )
	{
		state_ = _state;
	}

	//スタートボタンを押したときの処理
	public void TapStartButton()
	{
		// Taps are ignored while loading or playing.
		if (state_ == State.View)
		SetState ( State.AdventureSetUp );
	}


}
