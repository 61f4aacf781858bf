/*
 * Lets the player pick an ability set. LoadStart fetches all sets from the server, retrying
 * through the error dialog, and shows the current one. The next button cycles through the sets,
 * and go reports the zero-based index of the set shown.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 狩りに持っていくアビリティセットを選ぶ(プレハブ Prefabs/AbilityCustom/AbilityFormationAll). 決定でgoButton_delegate_(セットの番号).
/// </summary>
public class CmpAbilityFormationSceneMain : MonoBehaviour
{
	public UILabel placeNameLabel_;
	public UILabel abilityNumberLabel_;
	public UILabel abilityLabel_;

	public Action<int> goButton_delegate_ = null;
	public Action backButton_delegate_ = null;

	private AllInOnePartyAbilityData[][] formationList_ = null;
	private int nowAbility_ = 0;

	public void SetPlaceName(string _name)
	{
		placeNameLabel_.text = _name;
	}

	/// <summary>アビリティセットを読み込んで今のセットを出す</summary>
	public void LoadStart()
	{
		Singleton<API.Connector>.instance.GetAbilityFormation(delegate(API.Response _res)
		{
			if (!_res.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_res, gameObject, _type => LoadStart(), false);
				return;
			}
			formationList_ = _res.ReadAbilityFormation();
			ShowAbility();
		});
	}

	private void ShowAbility()
	{
		abilityNumberLabel_.text = "アビリティセット" + (nowAbility_ + 1);
		// Index 0 shows "アビリティセット1", with the set's ability names joined by "、".
		abilityLabel_.text = string.Join("、", formationList_[nowAbility_].Select(ability => ability.master_.name_));
	}

	/// <summary>次のセット</summary>
	public void OnClickNextAbility()
	{
		// Wraps around: with 3 sets, index 2 goes back to 0.
		nowAbility_ = (nowAbility_ + 1) % formationList_.Length;
		ShowAbility();
	}

	/// <summary>決定</summary>
	public void OnClickGo()
	{
		// The index is zero-based, one below the number shown.
		goButton_delegate_(nowAbility_);
	}

	/// <summary>戻る</summary>
	public void OnClickBack()
	{
		backButton_delegate_();
	}
}
