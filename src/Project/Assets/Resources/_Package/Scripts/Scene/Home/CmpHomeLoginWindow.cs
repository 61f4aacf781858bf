/*
 * Plays a login message in three labels, one character at a time: a day line, a bonus line and a
 * friend line, shown one after another. SetText stores the texts in saveReadText_ and copies them
 * into readText_ for playback. OnEnable restores that copy, so the message replays from the start
 * each time the window is enabled. Update then steps through Begin, Read and End. Read adds one
 * character every readSpeed_ seconds, or all remaining ones once the player taps. End waits for
 * another tap, then hands control back to CmpHomeScene and hides the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class CmpHomeLoginWindow : MonoBehaviour {
  private enum Phase {
    Begin,
    Read,
    End,
  };

  private enum TextType {
    Day,
    Bonus,
    Friend,
  };

  [SerializeField]
  private float readSpeed_ = 0.1f;
  [SerializeField]
  private GameObject textTopArrow_ = null;

  [SerializeField]
  private GameObject loginLastArrow_ = null;
  
  //ログイン表示名変更
  [SerializeField]
  private UILabel readDay_ = null;
  [SerializeField]
  private UILabel readBonus_ = null;
  [SerializeField]
  private UILabel readFriend_ = null;

  private Phase phase_ = Phase.Begin;
  private string writeText_ = null;
  /// <summary>
  /// The readText_ copies are used up one character at a time; the saved copies stay whole for the
  /// next replay.
  /// </summary>
  private string[] readText_ = new string[3];
  private string[] saveReadText_ = new string[3];
  private UILabel[] readTextLabel_ = new UILabel[3];
  private int readTextCount_ = 0;
  private float readTime_ = 0.0f;
  private GameObject homeSceneObj_ = null;
  GameObject textTopArrowNow_ = null;
  private int fontSize_ = 0;
  private Vector2 arrowSize_;
  /// <summary>
  /// Index 0 is the template arrow; later entries are clones made for each further △ marker and
  /// destroyed when the window is enabled again.
  /// </summary>
  private List<GameObject> arrowList_ = new List<GameObject>();

  /// <summary>
  /// Number of wrapped lines in the current text; used only to move cloned arrows down to the right
  /// line.
  /// </summary>
  private int breakLine_ = 0;
  private int stringNum_ = 0;
  
  /// <summary>
  /// A line break is counted at a newline, or when a character arrives after more than 25 on the
  /// current line.
  /// </summary>
  private const int stringNumMax_ = 25;
  public UISprite lineCenter_;
  private bool skipLogin_ = false;

  /// <summary>
  /// Resets all playback state and copies the saved texts back, so texts set earlier by SetText
  /// replay from their first character.
  /// </summary>
  void OnEnable () {
    skipLogin_ = false;

    readTextLabel_[(int)TextType.Day]  = readDay_;
    readTextLabel_[(int)TextType.Bonus]  = readBonus_;
    readTextLabel_[(int)TextType.Friend]  = readFriend_;

    // 元データを破壊しない
    readText_[(int)TextType.Day] = saveReadText_[(int)TextType.Day];
    readText_[(int)TextType.Bonus] = saveReadText_[(int)TextType.Bonus];
    readText_[(int)TextType.Friend] = saveReadText_[(int)TextType.Friend];

		readTextCount_ = 0;
		readTime_ = 0.0f;
		homeSceneObj_ = GameObject.Find("/RootObject/Script");
    textTopArrow_.SetActive(false);
    loginLastArrow_.SetActive(false);
    phase_ = Phase.Begin;
    {
      UISprite sprite = textTopArrow_.GetComponent<UISprite>();
      arrowSize_ = sprite.localSize;
      fontSize_ = readTextLabel_[(int)TextType.Day].fontSize;
      // Starts at 1, so the template arrow is kept and only clones are destroyed.
      for (int i = 1; i < arrowList_.Count; i++) {
        Destroy(arrowList_[i]);
      }
      arrowList_.Clear();
      arrowList_.Add(textTopArrow_);
    }

    for (int i = 0; i < readTextLabel_.Length; i++) {
      readTextLabel_[i].text = string.Empty;
    }

    //称号かフレンドのどちらかが無ければ表示しない
    if (string.IsNullOrEmpty(saveReadText_[(int)TextType.Friend]) ||
      string.IsNullOrEmpty(saveReadText_[(int)TextType.Bonus])) {
      // The center divider stays hidden unless both the bonus and the friend texts are present.
      lineCenter_.enabled = false;
    } else {
      lineCenter_.enabled = true;
    }
  }

  void Start () {
	}
	
	void Update () {
    switch (phase_) {
    case Phase.Begin: {
        // 表示テキストを空にして
        writeText_ = string.Empty;
        stringNum_ = 0;
        breakLine_ = 0;
        for (int i = 0; i < readTextLabel_.Length; i++) {
          readTextLabel_[i].text = string.Empty;
        }
        phase_ = Phase.Read;
      }
      break;
    case Phase.Read: {
        // Normally one step per frame. Once skipLogin_ is set, the loop keeps going within the
        // same frame until all three texts finish and the return below ends it.
        do {
          readTime_ += Time.deltaTime;

          if (readTextLabel_.Length > readTextCount_) {
            // 一文字進む
            if ((readTime_ >= readSpeed_) ||  skipLogin_) {
              if (readText_[readTextCount_].Length > 0) {
                if (readText_[readTextCount_][0] == '\n' || stringNum_ > stringNumMax_) {
                  stringNum_ = 0;
                  breakLine_++;
                }
                // テキスト始めの印があったら
                if (readText_[readTextCount_][0] == '△') {
                  if (textTopArrow_.activeInHierarchy == false) {
                    textTopArrow_.SetActive(true);

                    fontSize_ = readTextLabel_[readTextCount_].fontSize;

                    // 三角の位置を変える
                    textTopArrow_.transform.localPosition = new Vector3(
                      readTextLabel_[readTextCount_].transform.localPosition.x - arrowSize_.x / 2f,
                      ((readTextLabel_[readTextCount_].transform.localPosition.y - fontSize_ / 2) + (arrowSize_.y / 2f)),
                      textTopArrow_.transform.localPosition.z
                      );

                    textTopArrowNow_ = textTopArrow_;
                  } else {
                    GameObject newObject = null;

                    fontSize_ = readTextLabel_[readTextCount_].fontSize;
                    newObject = GameObject.Instantiate(textTopArrowNow_) as GameObject;
                    arrowList_.Add(newObject);
                    newObject.transform.parent = this.gameObject.transform;
                    newObject.transform.localScale = Vector3.one;
                    // Each clone moves down one line height per counted break. With font size 20,
                    // spacingY 4 and breakLine_ 2, the arrow sits 10 + 48 = 58 below the label's
                    // y, then is raised by half the arrow's height.
                    newObject.transform.localPosition = new Vector3(
                      readTextLabel_[readTextCount_].transform.localPosition.x - arrowSize_.x / 2f,
                      ((readTextLabel_[readTextCount_].transform.localPosition.y - (fontSize_ / 2 + ((fontSize_) + readTextLabel_[readTextCount_].spacingY) * breakLine_)) + (arrowSize_.y / 2f)),
                      textTopArrowNow_.transform.localPosition.z
                      );
                    newObject.name = textTopArrowNow_.name;
                    textTopArrowNow_ = newObject;
                  }
                  // テキストの始めの印を消す
                  readText_[readTextCount_] = readText_[readTextCount_].Remove(0, 1);
                }

                // 一文字表示テキストに追加
                writeText_ += readText_[readTextCount_][0];

                // 一文字入力テキストから消す
                readText_[readTextCount_] = readText_[readTextCount_].Remove(0, 1);

                // The label holds the shown part, then the fixed tag, then the unread rest, so the
                // full text is in the label from the first character on.
                readTextLabel_[readTextCount_].text = writeText_ + "[00000000]" + readText_[readTextCount_];

                stringNum_++;

                readTime_ = 0.0f;

                Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.TEXT));
              }
            }
          }

          // 一つのテキストを読み終わったか判定
          if ((readText_.Length > readTextCount_) && (readText_[readTextCount_].Length <= 0) && readTextLabel_.Length >= readTextCount_) {
            // An empty text reaches this at once, so a blank day or bonus line is skipped with no
            // delay.
            readTextCount_++;
            writeText_ = string.Empty;
            breakLine_ = 0;
            stringNum_ = 0;
            // ここまでのテキストを全て読み終わったか判定
            if (readTextLabel_.Length <= readTextCount_) {
              loginLastArrow_.SetActive(true);
              phase_ = Phase.End;
              return;
            }
          }
        } while (skipLogin_);

        // クリックしたら残りを一気に表示する
        if (Input.GetMouseButtonDown(0)) {
          // The skip flag set here takes effect from the next frame.
          skipLogin_ = true;
        }

        if (Input.touchCount > 0) {
          Touch touch = Input.GetTouch(0);
          if (touch.phase == TouchPhase.Began) {
            skipLogin_ = true;
          }
        }
      }
      break;
    case Phase.End: {
        // Sends playback back to Read only if readTextCount_ has dropped below the number of
        // labels.
        if (readTextLabel_.Length > readTextCount_) {
          loginLastArrow_.SetActive(false);
          phase_ = Phase.Read;
        }

        // クリックでログインUIを抜ける
        if (Input.GetMouseButtonDown(0) && homeSceneObj_ != null) {
          // A mouse click or a newly begun touch closes the window, but only once the CmpHomeScene
          // on /RootObject/Script is found.
          CmpHomeScene cmpHomeScene = homeSceneObj_.GetComponent<CmpHomeScene>();
          if (cmpHomeScene != null) {
            Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.BUTTON));
            cmpHomeScene.TapLoginPanel();
            this.gameObject.SetActive(false);
          }
        }
        else if (Input.touchCount > 0) {
          Touch touch = Input.GetTouch(0);
          if (touch.phase == TouchPhase.Began && homeSceneObj_ != null) {
            CmpHomeScene cmpHomeScene = homeSceneObj_.GetComponent<CmpHomeScene>();
            if (cmpHomeScene != null) {
              Singleton<SoundManager>.instance.Play(SoundType.SE, SoundResource.CommonSE(SoundResource.SE_COMMON_TYPE.BUTTON));
              cmpHomeScene.TapLoginPanel();
              this.gameObject.SetActive(false);
            }
          }
        }
      }
      break;
    }
  }

  /// <summary>
  /// A day of -1 leaves the day line empty; any other day is wrapped in the day brackets, so 3
  /// becomes 【3日目】.
  /// </summary>
  public void SetText(int _day, string _bonusText, string _friendText) {
    // DayIndexが-1だったら空文字に
    saveReadText_[(int)TextType.Day] = readText_[(int)TextType.Day] = _day == -1
        ? (string.Empty)
        : (string.Concat("【", _day, "日目】"));
    saveReadText_[(int)TextType.Bonus] = readText_[(int)TextType.Bonus] = _bonusText;
    saveReadText_[(int)TextType.Friend] = readText_[(int)TextType.Friend] = _friendText;

    SetTextPosition();
  }

  /// <summary>
  /// When only one of bonus and friend is present, that label moves to a y of half the height that
  /// CmpAdventureMainWindowText.GetTextSize returns for its text.
  /// </summary>
  private void SetTextPosition() {
    if (string.IsNullOrEmpty(saveReadText_[(int)TextType.Bonus])) {
      var textSize = CmpAdventureMainWindowText.GetTextSize(saveReadText_[(int)TextType.Friend], readFriend_.fontSize, null);
      var pos = readFriend_.transform.localPosition;
      pos.y = textSize.y / 2;
      readFriend_.transform.localPosition = pos;
    }

    if (string.IsNullOrEmpty(saveReadText_[(int)TextType.Friend])) {
      var textSize = CmpAdventureMainWindowText.GetTextSize(saveReadText_[(int)TextType.Bonus], readBonus_.fontSize, null);
      var pos = readBonus_.transform.localPosition;
      pos.y = textSize.y / 2;
      readBonus_.transform.localPosition = pos;
    }
  }
}
