/*
 * Reads the unit library master table once into a static dictionary keyed by id and reuses it
 * afterwards; GetTargetLibrary looks a unit up by its collectionId_ and gives null when there is
 * no entry.
 */
using System.Collections.Generic;

/// <summary>
/// ユニット図鑑マスター. 図鑑ID(MasterUnitData.collectionId_)ごとのユニットのセリフ.
/// </summary>
public class MasterUnitLibrary
{
	static Dictionary<int, MasterUnitLibrary> master_ = null;

	public int id_;
	public string speech_;

	/// <summary>図鑑IDをキーにした表.</summary>
	public static Dictionary<int, MasterUnitLibrary> Load()
	{
		if (master_ == null)
		{
			master_ = new Dictionary<int, MasterUnitLibrary>();
			foreach (ContentValues values in MasterAccess.SelectTableAll(MasterAccess.TABLE_NAME_unit_library))
			{
				MasterUnitLibrary data = new MasterUnitLibrary();
				data.id_ = (int)values.Values["id"];
				data.speech_ = (string)values.Values["speech"];
				// Indexer assignment means a duplicate id overwrites the earlier row instead of
				// throwing.
				master_[data.id_] = data;
			}
		}
		return master_;
	}

	/// <summary>ユニットの図鑑. 無ければnull.</summary>
	public static MasterUnitLibrary GetTargetLibrary(MasterUnitData _unit)
	{
		MasterUnitLibrary library;
		Load().TryGetValue(_unit.collectionId_, out library);
		return library;
	}
}
