/*
 * Sets up one gacha page from a server GashaponData record. SetData fills in the name, description
 * and time-limit text, then shows or hides child objects for the page's cost type, friend points
 * or stone. SetFriendPoint and SetStone take the player's balance and store it in numUseItem_.
 * They also refresh draw counts and enable or disable the draw buttons. TapConfirmationButton
 * later reads that stored balance to build the draw count and cost it passes to a confirmation
 * window. Most methods use gatshaData_, so SetData must run first, and a non-null tutorial
 * delegate puts the page into a tutorial mode that blocks the web and shop buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using API;

/// <summary>
/// ガシャページ毎に付くデータ.
/// </summary>
public class CmpGatshaItem : MonoBehaviour
{
	/// <summary>
	/// A non-null value means tutorial mode: TapWebButton and OpenShopWinodw return early, and a
	/// single stone draw invokes it before the confirmation window opens.
	/// </summary>
	public TutorialPlayDelegate tutorialPlayeDelegate_ = null;

	private GathaType type_ = GathaType.Normal;
	private API.GashaponData gatshaData_ = null;
	private CmpGatshaSceneMain cmpBaseScene_ = null;

    public CmpGatshaBanner cmpBanner_ = null;
	public UILabel label_gathaName_ = null;
	public UILabel label_gathaText_ = null;
	public UILabel label_timeLimit_ = null;

	public UIScrollView textScrollView_ = null;

	public GameObject objPointFrame_ = null;		//!< ポイントフレーム
	public GameObject objPlayButton_ = null;		//!< 引くボタン
	public GameObject objAllDatailButton_ = null;	//!< その他ボタンの親
	public BoxCollider[] tutorialOffButton_ = null;

	/// <summary>
	/// Holds the last balance given to SetFriendPoint or SetStone. TapConfirmationButton divides it
	/// by cost_one_ for friend-point pages and always passes it to the confirmation window.
	/// </summary>
	private int numUseItem_ = 0;

	public enum GathaType
	{
		Normal,	//!< ノーマル
		Event,	//!< イベント
		Limit	//!< 期間限定
	}

	//!< チュートリアル用デリゲート
	public delegate void TutorialPlayDelegate();

	public API.GashaponData gatshaData { get { return gatshaData_; } }
	public GathaType type 				{ get { return type_; } }

	/// <summary>
	/// 外部データ更新.
	/// </summary>
	public void SetData(CmpGatshaSceneMain _cmpBase
						, API.GashaponData _gatha
						, GathaType _type)
	{
		type_ = _type;
		gatshaData_ = _gatha;
		cmpBaseScene_ = _cmpBase;

		label_gathaName_.text	= _gatha.name_;
		label_gathaText_.text	= _gatha.description_;

		textScrollView_.ResetPosition ();

		string timeLimit = string.Empty;
		// A server limit text takes priority; otherwise the end date is formatted by
		// GetStringDateTime with まで appended.
		if(!string.IsNullOrEmpty(_gatha.limitText_))
		{
			// 限定文字設定がある場合はそちら
			timeLimit = _gatha.limitText_;
		}
		else
		if(_gatha.available_end_ != null)
		{
			timeLimit += GetStringDateTime(_gatha.available_end_.Value) + "まで";
		}

		// Empty only when there is neither a limit text nor an end date, and then the label is
		// hidden.
		if(timeLimit.Length == 0)
			label_timeLimit_.gameObject.SetActive(false);
		else
			label_timeLimit_.text	= timeLimit;
		

		SetTypeGatha ();
	}

	/// <summary>
	/// 友軍or石でボタンの変更.
	/// </summary>
	private void SetTypeGatha()
	{
		// Each branch hides the children that belong to the other cost type; a cost type with no
		// case leaves every child as the prefab had it.
		switch(gatshaData_.cost_type_)
		{
		case GashaponData.COSTTYPE.FriendPoint:	// 友軍
			// ポイントフレーム
			objPointFrame_.transform.FindChild ("Stone").gameObject.SetActive (false);

			// 引くボタン
			objPlayButton_.transform.FindChild ("Stone").gameObject.SetActive(false);

			// その他ボタン
			objAllDatailButton_.transform.FindChild ("Other").gameObject.SetActive(false);
			// The detail button shows only for a nonzero noticeId_.
			objAllDatailButton_.transform.FindChild("Datail").gameObject.SetActive(gatshaData_.noticeId_ != 0);

			// dayFirst_one_ decides which of First and NoneFirst under Friend/Multiple stays
			// visible; the other is hidden.
			if(gatshaData_.dayFirst_one_ == true)
			{
				// 初回達成
				objPlayButton_.transform.FindChild("Friend/Multiple/NoneFirst").gameObject.SetActive(false);
			}
			else
			{
				objPlayButton_.transform.FindChild("Friend/Multiple/First").gameObject.SetActive(false);
			}
			break;

		case GashaponData.COSTTYPE.Stone:		// ストーン
			// ポイントフレーム
			objPointFrame_.transform.FindChild ("Friend").gameObject.SetActive (false);

			// ボタン
			objPlayButton_.transform.FindChild ("Friend").gameObject.SetActive(false);

		{
			// 1回
			UILabel value = objPlayButton_.transform.FindChild ("Stone/One/Value").GetComponent<UILabel> ();
			// Precedence is first_one_, then dayFirst_one_, then the regular price, the same order
			// SetStone and TapConfirmationButton use. The [ffff00]…[-] pairs are NGUI colour
			// markup. The day-first case shows both the regular and the day-first cost and keeps
			// Sale, Line and Ballon visible.
			if (gatshaData_.first_one_ == true)
			{
				value.text = "([ffff00]初回[-]精霊石[ffff00]" + gatshaData_.cost_first_one_ + "個[-])";

				// 周り消し
				objPlayButton_.transform.FindChild ("Stone/One/Line").gameObject.SetActive(false);
				objPlayButton_.transform.FindChild ("Stone/One/Ballon").gameObject.SetActive(false);
			}
			else
			if(gatshaData_.dayFirst_one_ == true)
			{
				value.text = "(精霊石[ffff00] " + gatshaData_.cost_one_ + "個 " + gatshaData_.cost_dayFirst_one_ + "個[-])";
			}
			else
			{
				value.text = "(精霊石[ffff00]" + gatshaData_.cost_one_ + "個[-])";

				// セール不可能
				objPlayButton_.transform.FindChild ("Stone/One/Sale").gameObject.SetActive(false);

				// 周り消し
				objPlayButton_.transform.FindChild ("Stone/One/Line").gameObject.SetActive(false);
				objPlayButton_.transform.FindChild ("Stone/One/Ballon").gameObject.SetActive(false);
			}
		}

		{
			// 10回
			UILabel value = objPlayButton_.transform.FindChild ("Stone/Multiple/Value").GetComponent<UILabel> ();
			// Only the first-time ten-draw keeps its Sale marker; the regular ten-draw hides it.
			if(gatshaData_.first_ten_ == true)
			{
				// 初回
				value.text = "([ffff00]初回[-]精霊石[ffff00]" + gatshaData_.cost_first_ten_ + "個[-])";
			}
			else
			{
				value.text = "(精霊石[ffff00]" + gatshaData_.cost_ten_ + "個[-])";

				// セール不可能
				objPlayButton_.transform.FindChild ("Stone/Multiple/Sale").gameObject.SetActive(false);
			}
		}

			// 確率ＵＰ
			objPlayButton_.transform.FindChild ("Stone/Multiple/Ballon").gameObject.SetActive(gatshaData_.bonus_);
			// The balloon label shows bonus_type_ as its enum text.
			if(gatshaData_.bonus_ == true)
			{
				// 確率がある場合はそちらを表示
				objPlayButton_.transform.FindChild("Stone/Multiple/Ballon/Ballon/Value").GetComponent<UILabel>().text = gatshaData_.bonus_type_.ToString();
			}

			// その他ボタン
			objAllDatailButton_.transform.FindChild ("Other").gameObject.SetActive(true);
			objAllDatailButton_.transform.FindChild ("Datail").gameObject.SetActive(gatshaData_.noticeId_ != 0);

		break;
		}
	}

	/// <summary>
	/// 友軍P設定.
	/// </summary>
	public void SetFriendPoint(int _point)
	{
		numUseItem_ = _point;
		objPointFrame_.transform.FindChild ("Friend/Value").GetComponent<UILabel> ().text = _point.ToString ();

		// Only runs when the day-first draw is used up. Example: a balance of 350 and cost_one_ of
		// 100 gives 3 draws, so Value1 is hidden, Value2 becomes gacha_font1_3, and the cost label
		// shows 300P. A cost_one_ of 0 gives 10 and avoids dividing by zero.
		if(gatshaData_.dayFirst_one_ == false)
		{
			// 回数
			TraceLogUtility.Log (gatshaData_.cost_one_ + "");
			int freePlayNum = gatshaData_.cost_one_ == 0 ? 10 : _point / gatshaData_.cost_one_;
			if (freePlayNum > 10)
				freePlayNum = 10;
			
			// 無料回数がなかったら１回
			if(freePlayNum == 0)
			{
				// A balance below one draw's cost still shows one draw, but the multiple button
				// and its digits switch to the off-style sprites. For example, a balance of 50
				// against 100 shows cost 100.
				freePlayNum = 1;
				objPlayButton_.transform.FindChild("Friend/Multiple").GetComponent<UISprite>().spriteName = "gacha_off";
				objPlayButton_.transform.FindChild("Friend/Multiple/NoneFirst/Number/Value1").gameObject.SetActive(false);
				objPlayButton_.transform.FindChild("Friend/Multiple/NoneFirst/Number/Value2").GetComponent<UISprite>().spriteName = "gacha_font2_1";
				objPlayButton_.transform.FindChild("Friend/Multiple/NoneFirst/Number/Num").GetComponent<UISprite>().spriteName = "gacha_font2";
			}
			
			// 無料で引くために必要な数
			int cost = freePlayNum * gatshaData_.cost_one_;
			// At 10 draws, Value1 and Value2 are left untouched. The cost is 10 × cost_one_ unless
			// first_ten_ replaces it with cost_first_ten_.
			if (freePlayNum != 10) {
				objPlayButton_.transform.FindChild ("Friend/Multiple/NoneFirst/Number/Value1").gameObject.SetActive (false);
				objPlayButton_.transform.FindChild ("Friend/Multiple/NoneFirst/Number/Value2").GetComponent<UISprite> ().spriteName = "gacha_font1_" + freePlayNum;
			} else if (freePlayNum == 10 && gatshaData_.first_ten_ == true) {
				cost = gatshaData_.cost_first_ten_;
			
			}
			objPlayButton_.transform.FindChild ("Friend/Multiple/NoneFirst/Cost").GetComponent<UILabel> ().text = "(友軍P [ffff00]" + cost.ToString () + "P[-])";
		}
	}

	/// <summary>
	/// ストーン設定.
	/// </summary>
	public void SetStone(int _stone)
	{
		numUseItem_ = _stone;
		objPointFrame_.transform.FindChild ("Stone/Value").GetComponent<UILabel> ().text = _stone.ToString ();

		// 1回のガチャがボタンが押せるか
		int one = gatshaData_.cost_one_;
		// The required cost follows the same precedence as the draw. For example, with
		// dayFirst_one_ set, cost_dayFirst_one_ 25 and a balance of 45, the one-draw button turns
		// on even if cost_one_ is 50.
		if (gatshaData_.first_one_)			// 初回
			one = gatshaData_.cost_first_one_;
		else if(gatshaData_.dayFirst_one_)	// 1日1回目
			one = gatshaData_.cost_dayFirst_one_;
		SetConfirmationButton(_stone >= one, objPlayButton_.transform.FindChild("Stone/One").GetComponent<UISprite>());

		// 10回のガチャがボタンが押せるか
		int ten = gatshaData_.cost_ten_;
		if (gatshaData_.first_ten_)
			ten = gatshaData_.cost_first_ten_;
		SetConfirmationButton(_stone >= ten, objPlayButton_.transform.FindChild("Stone/Multiple").GetComponent<UISprite>());
	}

	/// <summary>
	/// バナー設定
	/// </summary>
	/// <param name="_banner">Banner.</param>
	public void SetBanner(Sprite[] _banner)
	{
		// A null array leaves the banner as it was.
		if (_banner == null)
			return;

		cmpBanner_.SetBanner(_banner);
	}

	/// <summary>
	/// webボタンを押したとき.
	/// </summary>
	public void TapWebButton(GameObject _obj)
	{
		//!< チュートリアル時は反応しない
		if (tutorialPlayeDelegate_ != null)
			return;

		// The window is created before checking the button name, so every branch opens the same
		// new instance under UI Root.
		var uiRoot = GameObject.Find("UI Root");
		var webObj = NGUITools.AddChild(uiRoot, Singleton<ResourceLoader>.instance.LoadPrefab(CmpGatshaWebWindow.PrefabPath));
		var webWindow = webObj.GetComponent<CmpGatshaWebWindow>();
		var now = DateTime.Now;
		// A nonzero nowTime_ is treated as a Unix time and used for the notice lookup; otherwise
		// the device's local time is used.
		if(cmpBaseScene_.nowTime_ != 0)
		{
			now = CommonUtility.UnixToDate (cmpBaseScene_.nowTime_);
		}

		// The button is chosen by its GameObject name: Datail, SPCMCode, or anything else for the
		// settlement page.
		if (_obj.name == "Datail") 
		{
			// 詳細
			API.NoticeData notice = null;
			// Event gachas look up the Gatsha notice; all other types use GatshaLimit. The flag
			// passed to OpenDatail is true only for TYPE.Limited.
			if(gatshaData_.type_ == GashaponData.TYPE.Event)
			{
				notice = Singleton<UserDataManager> .instance.NoticeDetailDataCurrent(UserDataManager.NoticeType.Gatsha, now);
			}
			else
			{
				notice = Singleton<UserDataManager> .instance.NoticeDetailDataCurrent(UserDataManager.NoticeType.GatshaLimit, now);
			}
				
			string message = string.Empty;
			if (notice != null && !string.IsNullOrEmpty (notice.body_))
				message = notice.body_;

			webWindow.OpenDatail (gatshaData_.type_ == GashaponData.TYPE.Limited, message);

            if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "詳細", 1);
        }
		else if(_obj.name == "SPCMCode")
		{
			// 特商法
			webWindow.OpenSPCMCode();
            if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "特商法", 1);
        }
		else
		{
			// ガチャに関する注意ページ
			webWindow.OpenSettlement();
            if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "資金決済法", 1);
        }
	}

	/// <summary>
	/// 引くを押したとき.
	/// </summary>
	public void TapConfirmationButton(GameObject _obj)
	{
		var uiRoot = GameObject.Find("UI Root");
		var confirmationObj = NGUITools.AddChild(uiRoot, Singleton<ResourceLoader> .instance.LoadPrefab("Prefabs/Gatsha/GatshaConfirmationWindow"));
		var confirmationWindow = confirmationObj.GetComponent<CmpGatshaConfirmationWindow>();

		if(gatshaData_.cost_type_ == GashaponData.COSTTYPE.FriendPoint)
		{
            if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "無料1回ガチャる", 1);

			// 回数
			int freePlayNum = gatshaData_.cost_one_ == 0 ? 10 : numUseItem_ / gatshaData_.cost_one_;
			if (freePlayNum > 10)
				freePlayNum = 10;
			
			// 1日1回目は１回
			if(gatshaData_.dayFirst_one_)
			{
				freePlayNum = 1;
			}

			// 無料で引くために必要な数
			int cost = gatshaData_.cost_one_ * (freePlayNum == 0 ? 1 : freePlayNum);
			
			// Special prices override the computed cost in this order: first_one_, dayFirst_one_,
			// then the first ten-draw price, which applies only when the count reached 10.
			if(gatshaData_.first_one_)			// 初回
				cost = gatshaData_.cost_first_one_;
			else
			if(gatshaData_.dayFirst_one_)		// 1日1回目
				cost = gatshaData_.cost_dayFirst_one_;
			else
			if (freePlayNum == 10 && gatshaData_.first_ten_ == true)
				cost = gatshaData_.cost_first_ten_;


			// GetGatshaFirstType(0) takes the friend-point non-10 path, so the type code reflects
			// first_one_ and dayFirst_one_ whatever the draw count is.
			confirmationWindow.SetData_Friend (cmpBaseScene_
											, gatshaData_.id_
											, gatshaData_.name_
											, freePlayNum
											, GetGatshaFirstType (0)
											, numUseItem_
											, cost);
		}
		else
		{
			if(_obj.name == "One")
			{
                if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "有料1回ガチャる", 1);

                // The one-draw cost uses the same precedence as SetStone, so the confirmation
                // window shows the price the button was enabled for.
                int cost = gatshaData_.cost_one_;
				if (gatshaData_.first_one_)			// 初回
					cost = gatshaData_.cost_first_one_;
				else
				if(gatshaData_.dayFirst_one_)		// 1日1回目
					cost = gatshaData_.cost_dayFirst_one_;
				
				confirmationWindow.SetData_Stone (cmpBaseScene_
												, gatshaData_.id_
												, gatshaData_.name_
												, 1
												, GetGatshaFirstType (1)
												, numUseItem_
												, cost);
				// In tutorial mode the delegate runs after the data is set, and then the window is
				// switched to tutorial behaviour.
				if(tutorialPlayeDelegate_ != null)
				{
					tutorialPlayeDelegate_ ();
					confirmationWindow.SetTutorial();
				}
			}
			else
			{
                if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "有料10回ガチャる", 1);

				// The two branches differ only in the cost passed.
				if (gatshaData_.first_ten_)
				{
					//初回
					confirmationWindow.SetData_Stone (cmpBaseScene_
													, gatshaData_.id_
													, gatshaData_.name_
													, 10 
													, GetGatshaFirstType (10)
													, numUseItem_
													, gatshaData_.cost_first_ten_
													);
				}
				else{
					confirmationWindow.SetData_Stone (cmpBaseScene_
													, gatshaData_.id_
													, gatshaData_.name_
													, 10 
													, GetGatshaFirstType (10)
													, numUseItem_
													, gatshaData_.cost_ten_);
				}
			}
		}

		// Open comes last, after SetData_Friend or SetData_Stone has filled in the window.
		confirmationWindow.Open ();
	}

	/// <summary>
	/// チュートリアル状態.
	/// </summary>
	public void SetTutorial(TutorialPlayDelegate _delegate)
	{
		tutorialPlayeDelegate_ = _delegate;
		// Tutorial mode disables the ten-draw collider and text dragging, which leaves the
		// one-draw button as the path that invokes the delegate.
		objPlayButton_.transform.FindChild ("Stone/Multiple").GetComponent<BoxCollider> ().enabled = false;
		transform.FindChild ("TextScrollView/Panel/draggable").GetComponent<BoxCollider>().enabled = false;
	}


	/// <summary>
	/// DateTimeを日付文字列に変換します.
	/// </summary>
	private string GetStringDateTime(DateTime _time)
	{
		// Gives a zero-padded year/month/day with 24-hour hour:minute, in the DateTime's own time
		// zone.
		return _time.ToString ("yyyy/MM/dd HH:mm");
	}

	/// <summary>
	/// ガチャを引く種別番号
	/// </summary>
	/// <returns>First type.</returns>
	/// <param name="_num">Num.</param>
	private int GetGatshaFirstType(int _num)
	{
		// Returns 1 for a first-time price, 2 for a day-first price and 0 for the regular price.
		// For example, a stone page with _num 1, first_one_ false and dayFirst_one_ true returns
		// 2. For friend points, any _num other than 10 is treated as a single draw.
		if (gatshaData_.cost_type_ == GashaponData.COSTTYPE.FriendPoint)
		{
			if(_num == 10)
			{
				if (gatshaData_.first_ten_)
					return 1;
			}else{
				if(gatshaData_.first_one_)
					return 1;
				else if(gatshaData_.dayFirst_one_)
					return 2;
			}
		}
		else
		{
			if(_num == 1)
			{
				if (gatshaData_.first_one_)
					return 1;
				else if (gatshaData_.dayFirst_one_)
					return 2;
			}else if (_num == 10 && gatshaData_.first_ten_)
					return 1;
		}

		return 0;
	}

	/// <summary>
	/// ショップに飛ばす
	/// </summary>
	public void OpenShopWinodw()
	{
        // The analytics event is logged even in tutorial mode, because it comes before the early
        // return.
        if (GoogleAnalyticsManager.Instance != null) GoogleAnalyticsManager.Instance.LogEvent("行動検証", "ガチャ画面", "購入", 1);

        //!< チュートリアル時は反応しない
        if (tutorialPlayeDelegate_ != null)
			return;

		// プレハブを読み込む
		Singleton<ResourceLoader>.instance.LoadPrefab(
			CmpUIShopWindow.PrefabPath, 
			( GameObject _prefab ) => {
				var uiRoot = GameObject.Find("UI Root");
				var obj = NGUITools.AddChild(uiRoot, _prefab);
				// １フレーム待つ
				StartCoroutine(_OpenShopWindow(obj));
			}
		);
	}
	/// <summary>
	/// Waits one frame after the prefab is added before reading its component and opening it. The
	/// close callback destroys the added object.
	/// </summary>
	private IEnumerator _OpenShopWindow(GameObject _obj)
	{
		yield return 0;
		var cmpShopWindow = _obj.GetComponent<CmpUIShopWindow>();
		if(cmpShopWindow != null)
		{
			cmpShopWindow.OpenwWindow(cmpBaseScene_);
			cmpShopWindow.closeFinishDelegate_ = ()=>{
				GameObject.Destroy(_obj);
			};
		}
	}
	/// <summary>
	/// チュートリアルオフボタンの有効無効を設定します.
	/// </summary>
	public void SetTutorialButton(bool _enabled)
	{
		// A null array is skipped, and each collider is set to the same state.
		if (tutorialOffButton_ != null) {
			foreach(var colider in tutorialOffButton_)
				colider.enabled = _enabled;
		}
	}

	/// <summary>
	/// 引く関連の変更.
	/// </summary>
	private void SetConfirmationButton(bool _on, UISprite _uiSprite)
	{
		if (_uiSprite == null)
			return;

		// Slot 0 is the button sprite itself; slots 1 to 3 are its Number/Value1, Number/Value2
		// and Number/Num children. A missing child leaves its slot null, and the loop below skips
		// it.
		UISprite[] sprites = new UISprite[4];
		sprites [0] = _uiSprite;

		for (int i = 0; i < 3; i++) 
		{
			string path = "Number/";
			switch (i) {
			case 0:
				path += "Value1";

				break;

			case 1:
				path += "Value2";
				break;

			case 2:
				path += "Num";
				break;
			}

			UISprite uiSprite = null;

			Transform child = _uiSprite.transform.FindChild (path);
			if (child != null)
				uiSprite = child.GetComponent<UISprite> ();
			sprites [i + 1] = uiSprite;
		}

		for (int i = 0; i < sprites.Length; i++) 
		{
			if (sprites [i] == null)
				continue;

			string spriteName = string.Empty;

			switch (i) 
			{
			case 0:
				// On uses gacha_on, gacha_font1_1, gacha_font1_0 and gacha_font1; off uses the
				// same names with 2 in place of 1. This is the set SetFriendPoint applies when the
				// balance is too low.
				spriteName = "gacha_" + (_on ? "on" : "off");
				break;

			case 1:
				spriteName = "gacha_font" + (_on ? "1" : "2") + "_1";
				break;

			case 2:
				spriteName = "gacha_font" + (_on ? "1" : "2") + "_0";
				break;

			case 3:
				spriteName = "gacha_font" + (_on ? "1" : "2");
				break;

			}

			sprites [i].spriteName = spriteName;

			if(i == 0)
			{
				UIButton uiButton = sprites [i].GetComponent<UIButton> ();
				if (uiButton == null)
					continue;
				
				// The UIButton's normalSprite is updated as well, so the button's normal state
				// uses the new sprite instead of the one it started with.
				uiButton.normalSprite = spriteName;
			}
		}
	}
}
