/*
 * Runs a hunting battle's units on the square grid. Setting is a coroutine that loads each unit's
 * image, places the party from the deck and then starts the first wave. StartWave creates that
 * wave's enemies hidden on free enemy-side squares and summons them one at a time. It sets
 * isBattle_ only after every summon ends. Each frame, Update removes units whose death sequence
 * has finished. While isBattle_ is set, it also checks for a loss or a cleared wave, then starts
 * the next wave or ends the battle. assetList_ caches loaded assets by image name, and cmpSquares_
 * records which unit stands on each square.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// バトルのユニット. パーティをデッキのセル順にパーティ側の3x3へ、ウェーブの敵を敵側の空いたマスへ置く.
	/// 敵が召喚されるとバトルが進み、ウェーブの敵が全て倒れると次のウェーブ、最後のウェーブの後かプレイヤーが倒れると終わる.
	/// 無限ダンジョンは、終わった階と倒した敵の数を送って結果画面へ行く.
	/// </summary>
	public class CmpBattleUnitManager : MonoBehaviour
	{
		private static readonly string PartyPrefabPath = "Prefabs/Hunting/UnitParty/UnitParty";
		private static readonly string EnemyPrefabPath = "Prefabs/Hunting/UnitEnemy/UnitEnemy";
		// パーティ側の3x3の中心
		private static readonly SquaresPosition PartyAreaPos = new SquaresPosition(1, 2);
		// 敵を置く一番左の列
		private const int EnemyAreaX = 5;
		// 敵を一体ずつ召喚する間隔(秒)
		private const float SummonInterval = 0.3f;

		public CmpSquares cmpSquares_;
		public CmpPlayerManager cmpPlayerManager_;
		public CmpActionInfo cmpActionInfo_;

		public CmpBattleUnitBase playerUnit_ { get; private set; }
		/// <summary>ユニットが行動できる(召喚が済み、ウェーブが残っている)</summary>
		public bool isBattle_ { get; private set; }
		public readonly List<CmpBattleUnitBase> unitList_ = new List<CmpBattleUnitBase>();

		private HuntingNeedData needData_;
		private JsonData[] waveList_;
		/// <summary>
		/// Index of the current wave; after the last wave is cleared it equals waveList_.Length.
		/// </summary>
		private int waveIndex_;
		// 召喚した敵の数
		private int enemyCount_;
		private UnitOptionAsset optionAsset_;
		/// <summary>
		/// Shared by every unit with the same image name; only LoadAsset adds to it.
		/// </summary>
		private readonly Dictionary<string, UnitAsset> assetList_ = new Dictionary<string, UnitAsset>();

		/// <summary>パーティを置き、最初のウェーブを召喚する.</summary>
		public IEnumerator Setting(HuntingNeedData _needData, UnitOptionAsset _option)
		{
			optionAsset_ = _option;
			needData_ = _needData;
			waveList_ = _needData.waveList_;
			AllInOneUnitData[] cells = _needData.deck_.allInOneUnits_;
			for (int i = 0; i < cells.Length; i++)
			{
				// Empty deck cells are skipped, and their squares stay free.
				if (cells[i] == null)
				{
					continue;
				}
				// The asset must be loaded before CreateUnit, which looks it up by image name.
				yield return StartCoroutine(LoadAsset(cells[i].master_.imgName_));
				// Cell i maps to column i % 3 and row 3 - i / 3: cell 0 goes to (0,3), cell 4 to
				// (1,2), the area center, and cell 8 to (2,1).
				CmpBattlePartyUnit unit = CreateUnit<CmpBattlePartyUnit>(PartyPrefabPath, UnitType.Party, cells[i], new UnitStatus(cells[i].master_.id_), new SquaresPosition(i % 3, 3 - i / 3));
				// The player's cell becomes playerUnit_, and its death loses the battle.
				if (cells[i].IsPlayer())
				{
					playerUnit_ = unit;
					cmpPlayerManager_.playerUnit_ = unit;
				}
			}
			// The first wave starts only after the whole party is placed.
			yield return StartCoroutine(StartWave());
		}

		public Vector2 GetSquareSize()
		{
			return cmpSquares_.GetSquareSize();
		}

		public SquaresPosition GetPartyAreaPos()
		{
			return PartyAreaPos;
		}

		/// <summary>空いていれば_unitを_posへ動かす.</summary>
		public bool MoveUnit(CmpBattleUnitBase _unit, SquaresPosition _pos)
		{
			// Squares held by the unit itself count as free, so it can move onto squares it
			// already partly covers.
			if (!CheckFree(_unit, _pos, _unit.GetSquareCount()))
			{
				return false;
			}
			// The old squares are cleared before the new ones are marked, so any overlap with the
			// old spot ends up marked.
			cmpSquares_.SetStayUnit(_unit, false);
			_unit.currentPos_ = _pos;
			cmpSquares_.SetStayUnit(_unit, true);
			_unit.SettingPosition();
			LogPosition(_unit);
			return true;
		}

		/// <summary>行動したユニットとアビリティの名前を出す.</summary>
		public void ShowActionInfo(CmpBattleUnitBase _unit, UnitAbility _ability)
		{
			cmpActionInfo_.SetActionInfo(_unit.unitData_.master_.name_, _ability.data_.name_);
		}

		private void Update()
		{
			// ToList copies the matches, so units can be removed from unitList_ inside the loop.
			// Squares are freed only here, at Finish, so a fading unit still occupies its squares.
			foreach (CmpBattleUnitBase unit in unitList_.Where(unit => unit.deathState_ == CmpBattleUnitBase.DeathState.Finish).ToList())
			{
				cmpSquares_.SetStayUnit(unit, false);
				unitList_.Remove(unit);
				Destroy(unit.gameObject);
			}
			// Skipped while a wave is being summoned, when there may be no enemies yet and the
			// wave would look cleared.
			if (!isBattle_)
			{
				return;
			}
			bool isLose = playerUnit_.IsDead();
			// Party units are ignored, so a wave with no living enemy counts as cleared. A player
			// loss is tested first and takes priority over a clear.
			if (isLose || unitList_.All(unit => unit.unitType_ != UnitType.Enemy || unit.IsDead()))
			{
				// Cleared first so that this block runs once per wave end.
				isBattle_ = false;
				// Because && stops when isLose is true, the wave index is incremented only on a
				// clear.
				if (!isLose && ++waveIndex_ < waveList_.Length)
				{
					StartCoroutine(StartWave());
					return;
				}
				TraceLogUtility.Log(isLose ? "狩り: 全滅" : "狩り: 全てのウェーブを倒した");
				foreach (CmpBattleUnitBase unit in unitList_)
				{
					unit.FinishBattle();
				}
				if (needData_.stageData_.master_.stageType_ == MasterHuntingStageData.StageType.EndlessDungeon)
				{
					// The score is the enemies summoned over all waves minus those still alive; 12
					// summoned with 2 alive gives 10.
					HuntingGameManager.instance.EndlessDungeonEnemyScore = enemyCount_ - unitList_.Count(unit => unit.unitType_ == UnitType.Enemy && !unit.IsDead());
					// Reports the wave reached, counted from 1: losing on index 1 sends 2, and
					// clearing all 3 waves sends 3, because waveIndex_ was already advanced to 3.
					CmpHuntingStageSelectScene.SetData_EndlessResult(isLose ? waveIndex_ + 1 : waveIndex_, needData_.areaData_.id_);
				}
			}
		}

		private IEnumerator StartWave()
		{
			TraceLogUtility.Log(string.Format("狩り: ウェーブ {0}/{1}", waveIndex_ + 1, waveList_.Length));
			List<CmpBattleEnemyUnit> enemies = new List<CmpBattleEnemyUnit>();
			foreach (ParserHuntingStage.Enemy enemy in ParserHuntingStage.ParseWave(waveList_[waveIndex_]))
			{
				// Enemy data comes from the unit master by id, with the wave's level applied.
				AllInOneUnitData data = AllInOneUnitData.Parse(MasterUnitData.Load()[enemy.unitId_]);
				data.lv_ = enemy.lv_;
				yield return StartCoroutine(LoadAsset(data.master_.imgName_));
				UnitStatus status = new UnitStatus(enemy.unitId_);
				// A large enemy needs a free 2x2 block.
				CmpBattleEnemyUnit unit = CreateUnit<CmpBattleEnemyUnit>(EnemyPrefabPath, UnitType.Enemy, data, status, FindEnemyPos(status.size_ == CmpBattleUnitBase.UnitSize.Large ? 2 : 1));
				unit.baseData_ = enemy;
				// Created hidden; summoning later shows them.
				unit.SetVisibleUnit(false);
				unit.SettingSummonEffect();
				enemies.Add(unit);
			}
			// Counted before summoning, so the endless dungeon score includes this wave.
			enemyCount_ += enemies.Count;
			foreach (CmpBattleEnemyUnit enemy in enemies)
			{
				enemy.StartSummon();
				// Summons start 0.3 s apart; with four enemies, the last one starts 0.9 s after
				// the first.
				yield return new WaitForSeconds(SummonInterval);
			}
			// Waits frame by frame until no enemy is still summoning, then lets the battle run.
			while (enemies.Any(enemy => enemy.isSummon_))
			{
				yield return 0;
			}
			isBattle_ = true;
		}

		private IEnumerator LoadAsset(string _imgName)
		{
			// An image that is already cached returns at once, so repeated units are not loaded
			// again.
			if (assetList_.ContainsKey(_imgName))
			{
				yield break;
			}
			UnitAsset asset = null;
			// The callback sets asset, and the loop below checks it every frame until it arrives.
			UnitAsset.Load(_imgName, (UnitAsset _asset) => asset = _asset);
			while (asset == null)
			{
				yield return 0;
			}
			asset.ReadFrontSprite();
			asset.ReadPieceSprite();
			assetList_[_imgName] = asset;
		}

		private T CreateUnit<T>(string _prefabPath, UnitType _type, AllInOneUnitData _data, UnitStatus _status, SquaresPosition _pos) where T : CmpBattleUnitBase
		{
			// Created under the squares object, so its local position matches the grid.
			GameObject obj = Instantiate(Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Hunting, _prefabPath), cmpSquares_.transform);
			// The name joins the side, the master id and the list size at creation; it starts each
			// of this unit's log lines.
			obj.name = _type + "_" + _data.master_.id_ + "_" + unitList_.Count;
			T unit = obj.GetComponent<T>();
			// The unit is initialized before it is listed and its squares marked, so it is ready
			// when Update first sees it.
			unit.Initialize(this, _type, _data, _status, _pos, assetList_[_data.master_.imgName_], optionAsset_);
			unitList_.Add(unit);
			cmpSquares_.SetStayUnit(unit, true);
			LogPosition(unit);
			return unit;
		}

		private static void LogPosition(CmpBattleUnitBase _unit)
		{
			TraceLogUtility.Log(string.Format("{0}: ({1},{2}) {3}", _unit.name, _unit.currentPos_.x, _unit.currentPos_.y, _unit.direction_));
		}

		// 敵側で、一辺_countマスの空いた所(左の列から)
		private SquaresPosition FindEnemyPos(int _count)
		{
			// Scans columns from EnemyAreaX to the right and rows from 0 upward, and returns the
			// first free block; the result is null when no block fits.
			for (int x = EnemyAreaX; x < CmpSquares.Width; x++)
			{
				for (int y = 0; y < CmpSquares.Height; y++)
				{
					SquaresPosition pos = new SquaresPosition(x, y);
					if (CheckFree(null, pos, _count))
					{
						return pos;
					}
				}
			}
			return null;
		}

		// _posから一辺_countマスが盤の中で、_unitの他に誰もいないか
		private bool CheckFree(CmpBattleUnitBase _unit, SquaresPosition _pos, int _count)
		{
			for (int x = 0; x < _count; x++)
			{
				for (int y = 0; y < _count; y++)
				{
					SquareStayInfo info = cmpSquares_.GetSquareInfo(new SquaresPosition(_pos.x + x, _pos.y + y));
					// A null square info counts as blocked, so a block must lie fully inside the
					// board; for example, a 2x2 block starting in the last column fails.
					if (info == null || (info.currentUnit_ != null && info.currentUnit_ != _unit))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
