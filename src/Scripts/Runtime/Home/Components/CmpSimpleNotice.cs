/*
 * Shows a one-line notice made of a title and a body inside a frame, and scrolls it sideways like
 * a ticker when it is too wide. SetSimpleNotice fills the labels and estimates their widths. The
 * SetSize coroutine then sizes the container, the frame and the clip panel over two frames before
 * switching state_ to Anim. Update moves the container only in the Anim state, and only when the
 * text exceeded maxWidth_, which is the distance between the two anchor objects. SetVisible
 * changes only the frame's alpha, and SetAnimation drives the optional pop tween.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// シンプル通知
/// </summary>
/// <remarks>
/// スクロール設定は下記の通りです。
/// ScrollView:ScrollView(ScrollPanel)の選択解除(上部「Scroll」欄を未選択にする)
/// ScrollView>UIScrollViewBar:水平ScrollBarの選択解除(上部「Scroll」欄を未選択にする)
/// ScrollPanel:UIPanelの指定のみにInspectorで設定(ScrollView/MaxWidthで指定)
/// ScrollPanel:ScrollPanelの設定(UIPanel(Script))のClipingを、ConstrainedからNoneに変更。BottomClipping,TopClipping,LeftClipping,RightClippingは無効
/// ScrollPanel>Container:コンテナの選択解除(上部「Scroll」欄を未選択にする)
/// Container>HorizontalGroup:選択不要な項目
/// </remarks>
public class CmpSimpleNotice : MonoBehaviour
{
	/// <summary>状態</summary>
	private enum ChangeState{
		/// <summary>待機中</summary>
		Idle,
		/// <summary>変更中</summary>
		Change,
		/// <summary>リサイズ中</summary>
		Resize,
		/// <summary>アニメーション中</summary>
		Anim
	}
	/// <summary>フレームスプライト</summary>
	public UISprite frameSprite_;
	/// <summary>フレームウィジェット</summary>
	private UIWidget frameWidget_;
	/// <summary>スクロールビュー</summary>
	public UIScrollView scrollView_;
	/// <summary>スクロールパネル</summary>
	private UIPanel scrollPanel_;
	/// <summary>コンテナウィジェット</summary>
	public UIWidget container_;
	/// <summary>見出しラベル</summary>
	public UILabel nameLabel_;
	/// <summary>メッセージラベル</summary>
	public UILabel infoLabel_;
	/// <summary>サイズ判定の右アンカー</summary>
	public GameObject anchorRight_;
	/// <summary>サイズ判定の左アンカー</summary>
	public GameObject anchorLeft_;
	/// <summary>表示の最大幅</summary>
	private int maxWidth_;
	/// <summary>コンテナの幅</summary>
	private int containerWidth_;
	/// <summary>スクロールの速さ</summary>
	public float scrollSpeed_;
	
	/// <summary>現在の変更状態</summary>
	private ChangeState state_;
	/// <summary>最大幅を超えているか</summary>
	private bool isSizeOver_;
	/// <summary>アニメーション用カウンタ</summary>
	private float animCounter_;
	/// <summary>アニメーション用バッファ</summary>
	private Vector3 tempContainerPos_;
	/// <summary>アニメーション用ポジション</summary>
	private float basePos_;
	
	/// <summary>ポップ用トゥイーンコントローラ</summary>
	public CmpUITweenControl tweenControl_;
	
	/// <summary>クリック時イベント。用途に合わせて追加して使ってください。</summary>
	public delegate void ClickEvent();
	public ClickEvent clickDelegate_;

	void OnDestroy()
	{
		frameSprite_ = null;
		frameWidget_ = null;
		scrollView_ = null;
		scrollPanel_ = null;
		container_ = null;
		nameLabel_ = null;
		infoLabel_ = null;
		anchorRight_ = null;
		anchorLeft_ = null;
		tweenControl_ = null;
		clickDelegate_ = null;
	}

	/// <summary>起動時の初期化</summary>
	void Awake()
	{
		// scrollView_ and frameSprite_ must be assigned in the Inspector, because they are read
		// here without a check.
		scrollPanel_ = scrollView_.GetComponent<UIPanel>();
		frameWidget_ = frameSprite_.GetComponent<UIWidget>();
	}
	
	/// <summary>開始時</summary>
	void Start()
	{
		// Without both anchors maxWidth_ stays 0, so SetSize treats every notice as too wide and
		// sizes the frame to width 0.
		if(anchorLeft_ && anchorRight_){
			float length = anchorRight_.transform.localPosition.x - anchorLeft_.transform.localPosition.x;
			maxWidth_ = (int)Mathf.Floor( length );
		}
		state_ = ChangeState.Idle;
		isSizeOver_ = false;
		// At this point the labels' existing text decides visibility; if both are empty, the frame
		// stays hidden.
		SetVisible(false);
	}
	

	/// <summary>毎フレーム</summary>
	void Update()
	{
		//-- 更新
		switch(state_){
		case ChangeState.Idle:
			// 何もしない
			break;
		case ChangeState.Change:
			// 何もしない(遷移待ち)
			break;
		case ChangeState.Resize:
			// 数値リセット
			animCounter_ = 0.0f;
			basePos_ = 0.0f;
			break;
		case ChangeState.Anim:
			// 文字列のサイズがフレームより大きい時
			if(isSizeOver_){
				// 加算
				animCounter_ += containerWidth_ / scrollSpeed_ * Time.unscaledDeltaTime;
				// ループ
				if(containerWidth_ + basePos_ < animCounter_ ){
					animCounter_ = 0.0f;
					basePos_ = (float)containerWidth_;
				}
				// 移動位置
				float x = - animCounter_ + basePos_;
				TraceLogUtility.Log( "x=" + x );
				// 移動
				if(scrollView_){
					Vector3 tempPos = container_.transform.localPosition;
					// The offset is applied to the position captured at the end of SetSize, not
					// added to the current one, so it cannot accumulate.
					tempPos.x = tempContainerPos_.x + x;
					container_.transform.localPosition = tempPos;
				}
			}
			break;
		}
		
	}
	
	/// <summary>表示文字列を設定する</summary> 
	public void SetSimpleNotice(string _title, string _body)
	{
		// 文字列の状態を変更する
		state_ = ChangeState.Change;
		
		// 見出しに文字セット
		if(!string.IsNullOrEmpty(_title)){
			nameLabel_.text = _title;
		}else{
			nameLabel_.text = string.Empty;
		}
		
		// メッセージに文字セット
		string body = string.Empty;
		if(!string.IsNullOrEmpty(_body)){
			// 見出しも設定されている場合
			if(!string.IsNullOrEmpty(_title)){
				// When a title is present, a colon and a full-width space separate the body from
				// it.
				body = string.Format(":\u3000{0}",_body);
			}else{
				body = _body;
			}
		}
		infoLabel_.text = body;
		SetVisible(true);
		// 文字のサイズを一時的にここで取得
		// 全角文字しか使わないので、全角のドット数を使用して幅を取得
		infoLabel_.width = 22 * body.Length;
		nameLabel_.width = 22 * nameLabel_.text.Length;
		Vector3 tempPos = nameLabel_.transform.localPosition;
		tempPos.x = (float)(-1) * (infoLabel_.width + 48);
		nameLabel_.transform.localPosition = tempPos;

		// サイズ調整のコルーチンを呼出
		StartCoroutine("SetSize");
	}
	
	/// <summary>文字列によるサイズの設定</summary> 
	private IEnumerator SetSize()
	{
		// 文字列の状態を変更する
		state_ = ChangeState.Resize;
		// Waits one frame so the label text and widths set by SetSimpleNotice are in place before
		// sizing.
		yield return 0;
		
		// 見出しラベルとメッセージの幅を取得
		container_.width = nameLabel_.width + infoLabel_.width + 48;
		containerWidth_ = container_.width;

		// フレームサイズ調整
		int width = container_.width + 70;
		int height = 0;
		// With maxWidth_ at 450, the frame is capped at 450 and isSizeOver_ turns on scrolling in
		// Update.
		if(maxWidth_ < width){	// 計算された最大幅より超えている場合
			width = maxWidth_;
			isSizeOver_ = true;
		}else{
			isSizeOver_ = false;
		}
		if(frameWidget_){
			height = frameWidget_.height;
			frameWidget_.SetDimensions(width, height);
		}
		
		// スクロールパネルサイズ調整
		if(scrollPanel_){
			// With width 450 this is SetRect(-217, 0, 386, 48), a 48-high clip area inside the
			// frame.
			scrollPanel_.SetRect(-(width-16)/2.0f,0.0f,width-64,48);
		}
		
		// スクロールポジション更新
		if(scrollView_){
			scrollView_.ResetPosition();
		}

		// A second frame is waited after ResetPosition, so the saved container position is the one
		// the scroll view settled on.
		yield return 0;
		
		// 値の設定
		tempContainerPos_ = container_.transform.localPosition;
		
		// 文字列の状態を変更する
		state_ = ChangeState.Anim;
	}
	
	/// <summary>シンプルノーティス表示</summary>
	/// <remarks>表示に必要無いものを空モードにして表示しないようにする見た目上の処理</remarks>
	/// <param name="_isVisible">表示の場合にtrue</param>
	public void SetVisible(bool _isVisible)
	{
		// 表示状態のセット
		// 表示文字が空の場合に非表示に変更する
		if(string.IsNullOrEmpty(nameLabel_.text) && string.IsNullOrEmpty(infoLabel_.text)){
			// With both labels empty, the frame is hidden even when true is passed.
			_isVisible = false;
		}
		// フレーム表現の変更
		if(frameSprite_ != null)
		{
			Color color = frameSprite_.color;
			if(_isVisible){
				color.a = 1.0f;
			}else{
				color.a = 0.0f;
			}
			frameSprite_.color = color;
		}
	}
	
	/// <summary>シンプルノーティスアニメーション</summary>
	/// <param name="_play">アニメーションさせる場合にtrue</param>
	/// <param name="_skip">アニメーション終了状態に移行する場合にtrue(_playより優先度高)</param>
	public void SetAnimation(bool _play, bool _skip=false)
	{
		// ポップアップ
		if(tweenControl_){
			if(_skip){
				// _skip takes priority over a normal play, and both forward _play; nothing happens
				// when no tween is assigned.
				tweenControl_.Skip(_play);
			}else{
				tweenControl_.Play(_play);
			}
		}
	}
	
	/// <summary>クリック処理</summary>
	private void OnClick()
	{
		if(clickDelegate_ != null){
			clickDelegate_();
		}
	}
}
