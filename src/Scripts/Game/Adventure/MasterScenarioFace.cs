/*
 * Loads face position offsets for each character name from the scenario_face master table, only
 * once. It caches them in a static dictionary keyed by name. Later calls return that same
 * dictionary. When a name appears twice, the row read last is kept.
 */
using System.Collections.Generic;

/// <summary>
/// アドベンチャーパートの顔画像の位置補正 (キャラ名ごと).
/// </summary>
public class MasterScenarioFace
{
	static Dictionary<string, MasterScenarioFace> master_ = null;

	public string name_;
	public float faceX_;
	public float faceY_;

	/// <summary>キャラ名をキーにした表.</summary>
	public static Dictionary<string, MasterScenarioFace> Load()
	{
		if (master_ == null)
		{
			master_ = new Dictionary<string, MasterScenarioFace>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_scenario_face))
			{
				MasterScenarioFace data = new MasterScenarioFace();
				data.name_ = (string)values.Values["name"];
				data.faceX_ = System.Convert.ToSingle(values.Values["face_x"]);
				data.faceY_ = System.Convert.ToSingle(values.Values["face_y"]);
				master_[data.name_] = data;
			}
		}
		return master_;
	}
}
