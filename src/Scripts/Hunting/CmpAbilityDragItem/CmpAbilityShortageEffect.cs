/*
 * Shows a refusal icon at a given position for 1.5 seconds. StartEffect loads the sprite named
 * after the type and resets the timer, and Update counts down and hides the sprite when the timer
 * reaches zero. Calling StartEffect again while the icon is shown restarts the timer.
 */
using UnityEngine;

/// <summary>
/// アビリティを使えなかった時の表示(封印・沈黙か、MP・クールタイム). そのマスに少しの間出る(画像名「shortage_種類」).
/// </summary>
public class CmpAbilityShortageEffect : MonoBehaviour
{
	public enum Type
	{
		SILENT_SEALED,
		MP_COOLTIME,
	}

	// 出ている秒数
	private const float ShowTime = 1.5f;

	public UI2DSprite sprite_;

	private float time_;

	public void StartEffect(Type _type, Vector3 _pos)
	{
		transform.position = _pos;
		sprite_.sprite2D = Singleton<ResourceLoader>.instance.LoadSprite(RCATEGORY.Hunting, "Image/Hunting/shortage_" + _type);
		sprite_.enabled = true;
		time_ = ShowTime;
	}

	private void Update()
	{
		if (0.0f < time_)
		{
			time_ -= Time.deltaTime;
			sprite_.enabled = 0.0f < time_;
		}
	}
}
