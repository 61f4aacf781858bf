/*
 * Slides a debug window between two anchor positions and lists reward volumes with how often each
 * occurred. It jumps to openAnchor_ when opening, and to closeAnchor_ once the close animation
 * finishes.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// ログウインドウ
/// </summary>
public class CmpDebugVolumeInfoWindow : CmpUIWindow
{
	// 表示アンカー
	public Transform closeAnchor_ = null;
    public Transform openAnchor_ = null;
    public UILabel infoLabel_ = null;

	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
        infoLabel_ = null;
    }
    /// <summary>
	/// Sets up the view.
	/// </summary>
	protected override void ViewSetup()
	{
		base.ViewSetup();
	}

	/// <summary>
	/// Doing the setup to open.
	/// </summary>
	protected override void OpenSetup()
	{
		base.OpenSetup();

		transform.localPosition = openAnchor_.transform.localPosition;
	}


	/// <summary>
	/// Raises the animation finish event.
	/// </summary>
	/// <param name="_uiControl">UI control.</param>
	public override void OnAnimationFinish(CmpUITweenControl _uiControl)
	{
		if (state_ == State.Close)
		{
			// Moves only after the close animation has played, so the window stays in place while
			// it animates.
			transform.localPosition = closeAnchor_.transform.localPosition;
		}

		base.OnAnimationFinish(_uiControl);
	}

    public void SetDetails(Dictionary<int, int> _volumeList)
    {
        string details = string.Empty;
        if(_volumeList != null)
        {
            foreach(KeyValuePair<int, int> pair in _volumeList)
            {
                int volume = pair.Key;
                int counter = pair.Value;
                // Each pair becomes one line; for example, volume 5 seen 3 times gives "x5 -----
                // count= 3". A null dictionary leaves the label empty.
                details += String.Format("x{0} ----- count= {1}\n", volume , counter);
            }
        }
        infoLabel_.text = details;
    }
}
