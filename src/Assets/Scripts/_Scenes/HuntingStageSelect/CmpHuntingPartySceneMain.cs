/*
 * Lets the player pick which hunting party to take, showing one party at a time and cycling
 * through all of them. LaodStart fetches the unit list, then the hunting parties built from those
 * units, and only then fills deckList_ and shows the current party. A failure at either step shows
 * the connector's error with a retry that restarts from the unit list. The chosen zero-based index
 * goes out through goButton_delegate_.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 狩りに行くパーティを選ぶ(プレハブ Prefabs/UnitCustom/AllPartyUnit). 決定でgoButton_delegate_(パーティの番号).
/// </summary>
public class CmpHuntingPartySceneMain : MonoBehaviour
{
	public UILabel placeNameLabel_;
	public UILabel partyNumberLabel_;
	public UILabel partyLabel_;
	public UILabel friendLabel_;

	public Action<int> goButton_delegate_ = null;
	public Action backButton_delegate_ = null;

	private API.DeckData[] deckList_ = null;
	private int nowParty_ = 0;

	public void SetPlaceName(string _name)
	{
		placeNameLabel_.text = _name;
	}

	public void SetDrawPartyNumberVisible(bool _visible)
	{
		partyNumberLabel_.gameObject.SetActive(_visible);
	}

	/// <summary>一緒に行く傭兵のユニット(name_は持ち主). nullなら傭兵なし</summary>
	public void SetFriendData(AllInOneUnitData _unit)
	{
		// Example: unit Knight at Lv12 whose name_ is Owner gives "Knight Lv12 (Owner)"; null
		// clears the label.
		friendLabel_.text = _unit == null ? string.Empty : UnitText(_unit) + " (" + _unit.name_ + ")";
	}

	public AllInOneUnitData[] GetDeckUnitData(int _index)
	{
		return deckList_[_index].allInOneUnits_;
	}

	/// <summary>ユニットとパーティを読み込んで今のパーティを出す</summary>
	public void LaodStart()
	{
		Singleton<API.Connector>.instance.GetUnitList_server(delegate(API.Response _units)
		{
			if (!_units.isSuccess())
			{
				Singleton<API.Connector>.instance.LaunchError(_units, gameObject, _type => LaodStart(), false);
				return;
			}
			AllInOneUnitData[] units = _units.ReadUnits(false).Select(unit => AllInOneUnitData.Parse(unit)).ToArray();
			Singleton<API.Connector>.instance.GetHuntingParty_server(delegate(API.Response _party)
			{
				if (!_party.isSuccess())
				{
					Singleton<API.Connector>.instance.LaunchError(_party, gameObject, _type => LaodStart(), false);
					return;
				}
				deckList_ = _party.ReadDeck(units);
				ShowParty();
			});
		});
	}

	private void ShowParty()
	{
		partyNumberLabel_.text = "パーティ" + (nowParty_ + 1);
		// The label is one-based while nowParty_ is zero-based, and empty (null) cells are skipped
		// when the party's units are listed.
		partyLabel_.text = string.Join("、", deckList_[nowParty_].allInOneUnits_.Where(unit => unit != null).Select(UnitText));
	}

	private static string UnitText(AllInOneUnitData _unit)
	{
		return _unit.master_.name_ + " Lv" + _unit.lv_;
	}

	/// <summary>次のパーティ</summary>
	public void OnClickNextParty()
	{
		// Wraps around: with three parties, index 2 goes back to 0.
		nowParty_ = (nowParty_ + 1) % deckList_.Length;
		ShowParty();
	}

	/// <summary>決定</summary>
	public void OnClickGo()
	{
		goButton_delegate_(nowParty_);
	}

	/// <summary>戻る</summary>
	public void OnClickBack()
	{
		backButton_delegate_();
	}
}
