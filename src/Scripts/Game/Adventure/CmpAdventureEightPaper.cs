/*
 * Shrinks its object's x scale from 1 to 0 over exeSecond_ (1 s) after ExeStart, and exposes
 * exeFlag so callers can poll whether it is still running. ScaleReset restores full scale without
 * starting the animation.
 */
using UnityEngine;

public class CmpAdventureEightPaper : MonoBehaviour 
{
	
	/// <summary>
	/// Only x changes during the animation. y and z stay 1 from ExeStart or ScaleReset.
	/// </summary>
	private Vector3 scale_;                               //現在の大きさ
	private float startTime_;                             //開始してから経過した時間
	private float exeSecond_;                             //掛かる時間
	private bool exeFlag_;                                //実行中かどうか

	void Start () 
	{
		startTime_ = 0f;
		exeSecond_ = 1f;
		exeFlag_ = false;
	}

	void Update () 
	{
		if(exeFlag_)
		{
			// Lerps from the previous time before advancing, and the final frame snaps to 0.
			scale_.x = Mathf.Lerp(1f, 0f, startTime_ / exeSecond_);
			startTime_ += Time.deltaTime;
			
			if(startTime_ >= exeSecond_)
			{
				scale_.x = 0f;
				exeFlag_ = false;
			}
			transform.localScale = scale_;
		}
	}

	//実行開始
	public void ExeStart()
	{
		// Restarts from full width even if an animation is already running.
		exeFlag_ = true;
		startTime_ = 0f;
		scale_ = new Vector3(1f, 1f, 1f);
		transform.localScale = scale_;
	}

	//リセット
	public void ScaleReset()
	{
		scale_ = new Vector3(1f, 1f, 1f);
		transform.localScale = scale_;
	}

	//実行しているかどうか外からとるように
	public bool exeFlag
	{
		get{return this.exeFlag_;}
	}
}
