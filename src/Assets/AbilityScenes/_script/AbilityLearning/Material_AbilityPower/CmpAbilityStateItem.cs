/*
 * Fills one ability row of the power info window: a background sprite chosen by category, the
 * icon, the name, and a bar area that either marks the ability as acquired or shows the player's
 * power against the ability's required volume.
 */
using UnityEngine;
/// <summary>
/// アビリティステートサンプル
/// </summary>
public class CmpAbilityStateItem : MonoBehaviour {

	private float baraWidth_ = 325f;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetData( MasterPartyAbilityData _data, int _value, Sprite _sprite, bool _get ) {

		// 色セット
		AbilityParam.ABILITY_CATEGORY category = _data.typeInfo_.category_;
		// An inactive ability always takes the PASSIVE color, whatever its own category.
		if( !_data.isActive_  ){
			category = AbilityParam.ABILITY_CATEGORY.PASSIVE;
		}
		transform.FindChild ("IconBack").GetComponent<UISprite> ().spriteName = AbilityColor.abilitySpriteName_[ category ];

		// アイコンセット
		transform.FindChild ("IconBack/Icon").GetComponent<UI2DSprite> ().sprite2D = _sprite;

		// 名前セット
		transform.FindChild ("Name").GetComponent<UILabel> ().text = _data.name_;


		// When acquired, the Max and Value labels are blanked and the Bar object is shown;
		// otherwise Max shows material_volume_, Value shows the passed power, and the Bar object
		// is hidden.
		if( _get ){
			// レベルセット
			transform.FindChild ("BarBase/Label").GetComponent<UILabel> ().text = "獲得済み";
			// 最大値ラベルセット
			transform.FindChild ("BarBase/Max").GetComponent<UILabel> ().text = string.Empty;
			// 値ラベルセット
			transform.FindChild ("BarBase/Value").GetComponent<UILabel> ().text = string.Empty;
			// バーセット
			transform.FindChild ("BarBase/Bar").gameObject.SetActive (true);
		}else{
			// 最大値ラベルセット
			transform.FindChild ("BarBase/Max").GetComponent<UILabel> ().text = _data.material_volume_.ToString ();

			// 値ラベルセット
			transform.FindChild ("BarBase/Value").GetComponent<UILabel> ().text = _value.ToString ();

			// バーセット
			transform.FindChild ("BarBase/Bar").gameObject.SetActive (false);
		}

	}
}
