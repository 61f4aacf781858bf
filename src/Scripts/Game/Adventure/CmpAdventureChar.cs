/*
 * Moves and animates one of two on-screen characters. Its x position is always the home x plus
 * characterPlusPos_.x. Start picks the side from the object's name ("CharA" is left, anything else
 * is right) and parks the character off-screen. SetCharacter sets the sprites and prepares a
 * pattern: instant patterns call cmpMain_.NextExe right away, while timed ones (SlideIn and above)
 * run in Update and call it when done. Pattern numbers above Shake go to CmpAdventureEmotion
 * instead.
 */
using UnityEngine;
using System.Collections.Generic;

//--------------------------------------------
//アドベンチャーパートキャラクターインスペクター用スクリプト
//Date 2015/9/28
//--------------------------------------------
public class CmpAdventureChar : MonoBehaviour {

	private CmpAdventureMain cmpMain_;

	public CmpAdventureEmotion cmpEmotion_;               //Emotion用
	public UI2DSprite sprite_face_;                       //顔画像のスプライト
	/// <summary>
	/// Jump uses physics: SetCharacter frees the constraints and pushes the body up, and Update
	/// lands it.
	/// </summary>
	public Rigidbody2D rigidbody2D_;                      //キャラを上下させるための物理挙動用コンポーネント
	public UI2DSprite now2DSprite_;

	/// <summary>
	/// The numeric order matters: Update checks &gt;= SlideIn and SetCharacter checks &gt; Shake.
	/// </summary>
	public enum CHAREXEPAT : int                                  //キャラエモーション一覧
	{
		Keep = 0,                                         //何もしない
		In = 1,                                           //瞬間移動で入場
		Out = 2,                                          //瞬間移動で退場
		SlideIn = 3,                                      //スライドで入場
		FadeIn = 4,                                       //フェードで入場
		SlideOut = 5,                                     //スライドで退場
		FadeOut = 6,                                      //フェードで退場
		Jamp = 7,                                         //ジャンプ
		Shake = 8,                                        //シェイク
	}
	private CHAREXEPAT characterMovePat_;

	public enum FACE : int                                        //表情一覧
	{
		None = 0,                                         //変えない
		Happy = 1,
		Sad = 2,
	}
	
	public enum CHARTYPE : int                                   //キャラクタータイプ
	{
		charA = 0,                                         //キャラA(画面左側)
		charB = 1                                          //キャラB(画面右側)
	}
	private CHARTYPE myCharType_;                         //自分がどっちのキャラか
	
	private readonly string charPath_ = "Image/Sprite/AdventureParts/Character/";                   //キャラスプライト格納場所
	/// <summary>
	/// Offset from home. 0 means on screen at home, and screenHalfSize_ + home x means off-screen.
	/// </summary>
	private Vector2 characterPlusPos_;                    //キャラクター移動量
	/// <summary>
	/// Home position. Its y is rewritten by SetCharImage.
	/// </summary>
	private Vector2 characterNormalPos_;                  //戻るときの座標
	
	//ゲーム関連変数
	private int shakeNowExe_;
	
	//場面管理関連
	private float actionStartTime_;                        //エモーションを初めてからの時間を計算
	/// <summary>
	/// Negated in Start for CharA, so A leaves to the left and B to the right.
	/// </summary>
	private float screenHalfSize_ = 360f;                  //画面半分
	private float second_;                                 //座標計算に使う時間
	
	//Shake関連
	private int numShake_ = 1;                             //シェイクする回数
	private float shakeDistance_ = 25f;                    //移動距離
	private float shakeSpeed_ = 0.1f;                      //スピード


	//Start
	void Start () 
	{
		//値リセット
		characterMovePat_ = CHAREXEPAT.Keep;
		characterPlusPos_ = new Vector2(0f, 0f);

		//自分のキャラ情報をとってくる
		myCharType_ = name == "CharA" ? CHARTYPE.charA : CHARTYPE.charB;
		// Example: CharA with home x -300 gets screenHalfSize_ -360 and offset -660, so it is
		// parked at x -960.
		screenHalfSize_ *= myCharType_ == CHARTYPE.charA ? -1 : 1;
		characterNormalPos_ = new Vector2(transform.localPosition.x, transform.localPosition.y);
		Vector3 moveVector = transform.localPosition;
		characterPlusPos_.x = screenHalfSize_ + characterNormalPos_.x;
		moveVector.x = characterNormalPos_.x + characterPlusPos_.x;
		transform.localPosition = moveVector;

		shakeNowExe_ = 0;
	}

	void Update () 
	{
		// Keep, In and Out never reach the switch because they finish in SetCharacter.
		if(characterMovePat_ >= CHAREXEPAT.SlideIn)
		{
			switch(characterMovePat_)
			{
				//-------------スライド移動
			case CHAREXEPAT.SlideIn:
				// Slides the offset from off-screen to 0 over second_.
				ExePosition(screenHalfSize_ + characterNormalPos_.x, 0);
				break;
				
				//-------------キャラフェードイン
			case CHAREXEPAT.FadeIn:
				ExeAlpha(0f, 1f);
				break;
				
				//-------------スライドで退場
			case CHAREXEPAT.SlideOut:
				ExePosition(0f, screenHalfSize_ + characterNormalPos_.x);
				break;
				
				//-------------キャラフェードアウト
			case CHAREXEPAT.FadeOut:
				ExeAlpha(1f, 0f);
				break;
				
				//-------------ジャンプ
			case CHAREXEPAT.Jamp:
				// Lands once the body falls below home y: snaps back to it, refreezes Y and
				// finishes.
				if(transform.localPosition.y < characterNormalPos_.y)
				{
					transform.localPosition = new Vector3(transform.localPosition.x, characterNormalPos_.y, 0f);
					rigidbody2D_.constraints = RigidbodyConstraints2D.FreezePositionY;
					characterMovePat_ = CHAREXEPAT.Keep;
					cmpMain_.NextExe();
				}
				break;
				
				//-------------シェイク
			case CHAREXEPAT.Shake:
				// Shakes in x only. With numShake_ = 1, the offset goes 0→-25 in 0.05 s, -25→25 in
				// 0.1 s, then 25→0 in 0.05 s.
				if(shakeNowExe_ == 0)
					ExeShake(0f, -shakeDistance_, shakeSpeed_/2);
				else if(shakeNowExe_ >= numShake_ + 1)
				{
					bool ret = ExeShake((numShake_ % 2 == 0 || numShake_ == 0 ? -shakeDistance_ : shakeDistance_), 0f, shakeSpeed_/2);
					if(ret)
					{
						characterMovePat_ = CHAREXEPAT.Keep;
						cmpMain_.NextExe();
						// Reset here because SetCharacter does not reset this counter.
						shakeNowExe_ = 0;
					}
				}
				else
				{
					if(shakeNowExe_ % 2 == 0)
						ExeShake(shakeDistance_, -shakeDistance_, shakeSpeed_);
					else
						ExeShake(-shakeDistance_, shakeDistance_, shakeSpeed_);
				}
				break;
			}
		}
	}
	
	//---------------------------シェイク処理
	
	private bool ExeShake(float _startPos, float _endPos, float _second)
	{
		// Uses its own phase length rather than second_. It returns true on the frame the phase
		// ends.
		bool ret = false;
		characterPlusPos_.x = Mathf.Lerp(_startPos, _endPos, actionStartTime_ / _second);
		actionStartTime_ += Time.deltaTime;
		if(actionStartTime_ >= _second)
		{
			characterPlusPos_.x = _endPos;
			shakeNowExe_++;
			actionStartTime_ = 0f;
			ret = true;
		}

		Vector3 newPos = transform.localPosition;
		newPos.x = characterNormalPos_.x + characterPlusPos_.x;
		transform.localPosition = newPos;

		return ret;
	}

	//---------------------------キャラスライド移動処理
	private void ExePosition(float _startPos, float _endPos)
	{
		// Uses the second_ set by SetCharacter. On completion it snaps to the end offset and
		// signals the main script.
		characterPlusPos_.x = Mathf.Lerp(_startPos, _endPos, actionStartTime_ / second_);
		actionStartTime_ += Time.deltaTime;
		if(actionStartTime_ >= second_)
		{
			characterPlusPos_.x = _endPos;
			characterMovePat_ = CHAREXEPAT.Keep;
			cmpMain_.NextExe();
			actionStartTime_ = 0f;
		}
		Vector3 vector = transform.localPosition;
		vector.x = characterNormalPos_.x + characterPlusPos_.x;
		transform.localPosition = vector;
	}

	//--------------------------キャラアルファ処理
	private void ExeAlpha(float _startAlpha, float _endAlpha)
	{
		// Forces the rgb to white and lerps only alpha. The x position is also rewritten every
		// frame.
		now2DSprite_.color = new Color(1f, 1f, 1f, Mathf.Lerp(_startAlpha, _endAlpha, actionStartTime_ / second_));
		actionStartTime_ += Time.deltaTime;
		if(actionStartTime_ >= second_)
		{
			now2DSprite_.color = new Color(1f, 1f, 1f, _endAlpha);
			characterMovePat_ = CHAREXEPAT.Keep;
			cmpMain_.NextExe();
			actionStartTime_ = 0f;
		}
		Vector3 vector = transform.localPosition;
		vector.x = characterNormalPos_.x + characterPlusPos_.x;
		transform.localPosition = vector;
	}
	
	//----------------------------------キャラスプライト設定 Public関数
	public void SetCharacter(string _charName, int _charPat, int _faceIndex, float _exeTime)
	{
		// Values above Shake go to the emotion with a 1-based index, so 10 becomes SetEmotion(2).
		// The character's own pattern and timers are left unchanged.
		if(_charPat > (int)CHAREXEPAT.Shake)
			cmpEmotion_.SetEmotion(_charPat - (int)CHAREXEPAT.Shake);
		else
		{
			//エモーションを消す
			cmpEmotion_.CleanScreen();
			
			//移動パターンと移動時間を代入
			characterMovePat_ = (CHAREXEPAT)_charPat;

			//キャラ画像セット
			SetCharImage(_charName, _faceIndex);
			
			//パターン選択
			switch(characterMovePat_)
			{
				//-------------キャラ瞬間移動
			case CHAREXEPAT.In:
			// In and Out move instantly and finish in this call.
			case CHAREXEPAT.Out:
				now2DSprite_.color = new Color(1f, 1f, 1f, 1f);
				Vector3 vector = transform.localPosition;
				if((int)characterMovePat_ == (int)CHAREXEPAT.In) characterPlusPos_.x = 0f;
				if((int)characterMovePat_ == (int)CHAREXEPAT.Out) characterPlusPos_.x = screenHalfSize_ + characterNormalPos_.x;
				vector.x = characterNormalPos_.x + characterPlusPos_.x;
				transform.localPosition = vector;
				cmpMain_.NextExe();
				break;
				
				//-------------スライド移動
			case CHAREXEPAT.SlideIn:
			case CHAREXEPAT.SlideOut:
				now2DSprite_.color = new Color(1f, 1f, 1f, 1f);
				// SlideIn starts off-screen and SlideOut starts at home.
				characterPlusPos_.x = characterMovePat_ == CHAREXEPAT.SlideIn ? screenHalfSize_ + characterNormalPos_.x : 0;
				break;
				
				//-------------キャラフェードイン
			case CHAREXEPAT.FadeIn:
			case CHAREXEPAT.FadeOut:
				// Fades run at home.
				characterPlusPos_.x = 0f;
				now2DSprite_.color = new Color(1f, 1f, 1f, characterMovePat_ == CHAREXEPAT.FadeIn ? 0f : 1f);
				break;
				
				//------------ジャンプ
			case CHAREXEPAT.Jamp:
				now2DSprite_.color = new Color(1f, 1f, 1f, 1f);
				// Pushes up with a force of 600 and releases all constraints. The Y freeze is
				// restored on landing.
				rigidbody2D_.AddForce(Vector2.up * 600f);
				rigidbody2D_.constraints = RigidbodyConstraints2D.None;
				break;
				
				//-----------シェイク
			case CHAREXEPAT.Shake:
				now2DSprite_.color = new Color(1f, 1f, 1f, 1f);
				characterPlusPos_.x = 0f;
				break;
				
			// Keep and any unlisted value finish at once.
			default:
				cmpMain_.NextExe();
				break;
			}
		
			//処理を行う時間を初期化して、処理時間を代入
			actionStartTime_ = 0f;			
			// Set after the switch. Timed patterns first read it on the next Update.
			second_ = _exeTime;
		}
	}
	
	//スプライトをセットする
	void SetCharImage(string _charName, int _faceIndex)
	{
		//画面サイズ
		Vector2 screenSize = new Vector2 (1280f, 720f);

		//キャラスプライトを取得
		now2DSprite_.sprite2D = cmpMain_.GetUnitSprite(_charName);
		// The face sprite is chosen by name and face index.
		sprite_face_.sprite2D = cmpMain_.GetUnitFaceSprite(_charName, _faceIndex);

		//身体のサイズにぴったり合うようにする
		now2DSprite_.MakePixelPerfect();
		sprite_face_.MakePixelPerfect();

		//身体がはみ出さないように下の座標を計算
		Vector2 charPos = now2DSprite_.transform.localPosition;
		// A body taller than 720 sits at height/2-360, otherwise at 360-height/2. Heights 1000 and
		// 600 give 140 and 60.
		if(now2DSprite_.localSize.y > screenSize.y)
			charPos.y = now2DSprite_.localSize.y/2 - screenSize.y/2;
		else
			charPos.y = screenSize.y/2 - now2DSprite_.localSize.y/2;

		//顔画像の座標
		Vector2 facePos = transform.localPosition;
		//フォトショで開いた座標をマスターの数値で補正
		Dictionary<string, MasterScenarioFace> list = MasterScenarioFace.Load();
		Vector2 adjust = new Vector2(0f, 0f);
		// The face offset comes from MasterScenarioFace by character name, and is zero when the
		// name is absent.
		if(list.ContainsKey(_charName))
		{
			adjust = new Vector2(list[_charName].faceX_, list[_charName].faceY_);
		}
		// The face is placed from the body's top-left corner. adjust.y is measured downward.
		facePos.x = -now2DSprite_.width/2 + adjust.x;
		facePos.y = now2DSprite_.height/2 - adjust.y;

		now2DSprite_.transform.localPosition = charPos;
		// Stored as the home y that the Jump landing check compares against.
		characterNormalPos_.y = charPos.y;
		sprite_face_.transform.localPosition = facePos;
		

	}

	//キャラを消す
	public void CleanScreen()
	{
		now2DSprite_.color = new Color (1f, 1f, 1f, 1f);
		Vector3 outVector = transform.localPosition;
		// Parks the character off-screen at full alpha. It does not change the current pattern.
		characterPlusPos_.x = screenHalfSize_ + characterNormalPos_.x;
		outVector.x = characterNormalPos_.x + characterPlusPos_.x;
		transform.localPosition = outVector;
		//キャラのエモーションも消す
		cmpEmotion_.CleanScreen ();
	}

	public void mainPath(CmpAdventureMain _cmpMain)
	{
		cmpMain_ = _cmpMain;
		// Must run before SetCharacter. It also wires up the emotion component.
		cmpEmotion_.mainPath(cmpMain_);
	}
}
