/// <summary>
/// One step of an adventure story, built from one JSON object: scene type, BGM and SE names, a
/// background with fade pattern numbers, the speaker name, a window pattern, right and left
/// character states, and the text with its start pattern and speed. GetData turns a JSON array into
/// an array of these, one entry per element and in the same order. It reads the array either from a
/// resource file under a story name or from the "story" key of an already parsed object. Missing
/// string fields are stored as empty strings, and an unknown scene type falls back to nomal.
/// </summary>
public class AdventureData
{
	/// <summary>
	/// シーンタイプ
	/// </summary>
	public enum SCENETYPE
	{
		/// <summary>
		/// StringToType matches the "scenetype" text against these member names exactly, so
		/// renaming a member changes which data strings parse to it.
		/// </summary>
		nomal,
		novel_lt,
		novel_ct,
		novel_cm,
		storytitle,
		placename,
		charstate,
	}
	
	/// <summary>
	/// キャラクターステートごとのパターン番号
	/// </summary>
	public struct CHARSTATE
	{
		public string name_;
		public int face_;
		public int startExePat_;
		public int productionPat_;
		public int endExePat_;
		
		public CHARSTATE(string _name,
		                 int _face,
		                 int _sp,
		                 int _pp,
		                 int _ep)
		{
			// A null name is stored as an empty string, so name_ is never null after this
			// constructor runs.
			if (_name == null) _name = string.Empty;
			
			name_ = _name;
			face_ = _face;
			startExePat_ = _sp;
			productionPat_ = _pp;
			endExePat_ = _ep;
		}
	}

	/// <summary>
	/// シーンタイプ
	/// </summary>
	public SCENETYPE		sceneType_;
	
	/// <summary>
	/// BGM
	/// </summary>
	public string bgmName_;

	/// <summary>
	/// SE
	/// </summary>
	public string seName_;
	
	/// <summary>
	/// 背景のファイル名
	/// </summary>
	public string bgName_;
	
	/// <summary>
	/// 背景を黒から徐々に・・・
	/// </summary>
	public int bgStartExePat_;
	
	/// <summary>
	/// 背景を黒に徐々に・・・
	/// </summary>
	public int bgEndExePat_;
	
	/// <summary>
	/// 名前表示窓に出す名前の文章（名前入力部）
	/// </summary>
	public string nameText_;

	/// <summary>
	/// 登場人物の最大数
	/// </summary>
	public int speakerNumber_;

	/// <summary>
	/// 表示する文章のウィンドウパターン
	/// </summary>
	public int windowPat_;
	
	/// <summary>
	/// 右キャラのステート
	/// </summary>
	public CHARSTATE charR_;
	
	/// <summary>
	/// 左キャラのステート
	/// </summary>
	public CHARSTATE charL_;
	
	/// <summary>
	/// 登場人物の発言文
	/// </summary>
	public string mainText_;
	
	/// <summary>
	/// 新規ページ開始するかどうか
	/// </summary>
	public bool textMoment_;

	/// <summary>
	/// 文章の開始タイミング
	/// </summary>
	public int textPat_;

	/// <summary>
	/// 文の流れる速度
	/// </summary>
	public float textSpeed_;

	/// <summary>
	/// ストーリーデータのコンストラクタ
	/// </summary>
	/// <param name="_json">読み込んだストーリーデータ</param>
	public AdventureData(JsonData _json)
	{
		// With a null _json every field keeps its default: nomal, null strings, zeros, false, and
		// a textSpeed_ of 0 rather than 0.1, because the 0.1 default is only set inside this
		// block.
		if (_json != null)
		{
			textSpeed_ = 0.1f;
			if(_json.GetString("textspeed") != null)
			{
				// Invariant culture makes "0.05" parse the same on any device locale. TryParse
				// writes 0 to textSpeed_ when it fails, so the 0.1 default has to be set again on
				// failure.
				if (!float.TryParse(_json.GetString("textspeed"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out textSpeed_))
				{
					textSpeed_ = 0.1f;
				}
			}

			// A missing or misspelled scene type does not throw. It logs and yields nomal.
			sceneType_ = StringToType(_json.GetString("scenetype"));
			bgmName_ = SetString(_json.GetString("bgm"));
			seName_ = SetString(_json.GetString("se"));

			bgName_ = SetString(_json.GetString("bgname"));
			bgStartExePat_ = _json.GetInt("bg_s");
			bgEndExePat_ = _json.GetInt("bg_e");
			
			nameText_ = SetString(_json.GetString("nametext"));
			speakerNumber_ = _json.GetInt("speaknum");
			
			windowPat_ = _json.GetInt("winpat");
			
			charR_ = new CHARSTATE(
				SetString(_json.GetString("charr_name")),
				_json.GetInt ("charr_face"),
				_json.GetInt ("charr_s"),
				_json.GetInt ("charr_p"),
				_json.GetInt ("charr_e")
				);
			charL_ = new CHARSTATE(
				SetString(_json.GetString ("charl_name")),
				_json.GetInt ("charl_face"),
				_json.GetInt ("charl_s"),
				_json.GetInt ("charl_p"),
				_json.GetInt ("charl_e")
				);
			
			mainText_ = SetString(_json.GetString("maintext"));
			textMoment_ = _json.GetBool("textmoment");
			textPat_ = _json.GetInt("textpat");
		}
	}

	/// <summary>
	/// ストーリーデータを返す
	/// </summary>
	/// <returns>ストーリーデータ（リスト）</returns>
	/// <param name="_resourcePath">Resoure path.</param>
	/// <param name="_storyName">ストーリーの名前</param>
	public static AdventureData[] GetData(string _resourcePath, string _storyName)
	{
		// The whole resource is parsed on each call. Only the array stored under _storyName is
		// turned into AdventureData.
		JsonData advData = new JsonData();
		advData.ParseResource(_resourcePath);

		JsonData[] story = advData.GetJsonArray(_storyName);
		AdventureData[] advStory = new AdventureData[story.Length];
		for (int i=0; i<story.Length; i++)
		{
			advStory[i] = new AdventureData(story[i]);
		}
		return advStory;
	}

	/// <summary>
	/// ストーリーデータを返す.
	/// </summary>
	/// <returns>The data.</returns>
	/// <param name="_json">_json.</param>
	public static AdventureData[] GetData(JsonData _json)
	{
		// Unlike the other overload, the story array is always read from the fixed key "story" of
		// the given object.
		JsonData[] story = _json.GetJsonArray ("story");
		AdventureData[] advStory = new AdventureData[story.Length];
		for (int i=0; i<story.Length; i++)
		{
			advStory[i] = new AdventureData(story[i]);
		}
		return advStory;
	}
	
	/// <summary>
	/// NullだったらString.Emptyに置き換える
	/// </summary>
	/// <param name="_string">The string.</param>
	private string SetString(string _string)
	{
		if (_string == null)
		{
			_string = string.Empty;
		}
		return _string;
	}

	/// <summary>
	/// 文字列データをシーンタイプに変換.
	/// </summary>
	/// <returns>The to type.</returns>
	/// <param name="_id">ID.</param>
	public static SCENETYPE StringToType(string _id)
	{
		// Linear, case-sensitive scan over the enum values. A null _id matches no member and falls
		// through to nomal.
		foreach(SCENETYPE at in System.Enum.GetValues(typeof(SCENETYPE)))
		{
			if(_id == at.ToString())
				return at;
		}

		//データがない場合はnomalを返しておく
		TraceLogUtility.Log("[!] 想定外のidです (" + _id +") --- AdventureData");
		return SCENETYPE.nomal;
	}
}
