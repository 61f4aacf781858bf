/*
 * Runs hunting battles end to end. StartHunt opens a hunt through the API connector, passes the
 * resulting need data to HuntingScene by way of IntentManager, and waits until the first wave is
 * in battle. The tests then act on units either directly with ActAbility or through simulated UI
 * drags, and check hit points, effects, cool time and status-effect refusals. Drop and
 * DragPainting share the same drag sequence; DragPainting stops before the release so the painted
 * range can be inspected.
 */
using System.Linq;
using Battle;
using UnityEngine;
using Xunit;

public class HuntingBattleTest : GameTest
{
	/// <summary>Starts a hunt of the area with party 1 and the ability set on the server, puts its need data in the intent as
	/// the stage select does, loads the battle and waits for the first wave to be summoned.</summary>
	private static CmpHuntingScene StartHunt(int stage, int area, int abilitySet)
	{
		HuntingNeedData need = null;
		API.Connector connector = Singleton<API.Connector>.instance;
		// The response goes through CmpHuntingScene.StartConnectResult in a coroutine, the handler
		// the game itself uses, and only its data argument is kept.
		connector.StartHunting(res => connector.StartCoroutine(CmpHuntingScene.StartConnectResult(res, (ok, story, data) => need = data)), stage, area, 0, 0, abilitySet);
		// The test fails if the connector has produced no need data within five simulated seconds.
		Assert.True(Host.RunUntil(() => need != null, 5f));
		var intent = new IntentManager.Intent();
		intent.putObject(CmpHuntingStageSelectScene.INTENT_TAG_NEED_DATA, need);
		// The intent is stored before LoadScene so it is already there when the scene starts.
		IntentManager.instance.putIntent(IntentManager.INTENT_REQUEST_SCENE, intent);
		CmpHuntingScene scene = LoadScene<CmpHuntingScene>("HuntingScene");
		// isBattle_ turning true marks the first wave as summoned, and up to ten seconds are
		// allowed for it.
		Assert.True(Host.RunUntil(() => scene.cmpUnitManager_.isBattle_, 10f));
		return scene;
	}

	private static CmpBattleEnemyUnit[] Enemies(CmpHuntingScene scene)
	{
		return scene.cmpUnitManager_.unitList_.OfType<CmpBattleEnemyUnit>().ToArray();
	}

	private static GameObject SquareOf(CmpBattleUnitBase unit)
	{
		// Board squares are named Square_x_y after their grid coordinates, so a unit's square is
		// found from its current position.
		return GameObject.Find("Square_" + unit.currentPos_.x + "_" + unit.currentPos_.y);
	}

	/// <summary>Drags the icon onto the target and lets it go, as a finger does, then runs a second.</summary>
	private static void Drop(GameObject icon, GameObject target)
	{
		UICamera.Drag(icon, target);
		// One step between drag and release lets the drag be handled in a frame of its own before
		// the drop.
		Host.Step();
		UICamera.Release(icon);
		Host.Run(1f);
	}

	[Fact]
	public void LargeEnemyWalksAndAttacksThenBurstsDebrisAndFadesOutOnDeath()
	{
		CmpHuntingScene scene = StartHunt(3, 301, 0);
		CmpBattleEnemyUnit enemy = Enemies(scene).Single();
		CmpBattleUnitBase player = scene.cmpUnitManager_.playerUnit_;
		Assert.True(enemy.unitSprite_.enabled);
		// Stage 3, area 301 holds a single large enemy that starts at column 5 facing left.
		Assert.Equal((CmpBattleUnitBase.UnitSize.Large, UnitDirection.Left, 5), (enemy.unitSize_, enemy.direction_, enemy.currentPos_.x));

		// The player losing hit points shows the enemy attacked, and its x below 5 shows it walked
		// first.
		Assert.True(Host.RunUntil(() => player.status_.hp_ < player.GetMaxHP(), 30f));
		Assert.True(enemy.currentPos_.x < 5);
		Assert.Equal("竜騎士", scene.cmpActionInfo_.nameLabel_.text);

		PlayerAbility fire = new PlayerAbility(AllInOnePartyAbilityData.Parse(new[] { 1 })[0]);
		enemy.ActAbility(player, fire, false);
		// One fire ability leaves 1080 hit points, and one frame later the hit has spawned five
		// debris pieces on the large unit.
		Assert.Equal(1080f, enemy.status_.hp_);
		Host.Step();
		Assert.Equal(5, enemy.GetComponentsInChildren<CmpBreakUpBlownOff>().Length);
		// The ability is applied directly until death, without the drag UI.
		while (!enemy.IsDead())
		{
			enemy.ActAbility(player, fire, false);
		}
		Host.Run(1f);
		// One second into the death the sprite is partly transparent, and within three more
		// seconds the unit is destroyed.
		Assert.InRange(enemy.unitSprite_.color.a, 0.01f, 0.99f);
		Assert.True(Host.RunUntil(() => enemy == null, 3f));
		// 次のウェーブ
		Assert.True(Host.RunUntil(() => scene.cmpUnitManager_.isBattle_, 5f));
		Assert.Single(Enemies(scene));
		Assert.Empty(Host.Errors);
	}

	/// <summary>Drags the icon onto the target and gives the squares painted for it.</summary>
	private static GameObject[] DragPainting(GameObject icon, GameObject target)
	{
		UICamera.Drag(icon, target);
		Host.Step();
		// A square counts as painted when its colour renderer holds a sprite.
		return Object.FindObjectsOfType<CmpSquareColorManager>().Where(s => s.colorRenderer_.sprite != null).Select(s => s.gameObject).ToArray();
	}

	[Fact]
	public void DroppedAbilityPaintsItsRangeHitsTheEnemyThereAndWaitsItsCoolTime()
	{
		CmpHuntingScene scene = StartHunt(1, 101, 0);
		// Picks the enemy whose master id is 2 as the target.
		CmpBattleEnemyUnit swordsman = Enemies(scene).First(e => e.unitData_.master_.id_ == 2);
		GameObject square = SquareOf(swordsman), icon = GameObject.Find("Ability_1");
		Vector3 iconPos = icon.transform.localPosition;

		Assert.Equal(new[] { square }, DragPainting(icon, square));
		UICamera.Release(icon);
		// On release the icon snaps back to where it was before the drag.
		Assert.Equal(iconPos, icon.transform.localPosition);
		Host.Run(1f);
		// The drop brought the swordsman down to 180, and the action info names the caster and the
		// ability.
		Assert.Equal(180f, swordsman.status_.hp_);
		Assert.Equal(("冒険者", ":　炎の一撃"), (scene.cmpActionInfo_.nameLabel_.text, scene.cmpActionInfo_.infoLabel_.text));
		// The painted range is cleared once the drop is resolved.
		Assert.Null(square.GetComponent<SpriteRenderer>().sprite);

		// A second drag still paints, but the drop is refused during cool time: hit points stay at
		// 180 and the cool-time shortage sprite shows.
		Assert.Equal(new[] { square }, DragPainting(icon, square));
		UICamera.Release(icon);
		Host.Run(1f);
		Assert.Equal(180f, swordsman.status_.hp_);
		Assert.Equal("shortage_MP_COOLTIME", scene.cmpAbilityDragControll_.shortageEffect_.sprite_.sprite2D.name);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DropOffTheMapOrOfMagicWhileSilencedIsCancelled()
	{
		CmpHuntingScene scene = StartHunt(1, 101, 1);
		GameObject icon = GameObject.Find("Ability_4");
		UI2DSprite shortage = scene.cmpAbilityDragControll_.shortageEffect_.sprite_;

		// A drop on anchorRight_, off the map, is cancelled without any shortage sprite.
		Drop(icon, scene.cmpActionInfo_.anchorRight_);
		Assert.Null(shortage.sprite2D);
		// With SILENCE on the player, dropping Ability_4 on an enemy is refused with the silence
		// sprite, and no enemy loses hit points.
		scene.cmpPlayerManager_.playerUnit_.buffManager_.AddBuff(AddEffectData.TYPE.SILENCE);
		Drop(icon, SquareOf(Enemies(scene)[0]));
		Assert.Equal("shortage_SILENT_SEALED", shortage.sprite2D.name);
		Assert.All(Enemies(scene), e => Assert.Equal(e.GetMaxHP(), e.status_.hp_));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnemyIsHitLessByAQuarterOfItsEvasionOverTheHitRateDownToSeventyFivePercent()
	{
		CmpHuntingScene scene = StartHunt(1, 101, 0);
		CmpBattleEnemyUnit enemy = Enemies(scene)[0];
		CmpBattleUnitBase player = scene.cmpUnitManager_.playerUnit_;
		// Evasion 0 keeps the full 100 and evasion 40 takes 5 off; evasion 500 would go far lower
		// but stops at the 75 floor.
		Assert.Equal(new[] { 100f, 95f, 75f }, new[] { 0f, 40f, 500f }.Select(evasion =>
		{
			enemy.status_.evasion_ = evasion;
			return enemy.GetHitRate(player);
		}));
	}
}
