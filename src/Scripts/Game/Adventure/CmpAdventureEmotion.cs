/*
 * Shows one emotion icon over an adventure character. SetEmotion loads the sprite named by the
 * number from the emotion folder, shows it and at once lets CmpAdventureMain run its next step.
 * mainPath must run before SetEmotion, because SetEmotion uses the stored main.
 */
using UnityEngine;

//--------------------------------------------
//アドベンチャーパートキャラクターのエモーション(感情アイコン)
//--------------------------------------------
public class CmpAdventureEmotion : MonoBehaviour {

	public UI2DSprite sprite_emotion_;                    //エモーションのスプライト

	private readonly string emotionPath_ = "Image/Sprite/AdventureParts/Emotion/";                  //エモーションスプライト格納場所

	private CmpAdventureMain cmpMain_;

	//エモーション表示 (キャラの演出パターンからShakeを引いた番号)
	public void SetEmotion(int _emotion)
	{
		// The sprite name is the number alone; for example, 3 loads Emotion/3.
		sprite_emotion_.sprite2D = Singleton<ResourceLoader>.instance.LoadSprite(RCATEGORY.Adventure, emotionPath_ + _emotion);
		sprite_emotion_.gameObject.SetActive(true);
		cmpMain_.NextExe();
	}

	//エモーションを消す
	public void CleanScreen()
	{
		sprite_emotion_.gameObject.SetActive(false);
	}

	public void mainPath(CmpAdventureMain _cmpMain)
	{
		cmpMain_ = _cmpMain;
		CleanScreen();
	}
}
