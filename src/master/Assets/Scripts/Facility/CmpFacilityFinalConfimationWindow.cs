/*
 * Confirms either finishing a facility upgrade at once with spirit stones or cancelling it.
 * SetData picks the mode, hides the other mode's bottom section, sets the texts and shows the
 * stone cost. In cancel mode, Update then overwrites that value each frame with the remaining
 * time. The positive button first checks whether the upgrade has already finished and, if so,
 * shows the scene's end-of-upgrade window; otherwise it starts the scene's completion or cancel
 * coroutine, or sends the user to buy stones when the cost is more than their balance.
 * TapNegativeButton closes and destroys this window and is passed to those coroutines as their
 * callback.
 */
using UnityEngine;
using System;

public class CmpFacilityFinalConfimationWindow : CmpUIWindow
{
	public static readonly string PrefabPath = "Prefabs/Facility/FacilityFinalConfimation";
	public UILabel 	label_text_;
	public UILabel 	label_positiveButton_;
	public UILabel 	label_negativeButton_;
	private UILabel label_value_;

	private CmpFacilitySceneMain cmpSceneMain_;

	private CmpFacilityItem	facilityItem_;
	private WindowType		windowType_;

	private void Update()
	{
		// 日にちと時間は切り捨てて矯正される
		if( windowType_ == WindowType.Discontinuation )
		{
			// Keeps refreshing until one minute past the deadline. Under an hour it shows minutes
			// only; otherwise it shows total hours with days folded in, plus minutes when nonzero.
			// For example, 1 day 2 h 30 min shows 26 hours 30 minutes, and 3 h 0 min shows 3
			// hours.
			TimeSpan span = facilityItem_.facilityData.timeLimit_ - DateTime.Now;

			if( span.TotalMinutes > -1 )
			{
				TimeSpan left= CommonUtility.GetFacilityTimeLeft( span );

				if( left.Hours <= 0 && left.Days <= 0 )
				{
					label_value_.text = string.Format( "あと{0}分で完成" , left.Minutes );
				}
				else
				{
					int totalHour = left.Days * 24 + left.Hours;
					if( left.Minutes <= 59 && left.Minutes > 0 )
					{
						label_value_.text = string.Format( "あと{0}時間{1}分で完成" , totalHour , left.Minutes );
					}
					else
					{
						label_value_.text = string.Format( "あと{0}時間で完成" , totalHour );
					}
				}
			}
		}
	}

	public void SetData( WindowType _windowType , CmpFacilityItem _Item )
	{
		windowType_		= _windowType;
		facilityItem_	= _Item;
		// The label is found by the enum's name, so the prefab needs Bottom/Completion/Value and
		// Bottom/Discontinuation/Value.
		label_value_ = windowUISprite_.transform.FindChild( "Bottom/" + windowType_ + "/Value" ).GetComponent<UILabel>();

		cmpSceneMain_ = GameObject.Find("RootObject/Script").GetComponent<CmpFacilitySceneMain>();

		switch(windowType_)
		{
			case WindowType.Completion:
				windowUISprite_.transform.FindChild( "Bottom/Discontinuation" ).gameObject.SetActive( false );
				SetTitle("今すぐ完成させますか？");
				label_text_.text = "精霊石を使って\n今すぐ完成させますか？";
				SetButtonText("完成させる", "やっぱりやめる");
				break;
			case WindowType.Discontinuation:
				windowUISprite_.transform.FindChild( "Bottom/Completion" ).gameObject.SetActive( false );
				SetTitle("今すぐ中止しますか？");
				label_text_.text = "中止をしても使用した資源の半分しか\n戻ってきませんがよろしいですか？";
				SetButtonText("中止する", "やっぱりやめる");
				break;
		}
		Open();
        MasterFacilityData masterData = MasterFacilityData.GetFacilityData( CmpFacilitySceneMain.GetFacilityType( _Item.facilityType ), _Item.facilityData.level_ + 1 );
		// Shows the stone cost at open time. In Completion mode this text stays fixed;
		// TapPositiveButton works out the cost again when tapped.
		label_value_.text = "" + GetShortCutCost( _Item.facilityData.timeLimit_ , masterData.shortcutCost_ );
	}

	public void TapPositiveButton()
	{
		GameObject uiRoot = GameObject.Find( "UI Root" );
		// Closes any CmpFacilityActionWindow found under UI Root before acting.
		CmpFacilityActionWindow deleteWindow = uiRoot.GetComponentInChildren<CmpFacilityActionWindow> ();
		if (deleteWindow != null) {
			deleteWindow.Close ();
		}

		// アップデート完了しているかチェック
		if(cmpSceneMain_.CheckFinishedUpGrade( facilityItem_))
		{
			switch( windowType_ )
			{
				case WindowType.Completion:
					Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.BASE_GRADE_UP), 1f );
				break;

				case WindowType.Discontinuation:
					Singleton<SoundManager>.instance.Play( SoundType.SE, CmpSEButton.GetSeName( ButtonSeType.CLOSE ), 1f );
				break;
			}
			cmpSceneMain_.CreateEndUpGradeWindow( facilityItem_ );
			TapNegativeButton();
		}
		else
		{
			switch( windowType_ )
			{
				case WindowType.Completion:
                    {
                        // The cost is worked out again at tap time rather than read from the
                        // label, so a later tap can cost less.
                        MasterFacilityData masterData = MasterFacilityData.GetFacilityData( CmpFacilitySceneMain.GetFacilityType( facilityItem_.facilityType ), facilityItem_.facilityData.level_ + 1 );
                        int cost = GetShortCutCost( facilityItem_.facilityData.timeLimit_, masterData.shortcutCost_ );
                        if ( cost <= Singleton<UserDataManager>.instance.SpiritStone )
                        {
                            Singleton<SoundManager>.instance.Play( SoundType.SE, SoundResource.CommonSE( SoundResource.SE_COMMON_TYPE.BASE_GRADE_UP ), 1f );
                            StartCoroutine( cmpSceneMain_._Completion( delegate
                                {
                                    TapNegativeButton();
                                }
                            ,
                                 facilityItem_ ) );
                        }
                        else
                        {
                            Singleton<SoundManager>.instance.Play( SoundType.SE, CmpSEButton.GetSeName( ButtonSeType.SELECT ), 1f );
                            TapNegativeButton();
                            // With too few stones, this window closes and the cost goes to the
                            // scene's stone-purchase confirmation.
                            cmpSceneMain_.CreateConfimationBuyStone( cost );
                        }
                        break;
                    }
				case WindowType.Discontinuation:
                    Singleton<SoundManager>.instance.Play( SoundType.SE, CmpSEButton.GetSeName( ButtonSeType.CLOSE ), 1f );
					StartCoroutine( cmpSceneMain_._Discontinuation( delegate
						{
							TapNegativeButton();
						}
					,
						facilityItem_ ) );
				
					break;
			}			
		}
	}

	/// <summary>
	/// Closes the window and destroys its object once closing finishes; every branch of
	/// TapPositiveButton leads here, either directly or through a coroutine callback.
	/// </summary>
	public void TapNegativeButton()
	{
		Close();
		closeFinishDelegate_ = delegate 
		{
			Destroy(gameObject);
		};
	}

	// positiveButton : 肯定的なと→ポジティブ　negativeButton : 否定的なと→ネガティブ
	public void SetButtonText(string _positiveText , string _negativeText)

	{
		label_positiveButton_.text = _positiveText;
		label_negativeButton_.text = _negativeText;
	}

    /// <summary>
    /// Stone cost for skipping the remaining time. The end is moved 90 seconds earlier, the
    /// remaining minutes are divided by _totalCost and rounded up, and the result is at least 1.
    /// For example, 301.5 minutes left becomes 300, which costs 5 with _totalCost 60; 300 with 70
    /// gives 4.29, which rounds up to 5. A finished build also costs 1.
    /// </summary>
    private int GetShortCutCost(DateTime _endTime, int _totalCost)
    {
        int retVal = 0;
        // 表示にラグがあるので1分半ほどを先取りしておく
		_endTime = _endTime.AddSeconds(-90);

		TimeSpan span = _endTime - System.DateTime.Now;
        double totalMinutes = span.TotalMinutes;
		if (totalMinutes > 0)
		{
			double percent = totalMinutes / _totalCost;
			retVal = Mathf.CeilToInt((float)percent);
		}

        // 最低ひとつは取らないといけない
		if(retVal <= 0)
		{
			retVal = 1;
		}

        return retVal;
    }

    // 完成、中止
    public enum WindowType
    {
        Completion,
        Discontinuation,
    }

}
