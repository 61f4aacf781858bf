/*
 * Edits one party slot on a debug hunting screen: it keeps the chosen MasterUnitData, shows its
 * name and level in two UI fields, and asks CmpDebugHuntingPartyScene's OpenSelector to pick a
 * unit.
 */
using UnityEngine;

/// <summary>
/// DebugHuntingPartyScene用 CmpDebugPartyEditor
/// </summary>
public class CmpDebugHuntingPartyEditor : MonoBehaviour {
	
	public UILabel text_unit_;
	public UIInput text_lv_;
	
	private MasterUnitData currentUnit_;
	
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	public void OnTapButton_Unit()
	{
		 // Looks up the object named SceneScript on every tap.
		 GameObject.Find("SceneScript").GetComponent<CmpDebugHuntingPartyScene>().OpenSelector(this);
	}
	
	public void OnTapButton_Remove()
	{
		RemoveData();	
	}
	
	public void OnSubmit_Lv()
	{
		
	}
	
	
	///////////////////////////////////////	
	
	
	/// <summary>
	/// 編成データを取り除く
	/// </summary>
	public void RemoveData()
	{
		text_unit_.text = "-";
		text_lv_.value = "1";
		currentUnit_ = null;
	}
	
	public void SetUnit(MasterUnitData _data)
	{
		text_unit_.text = _data.name_;
		currentUnit_ = _data;
	}
	
	public void SetLevel(int _level)
	{
		text_lv_.value = "" + _level;
	}
	
	public MasterUnitData GetUnit()
	{
		return currentUnit_;
	}
	
	public int GetLevel()
	{
		string tmp = text_lv_.value;
		// Null or empty level text counts as level 1.
		return (tmp != null && tmp.Length > 0) ? int.Parse(tmp) : 1;
	}
    
}
