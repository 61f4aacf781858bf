using UnityEngine;

public class CmpWindowCostInfo : MonoBehaviour {

	//表示
	public UILabel labelFoodValue_;
	public UILabel labelGoldValue_;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	//データをセット
	public void SetFoodValue( int _value)
	{
		// Concatenating with an empty string gives the decimal text, so 120 becomes "120".
		labelFoodValue_.text = string.Empty + _value;
	}
	//データをセット
	public void SetGoldValue( int _value)
	{
		labelGoldValue_.text = string.Empty + _value;
	}
}
