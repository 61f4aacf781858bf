/*
 * Shows a 3x3 party grid for hunting and a scrollable list of the player's own units, loaded from
 * the server in two steps. The unit list is fetched first, then the hunting party, whose deck 1 is
 * read against that list, so each filled tile and each list item refers to an entry of myUnits_.
 * Selections are encoded as one int: 0 to 8 for a tile, 9 plus partyId_ for a unit. The unit list
 * component hands drags over through SetGetUnitSprite, HitCheck and NewParyUnit. Nothing is saved
 * back to the server.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// パーティ編成(HuntingPartyFormationScene): 3x3のマス(partyGround_)に自分のユニットを置く. 保存はしない. 自分のユニット一覧(CmpHuntingPartyFormationMyUnit)がドラッグを渡す.
/// </summary>
public class CmpHuntingPartyFormationSceneMain : MonoBehaviour
{
	/// <summary>ドラッグ中のユニットの画像</summary>
	public UI2DSprite getUnitSprite;
	/// <summary>パーティのマス(9つ)</summary>
	public UISprite[] partyGround_ = new UISprite[9];
	/// <summary>選んでいるもの(0〜8:マス, 9+可有ユニットID:自分のユニット, -1:なし)</summary>
	public int nowSelect = -1;
	public GameObject selectMyObj;
	/// <summary>チュートリアル中(一覧をスクロールさせない)</summary>
	public bool tutorialFlag = false;
	/// <summary>傭兵のマス(置けない)</summary>
	public int friendPartyIndex_Copy = -1;
	/// <summary>マス順のユニット</summary>
	public AllInOneUnitData[] units_Copy = new AllInOneUnitData[9];
	/// <summary>自分のユニット</summary>
	public AllInOneUnitData[] myUnits_ = new AllInOneUnitData[0];
	/// <summary>自分のユニット一覧</summary>
	public CmpHuntingPartyFormationMyUnit myUnit_;

	void Start()
	{
		LoadParty();
	}

	/// <summary>自分のユニットと狩りのパーティ(デッキ1)を読み込んで、マスと一覧に出す</summary>
	private void LoadParty()
	{
		// The party request is issued only inside the unit callback, because ReadDeck needs
		// myUnits_ to be filled first.
		Singleton<API.Connector>.instance.GetUnitList_server(delegate(API.Response _units)
		{
			if (!_units.isSuccess())
			{
				// On failure the error dialog's callback reruns LoadParty, so both requests start
				// over, not only the failed one.
				Singleton<API.Connector>.instance.LaunchError(_units, gameObject, _type => LoadParty(), false);
				return;
			}
			myUnits_ = _units.ReadUnits(true).Select(unit => AllInOneUnitData.Parse(unit)).ToArray();
			Singleton<API.Connector>.instance.GetHuntingParty_server(delegate(API.Response _party)
			{
				if (!_party.isSuccess())
				{
					Singleton<API.Connector>.instance.LaunchError(_party, gameObject, _type => LoadParty(), false);
					return;
				}
				// First throws if the response has no deck with deckId_ 1, so deck 1 must always
				// be present.
				AllInOneUnitData[] deck = _party.ReadDeck(myUnits_).First(data => data.deckId_ == 1).allInOneUnits_;
				for (int i = 0; i < deck.Length; i++)
				{
					if (deck[i] != null)
					{
						// Tile i gets the unit at index i of the deck; 9 + partyId_ builds the
						// unit selection code that NewParyUnit expects.
						NewParyUnit(i, 9 + deck[i].partyId_);
					}
				}
				UIGrid grid = myUnit_.transform.FindChild("Scroll View").GetComponentInChildren<UIGrid>();
				foreach (AllInOneUnitData unit in myUnits_)
				{
					// One list item per owned unit; its FormationSelect marker is shown only for
					// units the deck contains.
					CmpUnitItem.Create(grid.gameObject, unit, myUnit_).transform.FindChild("FormationSelect").gameObject.SetActive(deck.Contains(unit));
				}
				// Reposition runs once, after all items are added, so the grid lays them out
				// together.
				grid.Reposition();
			});
		});
	}

	public void SetGetUnitSprite(Sprite _sprite)
	{
		getUnitSprite.sprite2D = _sprite;
	}

	/// <summary>その位置(ワールド座標. 1が100ピクセル)にあるマス. 無ければ-1</summary>
	public int HitCheck(Vector3 _worldPos)
	{
		for (int i = 0; i < partyGround_.Length; i++)
		{
			Vector3 center = partyGround_[i].transform.position;
			// A point hits when it lies within half the tile size on both axes: at 100 pixels per
			// unit, |dx| * 100 < width / 2 becomes |dx| * 200 < width. For a tile 120 wide, 0.5
			// units off centre gives 100 < 120, a hit; 0.7 gives 140, a miss.
			if (Mathf.Abs(_worldPos.x - center.x) * 200 < partyGround_[i].width && Mathf.Abs(_worldPos.y - center.y) * 200 < partyGround_[i].height)
			{
				// Tiles are tested from 0 to 8, so if two overlap, the lower index wins.
				return i;
			}
		}
		return -1;
	}

	/// <summary>マスに自分のユニット(_select = 9+可有ユニットID)を置く</summary>
	public void NewParyUnit(int _position, int _select)
	{
		// Subtracting 9 recovers partyId_ from the selection code: a unit with partyId_ 4 arrives
		// as 13.
		units_Copy[_position] = myUnits_.FirstOrDefault(unit => unit.partyId_ == _select - 9);
		// The tile label shows name and level, for example "Name Lv12".
		partyGround_[_position].GetComponentInChildren<UILabel>().text = units_Copy[_position].master_.name_ + " Lv" + units_Copy[_position].lv_;
	}

	/// <summary>マスの色を戻す</summary>
	public void ResetPartyGroundColor(int _position)
	{
		partyGround_[_position].color = Color.white;
	}
}
