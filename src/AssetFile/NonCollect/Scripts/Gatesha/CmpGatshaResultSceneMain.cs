/*
 * Shows the gacha results. Loading reads the drawn presents from the "Gatsha" intent. It starts
 * the option asset, one asset per distinct unit image and the owned-unit list from the server
 * together, then waits for all of them. Each drawn unit then gets its own effect, each close
 * chaining to the next, and after the last one the grid list is built.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using API;

/// <summary>
/// ガチャ結果.
/// ガチャトップがインテント"Gatsha"の"PresentList"に置いた引いたユニットを、一体ずつ獲得演出(CmpGetNewUnit)で見せてから一覧(CmpGetUnitResultItem)にする.
/// </summary>
public class CmpGatshaResultSceneMain : CmpBaseScene
{
	/// <summary>獲得演出Prefab.</summary>
	public GameObject preGetNewUnit_;
	/// <summary>一覧の一件Prefab.</summary>
	public GameObject preResultItem_;
	public UIGrid grid_;

	private IntentManager.Intent intent_;
	private PresentData[] presents_;
	private Dictionary<int, MasterUnitData> masters_;
	private Dictionary<string, UnitAsset> unitAssets_ = new Dictionary<string, UnitAsset>();
	/// <summary>持っているユニット(マスターID).</summary>
	private HashSet<int> ownUnits_;

	public override void _Start()
	{
		StartCoroutine(_Load());
	}

	private IEnumerator _Load()
	{
		ShowLoadingDialog();
		intent_ = Singleton<IntentManager>.instance.getIntent("Gatsha");
		presents_ = (PresentData[])intent_.getObject("PresentList");
		masters_ = MasterUnitData.Load();

		// ユニット情報のコマとアイコン(CmpGetNewUnitがインテントから読む)
		UnitOptionAsset option = null;
		UnitOptionAsset.Load((UnitOptionAsset _asset) => { option = _asset; }, true);
		foreach (PresentData present in presents_)
		{
			string imgName = masters_[present.reward_.id_].imgName_;
			if (unitAssets_.ContainsKey(imgName))
			{
				continue;
			}
			// The null placeholder marks the image as pending. A later present with the same image
			// is skipped, and the wait loop keeps waiting until every callback has filled its
			// entry.
			unitAssets_[imgName] = null;
			UnitAsset.Load(imgName, (UnitAsset _asset) => {
				_asset.ReadBigSprite();
				_asset.ReadFrontSprite();
				_asset.ReadIconSprite();
				unitAssets_[imgName] = _asset;
			});
		}
		LoadOwnUnits();
		while (option == null || ownUnits_ == null || unitAssets_.ContainsValue(null))
		{
			yield return null;
		}
		intent_.putObject("PieceAssets", option);

		DismissLoadingDialgog(null);
		ShowNewUnit(0);
	}

	private void LoadOwnUnits()
	{
		Singleton<Connector>.instance.GetUnitList_server((Response _res) => {
			if (_res.isSuccess())
			{
				// Only master unit ids are kept, so owning any copy of a unit counts.
				ownUnits_ = new HashSet<int>(_res.ReadUnits(false).Select(_unit => _unit.unitId_));
			}
			else
			{
				// On failure the error dialog's button retries the request, and ownUnits_ stays
				// null, so _Load keeps waiting.
				Singleton<Connector>.instance.LaunchError(_res, uiRootObject_, (Dialog.DialogButtonType _type) => LoadOwnUnits(), false);
			}
		});
	}

	/// <summary>
	/// _index番目の獲得演出. 閉じたら次、最後の後は一覧.
	/// </summary>
	private void ShowNewUnit(int _index)
	{
		// Reaching the end, including an empty draw, switches to the list.
		if (_index >= presents_.Length)
		{
			ShowResultList();
			return;
		}
		UnitAsset asset = unitAssets_[masters_[presents_[_index].reward_.id_].imgName_];
		CmpGetNewUnit newUnit = NGUITools.AddChild(uiRootObject_, preGetNewUnit_).GetComponent<CmpGetNewUnit>();
		newUnit.finished_delegate_ = () => ShowNewUnit(_index + 1);
		newUnit.SetData(presents_[_index], asset.GetBigSprite(), asset.GetFrontSprite());
	}

	private void ShowResultList()
	{
		foreach (PresentData present in presents_)
		{
			MasterUnitData master = masters_[present.reward_.id_];
			CmpGetUnitResultItem item = NGUITools.AddChild(grid_.gameObject, preResultItem_).GetComponent<CmpGetUnitResultItem>();
			// 持っていなかったユニットは最初の一体だけNew
			item.SetData(unitAssets_[master.imgName_].GetIconSprite(), ownUnits_.Add(master.id_), present, "lea_" + ((int)master.rarity_ + 1), master);
		}
		grid_.Reposition();
	}

	/// <summary>
	/// 戻る. ガチャトップは引いたタブとページを開く. チュートリアルのガチャの後はホームへ.
	/// </summary>
	public void OnClickBackButton()
	{
		Singleton<FadeManager>.instance.LoadLevel(intent_.getBool("TutorialFlag", false) ? "HomeScene" : "GatshaScene");
	}
}
