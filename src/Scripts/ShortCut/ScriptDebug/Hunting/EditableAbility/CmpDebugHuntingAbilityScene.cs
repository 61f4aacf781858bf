/*
 * Lets a debug user pick up to ten party abilities and save them as a comma-separated id string.
 * _Start builds a hidden list of every master ability and ten editor slots filled from the saved
 * string. A slot opens the list through OpenSelector, and a tapped row returns through
 * CloseSelector into the remembered slot. Submit saves only when at least one slot is filled and
 * no id repeats. LoadPartyAbilities lets other code read the saved ids as master data.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CmpDebugHuntingAbilityScene : CmpBaseScene {

	const int EDIT_NUM = 10;

	private GameObject panel_base_;
	private GameObject panel_list_;
	private CmpDebugHuntingAbilityEditor[] editor_;

	private CmpDebugHuntingAbilityEditor lastSelect_;

	public override void _Start()
	{
		Dictionary<int, MasterPartyAbilityData> all = MasterPartyAbilityData.Load();

		// ベースパネルは表示
		panel_base_ = GameObject.Find("panel_base");
		panel_base_.SetActive(true);

		// リストパネル
		panel_list_ = GameObject.Find("panel_list");
		GameObject pos = GameObject.Find("pos_label");

		int z = 0;

		foreach(MasterPartyAbilityData data in all.Values)
		{
			GameObject prefab = Resources.Load("Prefabs/Debug/DebugHuntingAbilityLabel") as GameObject;
			GameObject label = NGUITools.AddChild(pos, prefab);

			// 縦に並べる
			Vector3 p = label.transform.localPosition;
			// Each label sits 125 units below the previous one, so the third (z = 2) is 250 below
			// the anchor.
			p.y += z * -125;
			label.transform.localPosition = p;

			// SetData
			label.GetComponent<CmpDebugHuntingAbilityLabel>().SetData(data);

			++z;
		}

		panel_list_.SetActive(false);
		
		int[] loadEdit = LoadEditData();
		GameObject editPanel = GameObject.Find("edit");
		editor_ = new CmpDebugHuntingAbilityEditor[EDIT_NUM]; // 縦5×横2
		for(int i = 0; i < editor_.Length; i++)
		{
			GameObject prefab = Resources.Load("Prefabs/Debug/DebugHuntingAbilityEditor") as GameObject;
			GameObject instance = NGUITools.AddChild(editPanel, prefab);
			
			// 縦5×横2に並べる
			Vector2 p = instance.transform.localPosition;
			// Slots 0 to 4 form the left column and 5 to 9 the right. For example, i = 7 gives x =
			// 1 * 620 - 190 = 430 and y = 2 * -120 + 100 = -140.
			p.x = (i / 5) * 620 - 190;
			p.y = (i % 5) * -120 + 100;
			instance.transform.localPosition = p;
			
			editor_[i] = instance.GetComponent<CmpDebugHuntingAbilityEditor>();

			// A saved list shorter than ten, or an id of 0, leaves the slot empty. A nonzero id
			// must exist in the master dictionary for the lookup to succeed.
			if(loadEdit.Length > i && loadEdit[i] != 0)
			{
				editor_[i].SetAbility(all[loadEdit[i]]);
			}
			else
			{
				editor_[i].RemoveData();
			}

			editor_[i].SetNo(i + 1);
		}
		
	}

	public override void _Update()
	{
	}

	public override void _Awake()
	{
	}

	public override void _OnDestroy()
	{
	}

	public void OnTapButtonCancel()
	{
		Application.LoadLevel("DebugScene");
	}

	public void OnTapButtonSubmit()
	{
		if(SaveEditData())
			Application.LoadLevel("DebugScene");
	}

	private bool SaveEditData()
	{
		bool overlap = false;

		int count = 0;
		int[] edits = new int[EDIT_NUM];
		// The outer loop stops at the first repeated id, and the save is then refused.
		for(int i = 0; i < editor_.Length && !overlap; i++)
		{
			if(editor_[i] != null)
			{
				MasterPartyAbilityData ability = editor_[i].GetAbility();

				if(ability != null)
				{
					// Only earlier slots are compared; empty ones hold 0, so they never match a
					// real id.
					for(int j = 0; j < i; j++)
					{
						if(edits[j] == ability.id_)
						{
							overlap = true;
							break;
						}
					}

					edits[i] = ability.id_;
					++count;
				}
			}
		}

		if(0 < count && !overlap)
		{
			string save = string.Empty;

			// Empty slots are dropped, so slots holding 3, empty and 7 save as "3,7". On reload
			// those ids fill slots 1 and 2.
			for(int i = 0; i < edits.Length; i++)
			{
				if(edits[i] != 0)
				{
					if(0 < save.Length)
						save += ",";

					save += edits[i];
				}
			}

			SaveDataManager.GetInstance().Set(SaveData.SD_STR.debug_party_ability, save);

			return true;
		}

		return false;
	}

	private static int[] LoadEditData()
	{
		// Used when nothing has been saved yet.
		string datas = SaveDataManager.GetInstance().Get(SaveData.SD_STR.debug_party_ability, "1,2,3,4,5,6,25,11,23,24");
		
		string[] dats = datas.Split(',');
		int[] ret = new int[dats.Length];
		
		// A failed parse ends the loop, and the remaining entries stay 0. For example, "1,x,3"
		// loads as 1, 0, 0.
		try
		{
			for(int i = 0; i < dats.Length; i++)
			{
				ret[i] = int.Parse(dats[i]);
			}
		}
		catch
		{
		}
		
		return ret;
	}

	public static MasterPartyAbilityData[] LoadPartyAbilities()
	{
		int[] load = LoadEditData();
		MasterPartyAbilityData[] ret = new MasterPartyAbilityData[load.Length];
		Dictionary<int, MasterPartyAbilityData> all = MasterPartyAbilityData.Load();

		for(int i = 0; i < ret.Length; i++)
		{
			// Each saved id is looked up directly in the master dictionary.
			ret[i] = all[load[i]];
		}

		return ret;
	}

	public void OpenSelector(CmpDebugHuntingAbilityEditor _editor)
	{
		// Remembered so CloseSelector knows which slot receives the choice.
		lastSelect_ = _editor;
		
		panel_base_.SetActive(false);
		panel_list_.SetActive(true);
		panel_list_.GetComponentInChildren<UIScrollView>().ResetPosition();
	}

	public void CloseSelector(MasterPartyAbilityData _select)
	{
		// Depends on OpenSelector having run first to set lastSelect_.
		lastSelect_.SetAbility(_select);

		panel_base_.SetActive(true);
		panel_list_.SetActive(false);
	}
}
