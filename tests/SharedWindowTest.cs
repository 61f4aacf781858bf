/*
 * Builds shared UI components on placeholder objects and checks them alone: a button's sound
 * effect, ranking, opponent and evolution panels, stamina recovery and charging, the gold-lack
 * window with the shop, the friend unit info window and background music restarted during its
 * fade. Placeholder creates each component under "UI Root" when that object exists. Tests that
 * open dialogs therefore create UI Root first, and Dialog finds the dialog under it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SharedWindowTest : GameTest
{
	private static T Placeholder<T>(string name) where T : Component
	{
		// When no "UI Root" exists, the null-conditional passes a null parent to
		// CreatePlaceholder.
		return Host.CreatePlaceholder(name, GameObject.Find("UI Root")?.transform).AddComponent<T>();
	}

	private static CmpUIDialog Dialog() { return GameObject.Find("UI Root").GetComponentInChildren<CmpUIDialog>(); }

	[Fact]
	public void ButtonPlaysItsSoundEffect()
	{
		var obj = new GameObject("OKButton", typeof(UIButton));
		obj.AddComponent<CmpSEButton>().seType_ = ButtonSeType.CLOSE;
		// One host step lets the new components start before the click. The CLOSE type plays
		// se003.
		Host.Step();
		obj.GetComponent<UIButton>().OnClick();
		Assert.True(SoundManager.instance.isPlaying(SoundType.SE, "se003"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PanelsShowTheValuesGiven()
	{
		var row = Placeholder<CmpSimpleRankingItem>("RankingItem");
		// Rank 2 shows the Rank2 sprite; rank 12 has no sprite and falls back to the text "12th".
		row.setTexts(2, "アオイ", 1200);
		Assert.True(row.Rank2_.activeSelf && !row.Rank1_.activeSelf);
		Assert.Equal("1200[00ff00]pt", row.PointTextLabel_.text);
		row.setTexts(12, "レン", 80);
		Assert.False(row.Rank2_.activeSelf);
		Assert.Equal("12th", row.RankTextLabel_.text);

		var opponent = Placeholder<CmpWindowOpponentInfo>("OpponentInfo");
		// Rival data fills the player panel and hides the NPC panel; boss data does the reverse.
		opponent.SetOpponentData(new TerritoryData { enemyData_ = new TerritoryRivalEnemyData { name_ = "アオイ", imageName_ = "rival_01", phaseRank_ = 3, mercenaryLevel_ = 12 } });
		Assert.Equal("rival_01", opponent.enemyIcon_.sprite2D.name);
		Assert.False(opponent.cmpWindowNpcInfo_.gameObject.activeSelf);
		CmpWindowPlayerInfo player = opponent.cmpWindowPlayerInfo_;
		Assert.Equal(new[] { "アオイ", "3位", "Lv 12" }, new[] { player.labelRivalName_.text, player.labelPhaseRanking_.text, player.labelMercenaryLevel_.text });
		opponent.SetOpponentData(new TerritoryData { enemyData_ = new TerritoryBaseEnemyData { name_ = "黒竜", imageName_ = "boss_01" }, isBoss_ = true });
		Assert.False(player.gameObject.activeSelf);
		Assert.Equal("黒竜", opponent.cmpWindowNpcInfo_.labelBossName_.text);

		var evolution = Placeholder<CmpUnitIconEvolution>("IconEvolution");
		// Six gauge sprites are made. The master unit at index 4 fills two, shows the base on the
		// third and hides the fourth.
		evolution.sprite_evolutionGage_ = Enumerable.Range(0, 6).Select(i => Placeholder<UISprite>("gage" + i)).ToArray();
		evolution.SetSpriteSizeNameL(true);
		evolution.SetEvolution(MasterUnitData.Load()[4]);
		Assert.Equal(new[] { "dankai_l", "dankai_l", "dankai_l_base" }, evolution.sprite_evolutionGage_.Take(3).Select(s => s.spriteName));
		Assert.False(evolution.sprite_evolutionGage_[3].gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void StaminaRecoversPaysAndIsChargedWithStones()
	{
		new GameObject("UI Root");
		var stamina = Placeholder<CmpUIStamina>("Stamina");
		bool paid = false;
		stamina.paymentDelegate_ = () => paid = true;
		// With 5390 seconds until full (17 × 300 + 290), the next point comes in 290 seconds,
		// which shows as "04:50"; after 291 seconds the count is 43.
		stamina.SetStamina(60, 42, 18 * 300 - 10, 300, 1);
		Assert.Equal("04:50", stamina.timeLabel_.text);
		Host.Run(291f);
		Assert.Equal("43/60", stamina.staminaLabel_.text);

		// 44 is more than the 43 held. Payment starts a charge that finishes after a second of
		// host time, calling the payment delegate and leaving 43 − 10 = 33.
		Assert.False(stamina.CheckPayment(44));
		stamina.Payment(10);
		Assert.True(stamina.IsCharge());
		Host.Run(1f);
		Assert.True(paid && !stamina.IsCharge());
		Assert.Equal("33/60", stamina.staminaLabel_.text);

		// A charge dialog asking for 30 stones with 25 held shows the shortage message. Asking for
		// 21 and confirming refills stamina to 60 and leaves 25 − 21 = 4 stones, both locally and
		// on the server.
		stamina.ShowChargeDialog(GameObject.Find("UI Root"), 30, 25);
		Host.Run(1f);
		Assert.Contains("足りません", Dialog().messageLabel_.text);
		Dialog().OnClickPositiveButton();
		Host.Run(1f);
		stamina.ShowChargeDialog(GameObject.Find("UI Root"), 21, 25, null);
		Host.Run(1f);
		Dialog().OnClickPositiveButton();
		Host.Run(1f);
		Assert.Equal("60/60", stamina.staminaLabel_.text);
		Assert.Equal(4, UserDataManager.instance.SpiritStone);
		Assert.Equal(4, Server.State["user_status"]["sstone"].GetValue<int>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GoldLackOpensTheShopWhichAnswersUnpaid()
	{
		new GameObject("UI Root");
		UserDataManager.instance.Gold = 800;
		var window = Placeholder<CmpUIGoldLackWindow>("GoldLackWindow");
		int bought = 0;
		window.successBuyDelegate_ = () => bought++;
		// A cost of 1500 with 800 held shows 700 lacking.
		window.OpenWindow(null, 1500);
		Assert.Equal(new[] { "1500", "800", "700" }, new[] { window.costLabel_.text, window.goldLabel_.text, window.lackLabel_.text });
		try
		{
			// The first pass sets the shop's static Paid to false and the second to true, so the
			// buy delegate runs only on the second pass. The finally block resets Paid for later
			// tests.
			foreach (bool paid in new[] { false, true })
			{
				CmpUIShopWindow.Paid = paid;
				window.OnClickShopButton();
				Host.Run(1f);
				CmpUIShopWindow shop = Object.FindObjectOfType<CmpUIShopWindow>();
				shop.OnClickBuyButton();
				shop.OnClickCloseButton();
				Host.Run(1f);
				Assert.Equal(paid ? 1 : 0, bought);
			}
		}
		finally
		{
			CmpUIShopWindow.Paid = false;
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void UnitInfoShowsAFriendsUnitAndOffersTheRemoval()
	{
		var window = Placeholder<CmpUnitInfoWindow>("UnitInfoWindow");
		AllInOneUnitData unit = AllInOneUnitData.Parse(MasterUnitData.Load()[3]);
		unit.lv_ = 7;
		unit.lvCap_ = 30;
		string calls = "";
		// The two delegates append to one string so that the order of the calls is checked:
		// removal, then close.
		window.delegate_ = () => calls += "closed ";
		window.friendRemoveDelegate_ = () => calls += "remove ";
		window.SetMode(CmpUnitInfoWindow.Mode.FRIEND);
		window.SetData(unit, null, null, null, new API.FriendData { userId_ = 2, userName_ = "アオイ", unit_ = unit });
		Host.Run(1f);
		Assert.Equal(CmpUIWindow.State.View, window.state_);
		Assert.Equal(new[] { "エルフの弓使い", "Lv 7/30", "亜人・" + unit.master_.subSpecies_.name_, "アオイ" },
			new[] { window.nameLabel_.text, window.levelLabel_.text, window.speciesLabel_.text, window.userNameLabel_.text });
		Assert.True(window.friendRemoveButton_.activeSelf);

		window.OnTap_FriendRemove();
		Host.Run(1f);
		Assert.Equal("remove closed ", calls);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheSameBgmAskedForDuringItsFadeOutKeepsPlaying()
	{
		SoundManager.instance.Play(SoundType.BGM, "HOME");
		SoundManager.instance.StopBGM(1f);
		Host.Run(0.5f);
		// HOME is asked for again halfway through its one-second fade out and must still be
		// playing after the fade would have ended.
		SoundManager.instance.Play(SoundType.BGM, "HOME");
		Host.Run(1f);
		Assert.True(SoundManager.instance.isPlaying(SoundType.BGM, "HOME"));
	}
}
