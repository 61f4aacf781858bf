/*
 * Plays the short pop-up shown when a facility's output is collected. StartHarvest picks the
 * production type, adds the matching icon sprites as children, finds that type's status-bar object
 * and sets a "+amount" label, then enables Update. Each frame, Update steps every icon through its
 * own state machine, kept in parallel arrays of sprites, states and timers, while the label rises
 * and fades over 0.8 s. Gold and food icons float up and then fly toward their bar, while
 * experience icons only float up and fade. When the last icon reaches End, the whole object
 * destroys itself.
 */
using UnityEngine;

public class CmpFacilityHarvestProduction : MonoBehaviour
{
	public static readonly string PrefabPath = "Prefabs/Facility/HarvestProduction";

	// 表示する画像
	public static readonly int goldNumObject_ = 1;
	public static readonly int foodNumObject_ = 1;
	public static readonly int expNumObject_ = 1;

	public UILabel label_plus_;

	/// <summary>
	/// Position passed to StartHarvest; it is subtracted from a bar's localPosition to get the
	/// fly-in target.
	/// </summary>
	private Vector3 parentPosition_;

	private GameObject state_GoldBar_;
	private GameObject state_FoodBar_;
	private GameObject state_ExpBar_;

	private FacilityData.ProductionType	proType_;
	/// <summary>
	/// Stays false until StartHarvest has filled the arrays, so Update does nothing before then.
	/// </summary>
	private bool	proStart;

	private UISprite[]		icon_;
	/// <summary>
	/// Indexed in step with icon_: one state and one timer per icon.
	/// </summary>
	private State[]			iconState_;
	private TimeKeeper[]	iconTimeKeeper_;
	private TimeKeeper		time_plusText_;

	/// <summary>
	/// Gold and food icons pass through Init, Up, Inhale and End; experience icons pass through
	/// Init, Start, Up and End.
	/// </summary>
	enum State
	{
		Init,	// 初期化
		Start,	// 開始
		Up,		// 上がる
		Fall,	// 落ちる（いらない）
		Inhale,	// 近づく
		End,	// 終わり
	}

	// Use this for initialization
	void Start () 
	{		
	}
	
	void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update () 
	{
		if( proStart == true )
		{
			switch( proType_ )
			{
				case FacilityData.ProductionType.Gold:
					for( int i = 0; i < goldNumObject_; i++ )
					{
						GoldProduction( i );
					}
					break;
				case FacilityData.ProductionType.Food:
					for( int i = 0; i < foodNumObject_; i++ )
					{
						FoodProduction( i );
					}
					break;
				case FacilityData.ProductionType.Exp:
					for( int i = 0; i < expNumObject_; i++ )
					{
						ExpProduction( i );
					}
					break;
			}

            // 「＋」の表示
            float plusTime = 0.8f;
            // Over 0.8 s the label rises from y 50 to 100 while its alpha goes from 1 to 0; at 0.4
            // s, y is 75 and alpha is 0.5. After that it is made fully transparent.
            if ( time_plusText_.CheckPassageSeconds( plusTime ) == true )
			{
				label_plus_.color = Color.clear;
			}
			else
			{
				float nowTime = plusTime - (float)time_plusText_.GetTimeLeftSeconds( plusTime );
				Vector3 pos = label_plus_.transform.localPosition;
				pos.y = Mathf.Lerp( 50, 100, nowTime / plusTime );
				label_plus_.transform.localPosition = pos;
				label_plus_.color = new Color( label_plus_.color.r, label_plus_.color.g, label_plus_.color.b, Mathf.Lerp( 1, 0, nowTime / plusTime ) );
			}
		}
	}

	// _numGet  獲得量
	public void StartHarvest( FacilityData.ProductionType _type, Vector3 _parentPosition , int _numGet )
	{
		proType_ = _type;
		parentPosition_ = _parentPosition;
		time_plusText_ = new TimeKeeper();
		icon_ = null;
        // Every icon comes from this atlas prefab: icon_3 for gold, icon_2 for food, icon_8 for
        // experience, each sized 50 by 50.
        GameObject atlasPrefab = Singleton<ResourceLoader>.instance.LoadPrefab( "Image/Atlas/UI_1_Atlas" );
		switch( proType_ )
		{
			case FacilityData.ProductionType.Gold:
				// Each type looks up its bar under UI Root/State; gold and food use it as the
				// fly-in target.
				state_GoldBar_ = GameObject.Find( "UI Root/State/Gold" );
				icon_ = new UISprite[goldNumObject_];
				iconState_ = new State[goldNumObject_];
				iconTimeKeeper_ = new TimeKeeper[goldNumObject_];
				for( int i = 0; i < icon_.Length; i++ )
				{
                    icon_[i] = NGUITools.AddSprite( transform.gameObject, atlasPrefab.GetComponent<UIAtlas>(), "icon_3" );
					icon_[i].SetDimensions( 50, 50 );
					iconState_[i] = State.Init;
					iconTimeKeeper_[i] = new TimeKeeper();
				}
				break;
			case FacilityData.ProductionType.Food:
				state_FoodBar_ = GameObject.Find( "UI Root/State/Food" );
				icon_ = new UISprite[foodNumObject_];
				iconState_ = new State[foodNumObject_];
				iconTimeKeeper_ = new TimeKeeper[foodNumObject_];
				for( int i = 0; i < icon_.Length; i++ )
				{
                    icon_[i] = NGUITools.AddSprite( transform.gameObject, atlasPrefab.GetComponent<UIAtlas>(), "icon_2" );
					icon_[i].SetDimensions( 50, 50 );
					iconState_[i] = State.Init;
					iconTimeKeeper_[i] = new TimeKeeper();
				}
				break;
			case FacilityData.ProductionType.Exp:
				state_ExpBar_ = GameObject.Find( "UI Root/State/Level" );
				icon_ = new UISprite[expNumObject_];
				iconState_ = new State[expNumObject_];
				iconTimeKeeper_ = new TimeKeeper[expNumObject_];
				for( int i = 0; i < icon_.Length; i++ )
				{
                    icon_[i] = NGUITools.AddSprite( transform.gameObject, atlasPrefab.GetComponent<UIAtlas>(), "icon_8" );
					icon_[i].SetDimensions( 50, 50 );
					iconState_[i] = State.Init;
					iconTimeKeeper_[i] = new TimeKeeper();
				}
				break;
		}

		// The label timer starts here, so the rise and fade are measured from this call.
		label_plus_.text = "+" + _numGet;
		time_plusText_.SetTime();

		proStart = true;
	}

	/// <summary>
	/// Gold icon: it starts at y 50 and rises to 100 over 1 s while fading to half alpha. It then
	/// flies to the gold bar in a fixed 0.25 s and becomes invisible.
	/// </summary>
	private void GoldProduction( int _index )
	{
		Vector3 position = icon_[_index].transform.localPosition;

		float stayTime = 5f;
		float nowTime = 5;

		switch( iconState_[_index] )
		{

			case State.Init: // 初期化
				position = new Vector3( 0, 50, 0 );
				iconTimeKeeper_[_index].SetTime();
				iconState_[_index] = State.Up;
				break;
			case State.Up:	// 上がる
				stayTime = 1f;
				if( iconTimeKeeper_[_index].CheckPassageSeconds( stayTime ) == true )
				{
					position.y = 100;
					icon_[_index].color = new Color( 1, 1, 1, 0.5f );
					iconState_[_index] = State.Inhale;
					iconTimeKeeper_[_index].SetTime();
				}
				else
				{
					// Elapsed time is stayTime minus the timer's remaining time. For example, 0.5
					// s into the rise gives y 75 and alpha 0.75.
					nowTime = stayTime - (float)iconTimeKeeper_[_index].GetTimeLeftSeconds( stayTime );
					position.y = Mathf.Lerp( 50, 100, nowTime / stayTime );
					float tmp = nowTime / stayTime;
					icon_[_index].color = new Color( 1, 1, 1, 1 - (tmp) / 2 );
				}
				break;
			case State.Inhale:	// 吸収!
				stayTime = 0.25f;
				if( iconTimeKeeper_[_index].CheckPassageSeconds( stayTime) == true )
				{
					iconState_[_index] = State.End;
					icon_[_index].color = new Color( 1, 1, 1, 0 );
				}
				else
				{
					position = ExeInfale( stayTime, new Vector3( 0, 100, 0 ), state_GoldBar_.transform.localPosition , parentPosition_, iconTimeKeeper_[_index] );
				}
				break;
			case State.End:	// すべての処理がおわった
				// Only the last icon reaching End destroys the object, because one GameObject
				// holds all the icons.
				if( _index == goldNumObject_ - 1 )
					Destroy( gameObject );
				break;
		}

		// Written every frame, including Init, where it places the icon at its starting point.
		icon_[_index].transform.localPosition = position;
	}

	/// <summary>
	/// Same as gold, except that the flight time comes from GetSecond, so the food icon travels at
	/// a constant speed whatever the distance.
	/// </summary>
	private void FoodProduction( int _index )
	{
		Vector3 position = icon_[_index].transform.localPosition;

		float stayTime = 5f;
		float nowTime = 5;

		switch( iconState_[_index] )
		{

			case State.Init: // 初期化
				position = new Vector3( 0, 50, 0 );
				iconTimeKeeper_[_index].SetTime();
				iconState_[_index] = State.Up;
				break;
			case State.Up:	// 上がる
				stayTime = 1f;
				if( iconTimeKeeper_[_index].CheckPassageSeconds( stayTime) == true )
				{
					position.y = 100;
					icon_[_index].color = new Color( 1, 1, 1, 0.5f );
					iconState_[_index] = State.Inhale;
					iconTimeKeeper_[_index].SetTime();
				}
				else
				{
					nowTime = stayTime - (float)iconTimeKeeper_[_index].GetTimeLeftSeconds( stayTime );
					position.y = Mathf.Lerp( 50, 100, nowTime / stayTime );
					float tmp = nowTime / stayTime;
					icon_[_index].color = new Color( 1, 1, 1, 1 - ( tmp ) / 2 );
				}
				break;
			case State.Inhale:	// 吸収!
				stayTime = GetSecond( new Vector3( 0, 100 , 0 ) , state_FoodBar_.transform.localPosition , parentPosition_ );
				if( iconTimeKeeper_[_index].CheckPassageSeconds( stayTime ) == true )
				{
					iconState_[_index] = State.End;
					icon_[_index].color = new Color( 1, 1, 1, 0 );
				}
				else
				{
					position = ExeInfale( stayTime , new Vector3( 0, 100, 0 ) , state_FoodBar_.transform.localPosition , parentPosition_ , iconTimeKeeper_[_index] );
				}
				break;
			case State.End:	// すべての処理がおわった
				if( _index == foodNumObject_ -1 )
					Destroy( gameObject );
				break;
		}

		icon_[_index].transform.localPosition = position;
	}

	/// <summary>
	/// Experience icons don't fly to a bar. Each is hidden in Init and appears after index * 0.2 s
	/// (no wait for the first). It then rises from 50 to 100 over 1 s while fading from full to
	/// zero alpha.
	/// </summary>
	private void ExpProduction( int _index )
	{
		Vector3 position = icon_[_index].transform.localPosition; 

		float stayTime = 5f;
		float nowTime = 5;

		switch( iconState_[_index] )
		{

			case State.Init: // 初期化
				position = new Vector3( 0, 50, 0 );
				icon_[_index].color = Color.clear;
				iconState_[_index] = State.Start;
				iconTimeKeeper_[_index].SetTime();
				break;
			case State.Start:	// 開始
				if( iconTimeKeeper_[_index].CheckPassageSeconds( _index * 0.2f ) == true )
				{
					icon_[_index].color = Color.white;
					iconState_[_index] = State.Up;
					iconTimeKeeper_[_index].SetTime();
				}
				break;
			case State.Up:	// 上がる
				stayTime = 1f;
				if( iconTimeKeeper_[_index].CheckPassageSeconds(stayTime) == true )
				{
					position.y = 100;
					icon_[_index].color = new Color( 1, 1, 1, 0 );
					iconState_[_index] = State.End;
					iconTimeKeeper_[_index].SetTime();
				}
				else
				{
					nowTime = stayTime - (float)iconTimeKeeper_[_index].GetTimeLeftSeconds( stayTime );
					position.y = Mathf.Lerp( 50, 100, nowTime / stayTime );
					float tmp = nowTime / stayTime;
					icon_[_index].color = new Color( 1, 1, 1, 1 - tmp );
				}
				break;

			case State.End:	// すべての処理がおわった
				if( _index == expNumObject_ - 1 )
					Destroy( gameObject );
				break;
		}

		icon_[_index].transform.localPosition = position;
	}


	/// <summary>
	/// Flight time at 700 units per second, from _start to the goal taken relative to _parent. For
	/// example, start (0,100,0) and goal minus parent (0,800,0) are 700 units apart, so the flight
	/// takes 1 second.
	/// </summary>
	private float GetSecond( Vector3 _start , Vector3 _goal , Vector3 _parent )
	{
		float distance = Vector3.Distance( _start, _goal - _parent );
		float second = distance / 700.0f;
		return second;
	}

	/// <summary>
	/// x and y are interpolated linearly from _start toward _goal minus _parent by elapsed time
	/// over _second, and z is fixed at 1. Halfway through a flight from (0,100) to (0,800), the
	/// icon is at (0,450).
	/// </summary>
	private Vector3 ExeInfale(float _second , Vector3 _start, Vector3 _goal, Vector3 _parent , TimeKeeper _timeKeeper )
	{
		Vector3 newPos;

		float nowTime = _second - (float)_timeKeeper.GetTimeLeftSeconds( _second );
		newPos = new Vector3( Mathf.Lerp( _start.x, _goal.x - _parent.x  , nowTime / _second )
		                     , Mathf.Lerp( _start.y, _goal.y - _parent.y , nowTime / _second ), 1.0f );

		return newPos;
	}
}
