/*
 * Runs the smithy's equipment creation screen, with a list of craftable equipment on the right and
 * the selected item's details and required materials on the left. InitScene registers a reload
 * callback, builds the right list, and selects the first entry through OnItemClick. OnItemClick
 * highlights the entry, stores the selection and calls UpdateLeftWindow, which fills the labels
 * and starts _UpdateLeftList to spawn one material row per required material. When
 * checkCreateEquipNumWindow_ invokes its create delegate, materials and then fitments are
 * reloaded, the list is rebuilt, and the previously clicked position is selected again. Spawned
 * rows and list entries are kept in two lists so that the Clear methods can destroy them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 装備作成画面の右側(作成装備一覧)要素
/// </summary>
public class CmpSmithySceneEquipCreate : MonoBehaviour, Dialog.DialogCallbackListener
{
    /// <summary>
    /// 装備作成画面管理クラス
    /// </summary>
    public CmpSmithyScene scene_;
    /// <summary>
    /// 左側の装備詳細親オブジェクト
    /// </summary>
    public GameObject leftWindowParent_;
    /// <summary>
    /// 画像(装備アイコン)アサインオブジェクト
    /// </summary>
	public UISprite spriteEquipIcon_;
    /// <summary>
    /// 不明なアイコンアサインオブジェクト
    /// </summary>
    public GameObject spriteEquipUnkownIcon_;
    /// <summary>
    /// 装備名アサインオブジェクト
    /// </summary>
	public UILabel labelEquipName_;
    /// <summary>
    /// 体力パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamHp_;
    /// <summary>
    /// 攻撃パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamAtk_;
    /// <summary>
    /// 防御パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamDef_;
    /// <summary>
    /// 知力パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamInt_;
    /// <summary>
    /// 回避パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamEva_;
    /// <summary>
    /// 命中パラメータアサインオブジェクト
    /// </summary>
	public UILabel labelEquipParamHit_;
    /// <summary>
    /// 装備の属性アサインオブジェクト
    /// </summary>
	public UILabel labelEquipCategory_;
    /// <summary>
    /// 装備の種類アサインオブジェクト
    /// </summary>
	public UILabel labelEquipType_;
    /// <summary>
    /// 装備の所持数アサインオブジェクト
    /// </summary>
	public UILabel labelEquipNum_;
    /// <summary>
    /// 装備の売却価格アサインオブジェクト
    /// </summary>
	public UILabel labelEquipPrice_;
    /// <summary>
    /// 作成必要素材のリスト親オブジェクト
    /// </summary>
    public GameObject objNecessaryMaterialListParent_;
    /// <summary>
    /// 作成必要素材のグリッドリストアサインオブジェクト
    /// </summary>
    public UIGrid gridNecessaryMaterialList_;
    /// <summary>
    /// 作成必要素材のスクロールビューアサインオブジェクト
    /// </summary>
    public UIScrollView scrollNecessaryMaterialList_;
    /// <summary>
    /// 作成必要素材のスクロールビューバーアサインオブジェクト
    /// </summary>
    public UIScrollBar scrollBarNecessaryMaterialList_;
    /// <summary>
    /// 装備の説明アサインオブジェクト
    /// </summary>
    public UILabel labelEquipText_;
    /// <summary>
    /// 装備リストの親オブジェクト
    /// </summary>
    public GameObject objEquipListParent_;
    /// <summary>
    /// 装備リストのグリッドアサインオブジェクト
    /// </summary>
    public UIGrid gridEquipList_;
    /// <summary>
    /// 装備リストのスクロールビューアサインオブジェクト
    /// </summary>
    public UIScrollView scrollEquipList_;
    /// <summary>
    /// 装備リストのスクロールビューバーアサインオブジェクト
    /// </summary>
    public UIScrollBar scrollBarEquipList_;
    /// <summary>
    /// 作成ボタンアサインオブジェクト
    /// </summary>
    public UIButton buttonCreate_;
    /// <summary>
    /// 配布非表示アサインオブジェクト
    /// </summary>
    public UILabel labelDistributionText_;
    /// <summary>
    /// イベントアイコンオブジェクト
    /// </summary>
    public GameObject frameEventIcon_;
    /// <summary>
    /// 選択中の装備情報
    /// </summary>
    private MasterFitmentData selectFitmentData_;
    /// <summary>
    /// 作成必要素材要素リスト
    /// </summary>
    private List<CmpNecessaryMaterialItem> necessaryMaterialItems_ = new List<CmpNecessaryMaterialItem>();
    /// <summary>
    /// 装備一覧要素リスト
    /// </summary>
    private List<CmpSelectCreateEquipItem> equipItems_ = new List<CmpSelectCreateEquipItem>();
    /// <summary>
    /// 素材レシピが開放されている状態かどうか
    /// </summary>
    private bool isOpenRecipe_;
    /// <summary>
    /// 選択中の位置
    /// </summary>
    private int lastClickPos_;
    
    /// <summary>
    /// 生成イベント
    /// </summary>
    private void Awake()
    {
    }
    
    /// <summary>
    /// 開始イベント
    /// </summary>
    private void Start()
    {
        // Both scroll views get the same drag-start handler, and using = replaces any handler
        // already assigned rather than adding to it.
        scrollNecessaryMaterialList_.onDragStarted = new UIScrollView.OnDragNotification(onDragStarted);
        scrollEquipList_.onDragStarted = new UIScrollView.OnDragNotification(onDragStarted);
    }
    
    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
    }
    
    /// <summary>
    /// 削除イベント
    /// </summary>
    private void OnDestroy()
    {
        scene_ = null;
        leftWindowParent_ = null;
        spriteEquipIcon_ = null;
        spriteEquipUnkownIcon_ = null;
        labelEquipName_ = null;
    	labelEquipParamHp_ = null;
    	labelEquipParamAtk_ = null;
    	labelEquipParamDef_ = null;
    	labelEquipParamInt_ = null;
    	labelEquipParamEva_ = null;
    	labelEquipParamHit_ = null;
    	labelEquipCategory_ = null;
    	labelEquipType_ = null;
    	labelEquipNum_ = null;
    	labelEquipPrice_ = null;
        
        // The rows must be destroyed before necessaryMaterialItems_ is nulled, because
        // ClearNecessaryMaterialItems does nothing when the list is null.
        ClearNecessaryMaterialItems();
        necessaryMaterialItems_ = null;
        objNecessaryMaterialListParent_ = null;
        gridNecessaryMaterialList_ = null;
        scrollNecessaryMaterialList_ = null;
        scrollBarNecessaryMaterialList_ = null;
        labelEquipText_ = null;
        buttonCreate_ = null;
        
        // The same order applies here: ClearEquipItems walks equipItems_, so it has to run while
        // the list still exists.
        ClearEquipItems();
        equipItems_ = null;
        objEquipListParent_ = null;
        gridEquipList_ = null;
        scrollEquipList_ = null;
        scrollBarEquipList_ = null;
        labelDistributionText_ = null;
        frameEventIcon_ = null;
    }
    
    /// <summary>
    /// 左側の装備詳細情報を更新する
    /// </summary>
    private void UpdateLeftWindow()
    {
        // The flag is reset first so that a null selection leaves it false; _UpdateLeftList reads
        // it to choose between creation materials and unlock materials.
        isOpenRecipe_ = false;
        if (selectFitmentData_ != null)
        {
            leftWindowParent_.SetActive(true);
            labelDistributionText_.gameObject.SetActive(false);
            // The recipe state decides whether the icon, name and description show real data or
            // the unknown placeholder.
            isOpenRecipe_ = scene_.IsOpenRecipe(selectFitmentData_);
            
            //アイコン設定
            if (isOpenRecipe_)
            {
                spriteEquipIcon_.gameObject.SetActive(true);
                spriteEquipIcon_.atlas = scene_.materialAtlas_;
                spriteEquipIcon_.spriteName = selectFitmentData_.imgName_;
                spriteEquipUnkownIcon_.SetActive(false);
            }
            else
            {
                spriteEquipIcon_.gameObject.SetActive(false);
                spriteEquipUnkownIcon_.SetActive(true);
            }
            
            //装備名設定
            if (isOpenRecipe_)
            {
                labelEquipName_.text = selectFitmentData_.name_;
            }
            else
            {
                // A locked recipe masks only the icon, name and description; stats, category,
                // type, owned count and price below always show real values.
                labelEquipName_.text = SmithyData.Statics.EQUIP_NAME_UNKNOWN;
            }
            
            //パラメーター設定
            labelEquipParamHp_.text = "" + selectFitmentData_.hp_;
            labelEquipParamAtk_.text = "" + selectFitmentData_.atk_;
            labelEquipParamDef_.text = "" + selectFitmentData_.def_;
            labelEquipParamInt_.text = "" + selectFitmentData_.int_;
            labelEquipParamEva_.text = "" + selectFitmentData_.eva_;
            labelEquipParamHit_.text = "" + selectFitmentData_.hit_;
            
            //装備の属性設定
            labelEquipCategory_.text = selectFitmentData_.type_.category_ == SmithyData.Statics.EQUIP_CATEGORY.WEAPON ? "武器" : "防具";
            //装備の種類設定
            labelEquipType_.text = SmithyData.Statics.GetEquipTypeName(selectFitmentData_.type_.id_);
            //装備の所持数設定
            labelEquipNum_.text = "" + scene_.GetFitmentNum(selectFitmentData_.id_);
            //装備の売却価格設定
            labelEquipPrice_.text = "" + selectFitmentData_.price_;
            
            //装備の説明設定
            if (isOpenRecipe_)
            {
                labelEquipText_.text = selectFitmentData_.description_;
            }
            else
            {
                labelEquipText_.text = SmithyData.Statics.EQUIP_NAME_UNKNOWN;
            }
            
            //イベント装備かどうか
            if (selectFitmentData_.eventFlag_ == 1)
            {
                // Only an eventFlag_ of exactly 1 shows the event frame; every other value hides
                // it.
                frameEventIcon_.SetActive(true);
            }
            else
            {
                frameEventIcon_.SetActive(false);
            }
            
            // Old material rows are destroyed and the create button is disabled before the rows
            // are rebuilt; the button comes back on only if _UpdateLeftList finds every creation
            // material in stock.
            ClearNecessaryMaterialItems();
            buttonCreate_.isEnabled = false;
            
            // res is set true on each branch before the wait loop in _UpdateLeftList, so the
            // coroutine body runs to completion inside StartCoroutine without yielding.
            UpdateLeftList();
        }
        else
        {
            // With no selection the detail panel and the distribution text are hidden, and
            // creation is disabled.
            leftWindowParent_.SetActive(false);
            buttonCreate_.isEnabled = false;
            labelDistributionText_.gameObject.SetActive(false);
        }
    }
        
    /// <summary>
    /// 左一覧を更新する
    /// </summary>
    public void UpdateLeftList()
    {
        StartCoroutine(_UpdateLeftList());
    }
    
    /// <summary>
    /// 左一覧を更新する
    /// </summary>
    /// <returns>The 左一覧を更新する.</returns>
    private IEnumerator _UpdateLeftList()
    {
        // The name, value and color are reassigned on every loop pass, so no value carries over
        // from one material row to the next.
        bool res = false;
        string setMaterialNameText = string.Empty;
        string setMaterialValueText = string.Empty;
        Color setTextColor = Color.white;
        
        if (isOpenRecipe_)
        {
            // The button starts enabled, and any one material short of stock turns it off.
            // Example: needing 3 of A with 5 owned and 2 of B with 1 owned leaves it on after A,
            // then turns it off and grays the row at B.
            buttonCreate_.isEnabled = true;
            
            if (selectFitmentData_.makeMaterial_ != null)
            {
                for (int materialCnt = 0; materialCnt < selectFitmentData_.makeMaterial_.Length; materialCnt++)
                {
                    // The result is used without a null check, so every id in makeMaterial_ must
                    // exist in the scene's material master data.
                    MasterMaterialData materialData = scene_.GetMasterMaterialData(selectFitmentData_.makeMaterial_[materialCnt].id_);
                    
                    setMaterialNameText = string.Empty + materialData.name_;
                    int stockNum = scene_.GetMaterialStockVolume(selectFitmentData_.makeMaterial_[materialCnt].id_);
                    int needNum = selectFitmentData_.makeMaterial_[materialCnt].num_;
                    if (stockNum < needNum)
                    {
                        buttonCreate_.isEnabled = false;
                        setTextColor = Color.gray;
                        // The distribution text is shown as soon as any row is short, and nothing
                        // in this loop hides it again.
                        labelDistributionText_.gameObject.SetActive(true);
                    }
                    else
                    {
                        setTextColor = Color.white;
                    }
                    
                    // NECESSARY_MATERIAL_VALUE receives the owned count as argument 0 and the
                    // required count as argument 1.
                    setMaterialValueText = string.Format(SmithyData.Statics.NECESSARY_MATERIAL_VALUE, stockNum, needNum);
                    
                    // Each row is instantiated from the prefab and placed under the list parent
                    // with zero local position and unit scale; the grid Reposition at the end lays
                    // the rows out.
                    GameObject materialItem = (GameObject)Instantiate(Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpNecessaryMaterialItem.PrefabPath), Vector3.zero, Quaternion.identity);
                    materialItem.transform.parent = objNecessaryMaterialListParent_.transform;
                    materialItem.transform.localPosition = Vector3.zero;
                    materialItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    // The suffix is the current row count padded to four digits, so the third row
                    // becomes NecessaryMaterialItem_0002.
                    materialItem.transform.name = "NecessaryMaterialItem_" + string.Format("{0:0000}", necessaryMaterialItems_.Count);
                    CmpNecessaryMaterialItem itemData = materialItem.GetComponent<CmpNecessaryMaterialItem>();
                    // A row is filled and recorded in necessaryMaterialItems_ only when the prefab
                    // carries the component; ClearNecessaryMaterialItems destroys rows through
                    // that list.
                    if (itemData)
                    {
                        itemData.SetData(setMaterialNameText, setMaterialValueText, setTextColor);
                        necessaryMaterialItems_.Add(itemData);
                    }
                }
            }
            else
            {
                // A recipe with no creation material array cannot be created, even though it is
                // open.
                buttonCreate_.isEnabled = false;
            }
            res = true;
        }
        else
        {
            // For a locked recipe the rows list the unlock materials, compared against
            // GetMaterialSellVolume instead of stock. Shortages gray the row and show the
            // distribution text.
            if (selectFitmentData_.openMaterial_ != null)
            {
                for (int materialCnt = 0; materialCnt < selectFitmentData_.openMaterial_.Length; materialCnt++)
                {
                    MasterMaterialData materialData = scene_.GetMasterMaterialData(selectFitmentData_.openMaterial_[materialCnt].id_);
                    
                    setMaterialNameText = string.Empty + materialData.name_;
                    int sellNum = scene_.GetMaterialSellVolume(selectFitmentData_.openMaterial_[materialCnt].id_);
                    int needNum = selectFitmentData_.openMaterial_[materialCnt].num_;
                    if (sellNum < needNum)
                    {
                        setTextColor = Color.gray;
                        labelDistributionText_.gameObject.SetActive(true);
                    }
                    else
                    {
                        setTextColor = Color.white;
                    }
                    
                    setMaterialValueText = string.Format(SmithyData.Statics.NECESSARY_MATERIAL_VALUE, sellNum, needNum);
                    
                    GameObject materialItem = (GameObject)Instantiate(Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpNecessaryMaterialItem.PrefabPath), Vector3.zero, Quaternion.identity);
                    materialItem.transform.parent = objNecessaryMaterialListParent_.transform;
                    materialItem.transform.localPosition = Vector3.zero;
                    materialItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    materialItem.transform.name = "NecessaryMaterialItem_" + string.Format("{0:0000}", necessaryMaterialItems_.Count);
                    CmpNecessaryMaterialItem itemData = materialItem.GetComponent<CmpNecessaryMaterialItem>();
                    if (itemData)
                    {
                        itemData.SetData(setMaterialNameText, setMaterialValueText, setTextColor);
                        necessaryMaterialItems_.Add(itemData);
                    }
                }
            }
            // Creation stays disabled for a locked recipe whatever the unlock material counts are.
            buttonCreate_.isEnabled = false;
            res = true;
        }
        
        // res is already true on both branches, so this loop never yields.
        while (!res)
        {
            yield return 0;
        }
        
        // The scroll bar is reset to the start, and the grid is re-enabled and repositioned so the
        // new rows are laid out.
        scrollBarNecessaryMaterialList_.value = 0f;
        gridNecessaryMaterialList_.enabled = true;
        gridNecessaryMaterialList_.Reposition();
    }
    
    /// <summary>
    /// クリックした要素の説明を表示する
    /// </summary>
    /// <param name="_selectFitmentData">クリックした装備.</param>
    public void SetSelectFitmentData(MasterFitmentData _selectFitmentData)
    {
        // Passing null makes UpdateLeftWindow hide the detail panel.
        selectFitmentData_ = _selectFitmentData;
        UpdateLeftWindow();
    }
    
    /// <summary>
    /// 初期化
    /// </summary>
    public void InitScene()
    {
        // The delegate starts the reload chain: materials, then fitments, then a rebuild of the
        // list.
        scene_.checkCreateEquipNumWindow_.createDelegate_ = RestartSceneForCreateEquip;
        
        // The list coroutine finishes without yielding, so equipItems_ is already filled when it
        // is checked below.
        UpdateRightList();
        
        if (equipItems_ != null && equipItems_.Count > 0)
        {
            // The first entry is selected by default, and lastClickPos_ is set to 0.
            OnItemClick(equipItems_[0].fitmentData_, 0);
        }
        else
        {
            SetSelectFitmentData(null);
        }
    }
    
    /// <summary>
    /// 作成のためにシーンを再開する
    /// </summary>
    private void RestartSceneForCreateEquip()
    {
        // Each reload step is passed the next step as its completion callback, so fitments load
        // only after materials finish.
        StartCoroutine(scene_._LoadMyMaterial(RestartSceneForCreateEquip_));
    }
    
    /// <summary>
    /// 作成のためにシーンを再開する
    /// </summary>
    private void RestartSceneForCreateEquip_()
    {
        // RestartSceneNext runs only after the fitment reload reports completion.
        StartCoroutine(scene_._LoadMyFitment(RestartSceneNext));
    }
    
    /// <summary>
    /// くりえーとの続きの処理
    /// </summary>
    private void RestartSceneNext()
    {
        // Old entries are destroyed first; UpdateRightList only appends, so skipping this would
        // duplicate every entry.
        ClearEquipItems();
        
        UpdateRightList();

        if (equipItems_ != null && equipItems_.Count > 0)
        {
            // lastClickPos_ is used directly as an index, so it relies on the rebuilt list holding
            // at least lastClickPos_ + 1 entries.
            OnItemClick(equipItems_[lastClickPos_].fitmentData_, lastClickPos_);
        }
        else
        {
            SetSelectFitmentData(null);
        }
    }
    
    /// <summary>
    /// 右一覧を更新する
    /// </summary>
    public void UpdateRightList()
    {
        StartCoroutine(_UpdateRightList());
    }
    
    /// <summary>
    /// 右一覧を更新する
    /// </summary>
    /// <returns>The 右一覧を更新する.</returns>
    private IEnumerator _UpdateRightList()
    {
        bool res = false;
        
        if (scene_.masterFitments_ != null)
        {
            // The master dictionary values are copied into an array and sorted with Sort_Num, so
            // list order follows that comparer and not dictionary order.
            MasterFitmentData[] recipeList = new MasterFitmentData[scene_.masterFitments_.Values.Count];
            scene_.masterFitments_.Values.CopyTo(recipeList, 0);
            System.Array.Sort(recipeList, new SmithyData.SortRecipeList.Sort_Num());
            
            foreach (MasterFitmentData fitment in recipeList)
            {
                // An entry must pass CanCreateEquip. After that, a locked recipe also needs
                // IsDistributionOne and an opened one needs IsOpenPeriod.
                bool isAddList = scene_.CanCreateEquip(fitment);
                if (!isAddList)
                {
                    continue;
                }
                
                // enoughMaterial stays true for recipes that have no creation material array.
                bool enoughMaterial = true;
                bool isOpend = scene_.IsOpenRecipe(fitment);
                
                if (!isOpend)
                {
                    isAddList = scene_.IsDistributionOne(fitment);
                }
                else
                {
                    isAddList = scene_.IsOpenPeriod(fitment);
                }
                
                if (!isAddList)
                {
                    continue;
                }
                
                // List entries are spawned and parented the same way as material rows, with a
                // four-digit index in their names.
                GameObject equipItem = (GameObject)Instantiate(Singleton<ResourceLoader>.instance.LoadPrefab(RCATEGORY.Default, CmpSelectCreateEquipItem.PrefabPath), Vector3.zero, Quaternion.identity);
                equipItem.transform.parent = objEquipListParent_.transform;
                equipItem.transform.localPosition = Vector3.zero;
                equipItem.transform.localScale = new Vector3(1f, 1f, 1f);
                equipItem.transform.name = "CreateEquipItem_" + string.Format("{0:0000}", equipItems_.Count);
                CmpSelectCreateEquipItem itemData = equipItem.GetComponent<CmpSelectCreateEquipItem>();
                if (itemData)
                {
                    if (fitment.makeMaterial_ != null)
                    {
                        for (int materialCnt = 0; materialCnt < fitment.makeMaterial_.Length; materialCnt++)
                        {
                            int stockNum = scene_.GetMaterialStockVolume(fitment.makeMaterial_[materialCnt].id_);
                            int needNum = fitment.makeMaterial_[materialCnt].num_;
                            // One short material is enough to mark the entry as lacking materials,
                            // so the loop stops at the first one.
                            if (stockNum < needNum)
                            {
                                enoughMaterial = false;
                                break;
                            }
                        }
                    }
                    
                    // The index passed is the entry's position in equipItems_, which comes back to
                    // OnItemClick as _position, so click positions always match list indices.
                    itemData.SetData(fitment, equipItems_.Count, enoughMaterial, isOpend);
                    // Each entry calls OnItemClick with its fitment data and index when clicked.
                    itemData.clickDelegate_ = OnItemClick;
                    equipItems_.Add(itemData);
                }
            }
            
            // The scroll bar is reset to the start, and the grid is repositioned after all entries
            // are added.
            scrollBarEquipList_.value = 0f;
            gridEquipList_.enabled = true;
            gridEquipList_.Reposition();
            res = true;
        }
        else
        {
            res = true;
        }
        
        while (!res)
        {
            yield return 0;
        }
    }
    
    /// <summary>
    /// 作成必要素材要素を全て削除する
    /// </summary>
    public void ClearNecessaryMaterialItems()
    {
        // The null check covers calls after OnDestroy has nulled the list.
        if (necessaryMaterialItems_ != null)
        {
            foreach (CmpNecessaryMaterialItem obj in necessaryMaterialItems_)
            {
                // Rows already destroyed elsewhere compare equal to null under Unity's object
                // equality, so they are skipped.
                if (obj != null)
                {
                    Destroy(obj.gameObject);
                }
            }
            // The list is emptied after destroying, so later row names restart from index 0000.
            necessaryMaterialItems_.Clear();
        }
    }
    
    /// <summary>
    /// 装備一覧要素を全て削除する
    /// </summary>
    public void ClearEquipItems()
    {
        // The null check covers calls after OnDestroy has nulled the list.
        if (equipItems_ != null)
        {
            foreach (CmpSelectCreateEquipItem obj in equipItems_)
            {
                if (obj != null)
                {
                    Destroy(obj.gameObject);
                }
            }
            // The list is emptied so that rebuilt entries get indices starting from 0.
            equipItems_.Clear();
        }
    }
    
    /// <summary>
    /// 戻るボタンが押された
    /// </summary>
    public void ExeBackButton()
    {
        // Only the right-hand entries are cleared; material rows and the stored selection are left
        // as they are.
        ClearEquipItems();
    }
    
    /// <summary>
    /// アイテムをクリックした
    /// </summary>
    /// <param name="_fitmentData">装備データ.</param>
    /// <param name="_position">クリックしたときの位置(リスト内)</param>
    private void OnItemClick(MasterFitmentData _fitmentData, int _position)
    {
        // The entry whose index equals _position is selected and every other entry is deselected;
        // an out-of-range position deselects them all.
        for (int cnt = 0; cnt < equipItems_.Count; cnt++)
        {
            if (_position != cnt)
            {
                equipItems_[cnt].SetSelect(false);
            }
            else
            {
                equipItems_[cnt].SetSelect(true);
            }
        }
        SetSelectFitmentData(_fitmentData);
        // The position is stored so that RestartSceneNext can select the same entry after the list
        // is rebuilt.
        lastClickPos_ = _position;
    }
    
    #region Dialog.DialogCallbackListener members
    /// <summary>
    /// ダイアログから戻り値が帰ってきた。
    /// </summary>
    /// <param name="_id">ダイアログID.</param>
    /// <param name="_type">押されたボタンの種類.</param>
    public bool OnClickDialog(int _id, Dialog.DialogButtonType _type)
    {
        // Every dialog id and button type returns true.
        return true;
    }
    
    /// <summary>
    /// ダイアログが解除された時のコールバック
    /// </summary>
    public void OnDismissDialog(int _id)
    {
    }
    #endregion

    /// <summary>
    /// ドラッグが開始された時のイベント
    /// </summary>
    private void onDragStarted()
    {
    }

    /// <summary>
    /// 作成ボタン押下イベント
    /// </summary>
    public void OnClickButtonCreate()
    {
        // Nothing happens when no equipment is selected.
        if (selectFitmentData_ != null)
        {
            // The count from GetFitmentVolume is passed to selectCreateEquipNumWindow_ together
            // with the selected equipment.
            int fitmentCount = scene_.GetFitmentVolume(selectFitmentData_.id_);
            
            scene_.selectCreateEquipNumWindow_.OpenWindow(selectFitmentData_, fitmentCount);
        }
    }
}
