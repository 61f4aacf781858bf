/*
 * Starts the hunting scene from the HuntingNeedData passed through the intent. _Setup waits for
 * the unit option asset, then sets up the squares, fills the ability scroll and starts the BGM. It
 * finally waits for the unit manager's Setting, so the ability icons are wired to cmpUnitManager_
 * before that setup runs.
 */
using System.Collections;
using System.Linq;
using Battle;
using UnityEngine;

/// <summary>
/// 狩りのシーンの始まり: ステージ選択がIntentで渡すHuntingNeedDataを読み、マス目とアビリティのスクロールを作り、
/// パーティと最初のウェーブの敵を置いてバトルを始める.
/// </summary>
public partial class CmpHuntingScene
{
	private static readonly string AbilityIconPrefabPath = "Prefabs/Hunting/Parts/AbilityIcon";

	public CmpSquares cmpSquares_;
	public CmpBattleUnitManager cmpUnitManager_;
	public CmpPlayerManager cmpPlayerManager_;
	public CmpAbilityDragControll cmpAbilityDragControll_;
	public CmpAbilityScrollControl cmpAbilityScrollControl_;
	public CmpActionInfo cmpActionInfo_;

	public override void _Awake()
	{
		sceneBGM_ = SoundResource.BGM_TYPE.HUNTING;
	}

	public override void _Start()
	{
		IntentManager.Intent intent = IntentManager.instance.getIntent(IntentManager.INTENT_REQUEST_SCENE);
		StartCoroutine(_Setup((HuntingNeedData)intent.getObject(CmpHuntingStageSelectScene.INTENT_TAG_NEED_DATA)));
	}

	private IEnumerator _Setup(HuntingNeedData _needData)
	{
		UnitOptionAsset option = null;
		UnitOptionAsset.Load((UnitOptionAsset _asset) => option = _asset);
		// Polls each frame until the load callback hands over a non-null asset.
		while (option == null)
		{
			yield return 0;
		}

		cmpSquares_.Setting();
		SetAbilityItem(_needData.abilityList_);
		PlaySceneBGM();
		yield return StartCoroutine(cmpUnitManager_.Setting(_needData, option));
	}

	/// <summary>使うアビリティ(パッシブでないもの)のアイコンをスクロールに並べる.</summary>
	private void SetAbilityItem(AllInOnePartyAbilityData[] _abilityList)
	{
		GameObject prefab = Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Hunting, AbilityIconPrefabPath);
		CmpUIDragDropRoot dragRoot = cmpAbilityDragControll_.GetComponent<CmpUIDragDropRoot>();
		// Only abilities whose master marks them active get an icon; passive ones are left out.
		foreach (AllInOnePartyAbilityData ability in _abilityList.Where(ability => ability.master_.isActive_))
		{
			GameObject icon = Instantiate(prefab);
			icon.name = "Ability_" + ability.master_.id_;
			// The icon is passed by ref, so the component below is read from whatever object
			// AddAbilityItem leaves in the variable.
			cmpAbilityScrollControl_.AddAbilityItem(ref icon);
			CmpAbilityDragItem item = icon.GetComponent<CmpAbilityDragItem>();
			item.abilityControl_.Setting(new PlayerAbility(ability), item, dragRoot, cmpUnitManager_);
		}
		cmpAbilityScrollControl_.SetLoop(false);
	}
}
