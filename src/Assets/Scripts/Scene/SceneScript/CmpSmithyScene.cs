/*
 * Runs the smithy screen. A per-frame state machine loads master data and the player's owned
 * materials and fitments, then shows a top menu from which four sub-screens are reached: equipment
 * creation, equipment sale, material sale and material scrapping. _Update drives SceneState, and
 * the _Loading coroutine advances it to SceneStartConnectSetup once every load has reported back.
 * Initialize then shows the top menu and fades in, and CheckTutorial may start the tutorial.
 * Public helpers expose the cached data, adjust the local copies after sales, scraps and lock
 * changes, and combine those counts with master data, the saved server time and user data to
 * answer unlock, sale-period and gold/food cap questions.
 */
using API;
using Dialog;
using Http;
using Http.AssetBundles;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Overrides CmpBaseScene's _Awake, _Start, _Update and _OnDestroy. All loading and setup flows
/// from the state machine in _Update.
/// </summary>
public class CmpSmithyScene : CmpBaseScene
{
    /// <summary>
    /// When true, failed or empty owned-data loads call DebugCreateMyMaterial or
    /// DebugCreateMyFitment instead of showing the error-and-retry dialog. As a static readonly
    /// false, the normal paths run.
    /// </summary>
    public static readonly bool DEBUG_CHECK_MODE = false;

    // --- 公開情報 ---

    public enum SceneState
    {
        /// <summary>
        /// SceneIdle starts loading on the next _Update. SceneLoading and SceneStartConnecting are
        /// wait states that _Update leaves alone until the loading coroutine or StartConnection
        /// moves them on. SceneInit runs once and hands over to SceneMain, which refreshes the gold
        /// and food displays every frame. SceneFinish has no handling.
        /// </summary>
        SceneIdle,
        SceneLoading,
        SceneStartConnectSetup,
        SceneStartConnecting,
        SceneInit,
        SceneMain,
        SceneFinish,
    }
    /// <summary>
    /// Readable from outside but written only by this class.
    /// </summary>
    public SceneState sceneState_ { get; private set; } = SceneState.SceneIdle;

    /// <summary>
    /// Wait hides the main panel. Every other value makes ChangeDrawType show exactly one
    /// sub-screen object, and OnClickBackButton chooses its action by the current value.
    /// </summary>
    public enum DrawType
    {
        Wait,
        TopMenu,
        EquipCreate,
        EquipSell,
        MaterialSell,
        MaterialScrap,
    }
    /// <summary>
    /// Assigned at the very end of ChangeDrawType, so it reflects the view most recently shown.
    /// </summary>
    public DrawType drawType_ { get; private set; } = DrawType.Wait;

    /// <summary>
    /// Timestamp from the last successful owned-data response, converted with
    /// CommonUtility.UnixToDate. A value of 0 means none has been received, and IsOpenPeriod then
    /// falls back to the local clock.
    /// </summary>
    public long nowTime_ { get; private set; } = 0;

    // --- inspecluter変数 ---
    public GameObject mainPanel_;
    /// <summary>
    /// Kept active from _Awake until Initialize(true) turns it off, so it stays up through the
    /// whole of loading.
    /// </summary>
    public GameObject sceneFilter_;
    public GameObject backButton_;
    public GameObject sceneTitle_;
    public UILabel sceneTitleLabel_;
    public GameObject frameGold_;
    public UILabel labelGoldMax_;
    public UILabel labelGoldNow_;
    public UISprite spriteGoldBar_;
    public CmpHomeStatusBar statusFoodBar_;
    /// <summary>
    /// Only the localPosition of these two anchors is used. SetActiveFrameGold and
    /// SetActiveStatusFood copy it onto the gold frame or the food bar.
    /// </summary>
    public GameObject statusRightPos_;
    public GameObject statusLeftPos_;
    public GameObject parentDialog_;
    /// <summary>
    /// Passed to Connector.LaunchError as the parent for the error-and-retry dialogs raised by the
    /// owned-data loaders.
    /// </summary>
    public GameObject parentDialogSabs_;

    /// <summary>
    /// One component per non-Wait DrawType. ChangeDrawType activates the matching one and calls its
    /// InitScene. OnClickBackButton calls its ExeBackButton before returning to the top menu.
    /// </summary>
    public CmpSmithySceneTopMenu sceneTopMenu_;
    public CmpSmithySceneEquipCreate sceneEquipCreate_;
    public CmpSmithySceneEquipSell sceneEquipSell_;
    public CmpSmithySceneMaterialSell sceneMaterialSell_;
    public CmpSmithySceneMaterialScrap sceneMaterialScrap_;

    /// <summary>
    /// Assigned in the inspector. Within this class they are only cleared in _OnDestroy.
    /// </summary>
    public CmpUISelectCreateEquipNumWindow selectCreateEquipNumWindow_;
    public CmpUICheckCreateEquipNumWindow checkCreateEquipNumWindow_;
    public CmpUISelectSellEquipNumWindow sellEquipNumWindow_;
    public CmpUICheckSellEquipNumWindow checkSellEquipNumWindow_;
    public CmpUISortEquipWindow sortEquipWindow_;
    public CmpUISelectSellMaterialNumWindow sellMaterialNumWindow_;
    public CmpUICheckSellMaterialNumWindow checkMaterialNumWindow_;
    public CmpUIOpenNewRecipeWindow openNewRecipeWindow_;
    public CmpUISelectScrapMaterialNumWindow scrapMaterialNumWindow_;
    public CmpUICheckScrapMaterialNumWindow checkScrapMaterialNumWindow_;

    // --- 内部変数 ---
    FadeManager fadeManager_ = null;
    /// <summary>
    /// Reset to false by _Awake and ReStartSmithyScene. While it is true, StartConnection returns
    /// without advancing, so the state stays at SceneStartConnecting.
    /// </summary>
    public bool isConnect_ = false;
    /// <summary>
    /// Full width of the gold bar, captured in _Awake before UpdateGoldLabel first resizes the
    /// sprite. It therefore stands for 100% of MaxGold.
    /// </summary>
    int spriteGoldBarWidth_ = 0;

    // --- 鍛冶場情報データ ---
    public Dictionary<int, MasterFitmentData> masterFitments_ = null;
    public Dictionary<int, MasterMaterialData> masterMaterials_ = null;
    /// <summary>
    /// Parsed from the server responses in _LoadMyFitment and _LoadMyMaterial, and set to null when
    /// a request fails. The count helpers that read Length directly need these to be loaded.
    /// </summary>
    public AllInOneFitmentData[] myFitment_ = null;
    public AllInOneMaterialData[] myMaterial_ = null;
    /// <summary>
    /// Indexed by (int)GameParameter values to read the fee rates used by the GetMax…Num helpers.
    /// </summary>
    public Dictionary<int, MasterGameParameter> masterGameParameter_ = null;
    /// <summary>
    /// Set from inside the MaterialIconManager callback, so it can still be null after
    /// LoadMaterialIconAtlas returns.
    /// </summary>
    public UIAtlas materialAtlas_ = null;

    // --- チュートリアル ---
    readonly string TUTORIAL_STORY_ID = "9301";

    // --- 関数 ---
    public override void _Awake()
    {
        // Must run before any call to SetDimensions shrinks the bar, or the stored width would no
        // longer be the full width.
        spriteGoldBarWidth_ = spriteGoldBar_.width;

        // Starts idle, with the filter up and the main panel hidden. The first _Update then begins
        // loading.
        sceneFilter_.SetActive(true);
        isConnect_ = false;
        sceneState_ = SceneState.SceneIdle;
        ChangeDrawType(DrawType.Wait);
        // Cached for Initialize, which uses it to fade the scene in.
        fadeManager_ = Singleton<FadeManager>.instance;
        nowTime_ = 0;
    }

    public override void _Start()
    {
        //BGM.
        PlaySceneBGM();
    }

    public override void _Update()
    {
        switch (sceneState_)
        {
            case SceneState.SceneIdle:
                // The state changes before Loading is called, so the next frame does not start a
                // second load coroutine.
                sceneState_ = SceneState.SceneLoading;
                // Passes zero values to the food bar before any user data has been shown.
                statusFoodBar_.SetData(0, 0, true);
                Loading();
                break;
            case SceneState.SceneLoading:
                break;
            case SceneState.SceneStartConnectSetup:
                // Moved on first so StartConnection runs only once. StartConnection can then
                // immediately set SceneInit.
                sceneState_ = SceneState.SceneStartConnecting;
                StartConnection();
                break;
            case SceneState.SceneStartConnecting:
                break;
            case SceneState.SceneInit:
                // Initialize shows the top menu before the state becomes SceneMain. CheckTutorial
                // runs after that, so the tutorial starts with the menu already set up.
                Initialize(true);
                sceneState_ = SceneState.SceneMain;
                CheckTutorial();
                break;
            case SceneState.SceneMain:
                // Both displays re-read the user data every frame, so gold and food changes appear
                // without any explicit refresh call.
                UpdateGoldLabel();
                UpdateStatusFood();
                break;
            case SceneState.SceneFinish:
                break;
        }
    }

    // デストラクタ.
    public override void _OnDestroy()
    {
        // Releases references to inspector objects, the fade manager, the parameter master and the
        // atlas.
        mainPanel_ = null;
        sceneFilter_ = null;
        backButton_ = null;
        sceneTitle_ = null;
        sceneTitleLabel_ = null;
        frameGold_ = null;
        labelGoldMax_ = null;
        labelGoldNow_ = null;
        spriteGoldBar_ = null;
        statusFoodBar_ = null;
        statusRightPos_ = null;
        statusLeftPos_ = null;
        parentDialog_ = null;
        parentDialogSabs_ = null;
        sceneTopMenu_ = null;
        sceneEquipCreate_ = null;
        sceneEquipSell_ = null;
        sceneMaterialSell_ = null;
        sceneMaterialScrap_ = null;
        selectCreateEquipNumWindow_ = null;
        checkCreateEquipNumWindow_ = null;
        sellEquipNumWindow_ = null;
        checkSellEquipNumWindow_ = null;
        sortEquipWindow_ = null;
        sellMaterialNumWindow_ = null;
        checkMaterialNumWindow_ = null;
        openNewRecipeWindow_ = null;
        scrapMaterialNumWindow_ = null;
        checkScrapMaterialNumWindow_ = null;

        fadeManager_ = null;

        masterGameParameter_ = null;
        materialAtlas_ = null;
    }

    // シーンのローディングを行う.
    private void Loading()
    {
        TraceLogUtility.Log("SmithyScene : Loading");
        // The work runs as a coroutine, so _Update keeps returning each frame while the state
        // stays at SceneLoading.
        StartCoroutine(_Loading());
    }

    /// <summary>
    /// Completion callback that each loader coroutine invokes once, after dismissing its loading
    /// dialog.
    /// </summary>
    public delegate void LoadEnd();
    private IEnumerator _Loading()
    {
        // Defers the actual work by one frame.
        yield return 0;

        // Counts finished loaders. Each callback adds one, and the waits below compare against the
        // running totals 3, 4 and 5.
        int res = 0;

        // UIAtlasは、native通信の開始と並行してロードする.
        LoadMaterialIconAtlas();

        // 通信だけやっちゃう、、.
        StartCoroutine(_LoadGameParameterMaster(() =>
        {
            res++;
        }));

        // マスタロード系は、native通信の開始と並行して実行.
        // 鍛冶場情報(Material).
        StartCoroutine(_LoadMaterialMaster(() =>
        {
            res++;
        }));

        // 鍛冶場情報(装備).
        StartCoroutine(_LoadFitmentMaster(() =>
        {
            res++;
        }));

        // Continues only once all three master loads have reported back.
        while (res < 3)
        {
            yield return 0;
        }

        // 自分の所持素材をロード.
        StartCoroutine(_LoadMyMaterial(() =>
        {
            res++;
        }));

        while (res < 4)
        {
            yield return 0;
        }

        // 自分の装備情報をロード.
        StartCoroutine(_LoadMyFitment(() =>
        {
            res++;
        }));
        while (res < 5)
        {
            yield return 0;
        }
        //完了したらシーンを開始する.
        sceneState_ = SceneState.SceneStartConnectSetup;
        yield return 0;
    }

    private void StartConnection()
    {
        // Leaves the state untouched while isConnect_ is set.
        if (isConnect_) return;
        sceneState_ = SceneState.SceneInit;
    }

    // 初期化する.
    // _isfade.
    // True  : フェードをON.
    // False : フェードOFF.
    public void Initialize(bool _isFade)
    {
        // The top menu is shown even when _isFade is false; only the filter and fade steps depend
        // on the flag.
        ChangeDrawType(DrawType.TopMenu);

        if (_isFade)
        {
            sceneFilter_.SetActive(false);

            // フェードインアウトがあるならこっち.
            if (fadeManager_)
            {
                if (fadeManager_.type_ == FadeManager.Type.Scene)
                {
                    fadeManager_.SceneFadeOutStart();
                }
                else
                {
                    fadeManager_.FadeStart(FadeManager.Type.FadeOut);
                }
            }
        }
    }

    private IEnumerator _LoadMaterialIconAtlas(LoadEnd _load)
    {
        ShowLoadingDialog();

        Singleton<MaterialIconManager>.instance.GetIconAtlas((UIAtlas _atlas) => 
        {
            materialAtlas_ = _atlas;
        });

        yield return 0;

        DismissLoadingDialgog();

        _load();
    }

    public void LoadMaterialIconAtlas()
    {
        // Requests the atlas only when none is cached. Because the result arrives through the
        // callback, code reading materialAtlas_ has to allow null until then.
        if (materialAtlas_ == null)
        {
            Singleton<MaterialIconManager>.instance.GetIconAtlas((UIAtlas _atlas) =>
            {
                materialAtlas_ = _atlas;
            });
        }
    }

    /// <summary>
    /// The three master loaders share one shape: show the loading dialog, load, wait frame by frame
    /// while the field is null, dismiss the dialog, then signal through _load.
    /// </summary>
    private IEnumerator _LoadGameParameterMaster(LoadEnd _load)
    {
        ShowLoadingDialog();

        masterGameParameter_ = MasterGameParameter.Load();
        while (masterGameParameter_ == null)
            yield return 0;

        DismissLoadingDialgog();

        _load();
    }

    private IEnumerator _LoadMaterialMaster(LoadEnd _load)
    {
        ShowLoadingDialog();

        masterMaterials_ = MasterMaterialData.Load();
        while (masterMaterials_ == null)
            yield return 0;

        DismissLoadingDialgog();

        _load();
    }

    private IEnumerator _LoadFitmentMaster(LoadEnd _load)
    {
        ShowLoadingDialog();

        masterFitments_ = MasterFitmentData.Load();
        while (masterFitments_ == null)
            yield return 0;

        DismissLoadingDialgog();

        _load();
    }

    public IEnumerator _LoadMyMaterial(LoadEnd _load)
    {
        // Set by the response callback or by a completed retry; the loop below polls it each
        // frame.
        bool res = false;

        ShowLoadingDialog();

        Singleton<API.Connector>.instance.GetMaterials((_res) =>
        {
            if (_res.isSuccess())
            {
                myMaterial_ = AllInOneMaterialData.Parse(_res.ReadMaterials(true));
                // Saves the server time for IsOpenPeriod. The fitment load runs afterwards and
                // overwrites this value.
                nowTime_ = _res.resultInfo_.set_time_;

                if(DEBUG_CHECK_MODE)
                {
                    if(myMaterial_ == null || myMaterial_.Length <= 0)
                    {
                        DebugCreateMyMaterial();
                    }
                }

                res = true;
            }
            else
            {
                // A failed request drops any previously cached list.
                myMaterial_ = null;

                if (!DEBUG_CHECK_MODE)
                {
                    // リトライが読み終えてから続ける
                    Singleton<Connector>.instance.LaunchError(_res, parentDialogSabs_, (DialogButtonType _type) =>
                    {
                        // Positive starts a fresh nested load whose completion sets this res. Any
                        // other button leaves res false, so both this coroutine and _Loading keep
                        // waiting. The nested run shows and dismisses its own dialog, and this
                        // outer run still dismisses its dialog and calls _load once.
                        if (_type == DialogButtonType.Positive)
                        {
                            StartCoroutine(_LoadMyMaterial(() => { res = true; }));
                        }
                    }, false);
                }
                else 
                {
                    DebugCreateMyMaterial();
                    res = true;
                }
            }
        }, false);

        while (!res)
        {
            yield return 0;
        }

        DismissLoadingDialgog();

        _load();
    }

    /// <summary>
    /// Mirrors _LoadMyMaterial for owned fitments. The same retry handling applies, and this call's
    /// nowTime_ is the one left in place after loading.
    /// </summary>
    public IEnumerator _LoadMyFitment(LoadEnd _load)
    {
        bool res = false;

        ShowLoadingDialog();

        Singleton<API.Connector>.instance.GetFitments((_res) =>
        {
            if (_res.isSuccess())
            {
                myFitment_ = AllInOneFitmentData.Parse(_res.ReadFitments(true));
                nowTime_ = _res.resultInfo_.set_time_;

                if (DEBUG_CHECK_MODE)
                {
                    if (myFitment_ == null || myFitment_.Length <= 0)
                    {
                        DebugCreateMyFitment();
                    }
                }

                res = true;
            }
            else
            {
                myFitment_ = null;

                if (!DEBUG_CHECK_MODE)
                {
                    // リトライが読み終えてから続ける
                    Singleton<Connector>.instance.LaunchError(_res, parentDialogSabs_, (DialogButtonType _type) =>
                    {
                        if (_type == DialogButtonType.Positive)
                        {
                            StartCoroutine(_LoadMyFitment(() => { res = true; }));
                        }
                    }, false);
                }
                else
                {
                    DebugCreateMyFitment();
                    res = true;
                }
            }
        });

        while (!res)
        {
            yield return 0;
        }

        DismissLoadingDialgog();

        _load();
    }

    public void ChangeDrawType(DrawType _drawType)
    {
        // Only Wait hides the main panel; every other view shows it.
        if (_drawType == DrawType.Wait)
        {
            mainPanel_.SetActive(false);
        }
        else
        {
            mainPanel_.SetActive(true);
        }

        // Everything is reset to hidden with the default title, so each case below only turns on
        // what it needs. Leaving a sub-screen therefore hides it.
        SetActiveBackButton(false);
        SetActiveSceneTitle(false);
        SetActiveFrameGold(false);
        SetActiveStatusFood(false);
        SetTextSceneTitle("鍛冶場");

        sceneTopMenu_.gameObject.SetActive(false);
        sceneEquipCreate_.gameObject.SetActive(false);
        sceneEquipSell_.gameObject.SetActive(false);
        sceneMaterialSell_.gameObject.SetActive(false);
        sceneMaterialScrap_.gameObject.SetActive(false);

        switch (_drawType)
        {
            case DrawType.TopMenu:
                SetActiveBackButton(true);
                SetActiveSceneTitle(true);

                sceneTopMenu_.gameObject.SetActive(true);

                break;
            case DrawType.EquipCreate:
                SetActiveBackButton(true);
                SetActiveSceneTitle(true);
                SetActiveFrameGold(true);
                SetTextSceneTitle("装備作成");

                sceneEquipCreate_.gameObject.SetActive(true);
                // InitScene runs after activation and is called every time the view is entered,
                // not only the first time.
                sceneEquipCreate_.InitScene();
                break;
            case DrawType.EquipSell:
                SetActiveBackButton(true);
                SetActiveSceneTitle(true);
                SetActiveFrameGold(true);
                SetTextSceneTitle("装備売却");

                sceneEquipSell_.gameObject.SetActive(true);
                sceneEquipSell_.InitScene();
                break;

            case DrawType.MaterialSell:
                SetActiveBackButton(true);
                SetActiveSceneTitle(true);
                SetActiveFrameGold(true);
                SetTextSceneTitle("素材売却");

                sceneMaterialSell_.gameObject.SetActive(true);
                sceneMaterialSell_.InitScene();
                break;

            case DrawType.MaterialScrap:
                SetActiveBackButton(true);
                SetActiveSceneTitle(true);
                // Scrapping shows the gold frame at the left anchor so the food bar can take the
                // right anchor.
                SetActiveFrameGold(true, false);
                SetActiveStatusFood(true);
                SetTextSceneTitle("素材解体");

                sceneMaterialScrap_.gameObject.SetActive(true);
                sceneMaterialScrap_.InitScene();
                break;
        }

        drawType_ = _drawType;
    }

    public void SetActiveBackButton(bool _active)
    {
        backButton_.SetActive(_active);
    }

    public void SetActiveFrameGold(bool _active, bool _right = true)
    {
        // The position is applied even when hiding, so the frame keeps the last anchor chosen.
        frameGold_.SetActive(_active);
        if (_right)
        {
            frameGold_.transform.localPosition = statusRightPos_.transform.localPosition;
        }
        else
        {
            frameGold_.transform.localPosition = statusLeftPos_.transform.localPosition;
        }
    }

    public void SetActiveStatusFood(bool _active, bool _right = true)
    {
        statusFoodBar_.gameObject.SetActive(_active);
        if (_right)
        {
            statusFoodBar_.transform.localPosition = statusRightPos_.transform.localPosition;
        }
        else
        {
            statusFoodBar_.transform.localPosition = statusLeftPos_.transform.localPosition;
        }
    }

    public void SetActiveSceneTitle(bool _active)
    {
        sceneTitle_.SetActive(_active);
    }

    public void SetTextSceneTitle(string _text)
    {
        sceneTitleLabel_.text = _text;
    }

    // ゴールドの情報を更新する.
    public void UpdateGoldLabel()
    {
        // The null checks let this per-frame call return quietly once _OnDestroy has cleared the
        // fields.
        if (labelGoldMax_ != null && labelGoldNow_ != null && spriteGoldBar_ != null)
        {
            int maxGold = Singleton<UserDataManager>.instance.MaxGold;
            int gold = Singleton<UserDataManager>.instance.Gold;
            labelGoldMax_.text = maxGold.ToString();
            labelGoldNow_.text = gold.ToString();

            float barWidth = 0;
            // The bar scales with gold over max. For example, a full width of 200 with 2500 of
            // 10000 gold gives 200*2500/10000 = 50. Zero or negative gold, or a max of 0, gives
            // width 0.
            if (maxGold > 0 && gold > 0)
            {
                barWidth = (float)spriteGoldBarWidth_ * (float)gold / (float)maxGold;
            }
            spriteGoldBar_.SetDimensions((int)barWidth, spriteGoldBar_.height);
        }
    }

    // 食事フレームの情報を更新する.
    public void UpdateStatusFood()
    {
        if (statusFoodBar_ != null)
        {
            int maxFood = Singleton<UserDataManager>.instance.MaxFood;
            int food = Singleton<UserDataManager>.instance.Food;
            statusFoodBar_.UpData(maxFood, food);
        }
    }

    public void ReStartSmithyScene()
    {
        // Returning to SceneIdle makes the next _Update rerun loading from scratch, reloading
        // master and owned data and showing the top menu again.
        isConnect_ = false;
        sceneState_ = SceneState.SceneIdle;
        ChangeDrawType(DrawType.Wait);
    }

    /// <summary>
    /// Scans all values and returns the first one whose id_ matches. Returns null when the
    /// dictionary is not loaded or nothing matches.
    /// </summary>
    public MasterFitmentData GetMasterFitmentData(int _id)
    {
        if(masterFitments_ != null)
        {
            foreach(MasterFitmentData data in masterFitments_.Values)
            {
                if(data.id_ == _id)
                {
                    return data;
                }
            }
        }

        return null;
    }
    public MasterMaterialData GetMasterMaterialData(int _id)
    {
        if (masterMaterials_ != null)
        {
            foreach (MasterMaterialData data in masterMaterials_.Values)
            {
                if (data.id_ == _id)
                {
                    return data;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the volume of the first owned fitment with this master id, or 0 if there is none.
    /// myFitment_ must be non-null. Gives the same result as GetFitmentVolume.
    /// </summary>
    public int GetFitmentNum(int _id)
    {
        for(int i=0; i<myFitment_.Length; i++)
        {
            if(myFitment_[i].master_.id_ == _id)
            {
                return myFitment_[i].volume_;
            }
        }
        return 0;
    }

    /// <summary>
    /// Changes only the local cached entry, the first one matching, and makes no request.
    /// </summary>
    public void ChangeLockStateMyFitment(int _id, bool _lock)
    {
        if (myFitment_ == null)
            return;

        foreach (AllInOneFitmentData fitment in myFitment_)
        {
            if (fitment.master_.id_ == _id)
            {
                fitment.lock_ = _lock;
                break;
            }
        }
    }

    /// <summary>
    /// Lowers the cached count and clamps it at zero. For example, a volume of 3 selling 5 leaves
    /// 0.
    /// </summary>
    public void SellMyFitment(int _fitmentId, int _sellNum)
    {
        if (myFitment_ == null)
            return;

        foreach (AllInOneFitmentData fitment in myFitment_)
        {
            if(fitment.master_.id_ == _fitmentId)
            {
                fitment.volume_ -= _sellNum;
                if (fitment.volume_ < 0)
                    fitment.volume_ = 0;

                break;
            }
        }
    }

    /// <summary>
    /// Unlike the fitment version, skips null entries and entries without master data.
    /// </summary>
    public void ChangeLockStateMyMaterial(int _id, bool _lock)
    {
        if (myMaterial_ == null)
            return;

        foreach (AllInOneMaterialData material in myMaterial_)
        {
            if (material == null || material.master_ == null)
                continue;

            if (material.master_.id_ == _id)
            {
                material.lock_ = _lock;
                break;
            }
        }
    }

    /// <summary>
    /// Selling lowers the owned volume, clamped at 0, and raises sellVolume_ and stockVolume_ by
    /// the same amount. Only stock is capped: a stock of 995 selling 10 gives 999. sellVolume_ is
    /// what IsOpenRecipe and IsDistributionOne check.
    /// </summary>
    public void SellMyMaterial(int _materialId, int _sellNum)
    {
        if (myMaterial_ == null)
            return;

        foreach (AllInOneMaterialData material in myMaterial_)
        {
            if (material == null || material.master_ == null)
                continue;

            if (material.master_.id_ == _materialId)
            {
                //所持情報を更新
                material.volume_ -= _sellNum;
                if (material.volume_ < 0)
                    material.volume_ = 0;

                //売却可能数を更新
                material.sellVolume_ += _sellNum;
                material.stockVolume_ += _sellNum;
                if (material.stockVolume_ > 999)
                {
                    material.stockVolume_ = 999;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Scrapping only lowers the owned volume, clamped at 0. Sell and stock counts are untouched.
    /// </summary>
    public void ScrapMyMaterial(int _materialId, int _scrapNum)
    {
        if (myMaterial_ == null)
            return;

        foreach (AllInOneMaterialData material in myMaterial_)
        {
            if (material == null || material.master_ == null)
                continue;

            if (material.master_.id_ == _materialId)
            {
                //所持情報を更新
                material.volume_ -= _scrapNum;
                if (material.volume_ < 0)
                    material.volume_ = 0;

                break;
            }
        }
    }

    public void UpdateOpenRecipe(int _recipeId)
    {
        StartCoroutine(_UpdateOpenRecipe(_recipeId));
    }

    private IEnumerator _UpdateOpenRecipe(int _recipeId)
    {
        yield return 0; 
    }

    /// <summary>
    /// Needs myMaterial_ to be loaded. Returns 0 when no valid entry matches the id.
    /// </summary>
    public int GetMaterialStockVolume(int _id)
    {
        for(int i=0; i<myMaterial_.Length; i++)
        {
            if(myMaterial_[i] != null && myMaterial_[i].master_ != null &&
                myMaterial_[i].master_.id_ == _id
                )
            {
                return myMaterial_[i].stockVolume_;
            }
        }
        return 0;
    }

    public int GetMaterialSellVolume(int _id)
    {
        for (int i = 0; i < myMaterial_.Length; i++)
        {
            if (myMaterial_[i] != null && myMaterial_[i].master_ != null &&
                myMaterial_[i].master_.id_ == _id
                )
            {
                return myMaterial_[i].sellVolume_;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns -1 when no owned fitment has this id. IsOpenRecipe reads that as "not recorded" and
    /// falls back to checking the unlock conditions.
    /// </summary>
    public int GetFitmentMakeFlag(int _id)
    {
        for(int i=0; i<myFitment_.Length; i++)
        {
            if(myFitment_[i].master_.id_ == _id)
            {
                return myFitment_[i].makeFlag_;
            }
        }
        return -1;
    }

    public bool IsOpenRecipe(MasterFitmentData _selectFitmentData)
    {
        bool result = false;

        // A recorded make flag decides the result on its own: 2 means locked, and any other
        // recorded value means open.
        int dbMakeFlag = GetFitmentMakeFlag(_selectFitmentData.id_);
        if (dbMakeFlag != -1)
        {
            if (dbMakeFlag == 2)
            {
                result = false;
            }
            else
            {
                result = true;
            }
        }
        else
        {
            //DBにない場合は個数チェックを行う
            result = true;
            // Every material condition must be met. For example, needing 10 sold of one material
            // with 7 sold gives false and stops the loop.
            if (_selectFitmentData.openMaterial_ != null && _selectFitmentData.openMaterial_.Length > 0)
            {
                for (int i = 0; i < _selectFitmentData.openMaterial_.Length; i++)
                {
                    int materialId = _selectFitmentData.openMaterial_[i].id_;
                    int needNum = _selectFitmentData.openMaterial_[i].num_;

                    //解放には素材の売却数を満たさないといけない
                    if (needNum > GetMaterialSellVolume(materialId))
                    {
                        result = false;
                        break;
                    }
                }
            }
            else if (_selectFitmentData.openArea_ != null && _selectFitmentData.openArea_.Length > 0)
            {
                //ユーザーの情報
                List<HuntingStage.SubHuntStage> haveHuntStages = Singleton<UserDataManager>.instance.HuntStageData;

                for (int i = 0; i < _selectFitmentData.openArea_.Length; i++)
                {
                    if (!result)
                        break;

                    int? areaId = _selectFitmentData.openArea_[i].id_;
                    if (areaId != null && haveHuntStages != null)
                    {
                        for (int j = 0; j < haveHuntStages.Count; j++)
                        {
                            if (!result)
                                break;

                            HuntingStage.SubHuntArea[] subHuntArea = haveHuntStages[j].area_;
                            if (subHuntArea != null)
                            {
                                foreach (HuntingStage.SubHuntArea area in subHuntArea)
                                {
                                    if (area != null)
                                    {
                                        if (areaId == area.id_ && area.status_ < HuntingStage.STATUS.Open)
                                        {
                                            result = false;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A fitment with no material or area condition is open.
                result = true;
            }
        }

        return result;
    }

    /// <summary>
    /// True when at least one unlock material has been sold at least once, or when there are no
    /// conditions at all. Area-gated recipes always give false.
    /// </summary>
    public bool IsDistributionOne(MasterFitmentData _selectFitmentData)
    {
        bool result = false;

        if (_selectFitmentData.openMaterial_ != null && _selectFitmentData.openMaterial_.Length > 0)
        {
            for (int i = 0; i < _selectFitmentData.openMaterial_.Length; i++)
            {
                int materialId = _selectFitmentData.openMaterial_[i].id_;

                //解放素材を一つでも売却していれば対象
                if (GetMaterialSellVolume(materialId) > 0)
                {
                    result = true;
                    break;
                }
            }
        }
        else if (_selectFitmentData.openArea_ != null && _selectFitmentData.openArea_.Length > 0)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        return result;
    }

    public bool IsOpenPeriod(MasterFitmentData _selectFitmentData)
    {
        // Uses the server time saved during loading when available, otherwise the device clock.
        DateTime nowTime = DateTime.Now;
        if(nowTime_ != 0)
        {
            nowTime = CommonUtility.UnixToDate(nowTime_);
        }
        //開始時間
        if (_selectFitmentData.recipeStartDate_ > 0)
        {
            DateTime startTime = CommonUtility.UnixToDate(_selectFitmentData.recipeStartDate_);
            if (startTime > nowTime)
            {
                return false;
            }
        }

        //終了時間
        if (_selectFitmentData.recipeEndDate_ > 0)
        {
            DateTime endTime = CommonUtility.UnixToDate(_selectFitmentData.recipeEndDate_);
            if (endTime < nowTime)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// True exactly when a non-empty makeMaterial_ list is set; ownership and unlock state play no
    /// part.
    /// </summary>
    public bool CanCreateEquip(MasterFitmentData _selectFitmentData)
    {
        //生成素材が設定されている場合は生成可能
        if(_selectFitmentData.makeMaterial_ != null && _selectFitmentData.makeMaterial_.Length > 0)
        {
            return true;
        }

        return false;
    }

    public int GetFitmentVolume(int _id)
    {
        for (int i = 0; i < myFitment_.Length; i++)
        {
            if (myFitment_[i].master_.id_ == _id)
            {
                return myFitment_[i].volume_;
            }
        }
        return 0;
    }

    public int GetMaxGoldFitmentNum(int _id, int _getGold)
    {
        //売却ゴールド計算.
        float feeRate = masterGameParameter_[(int)GameParameter.CA_fitment_fee].paramter_;
        if (feeRate <= 0.0f)
            feeRate = 0.5f;

        int totalGold = Singleton<UserDataManager>.instance.Gold + _getGold;
        int maxNum = 0;
        // Returns 0 if gold plus _getGold already reaches MaxGold, or if no owned fitment has this
        // id.
        if (totalGold < Singleton<UserDataManager>.instance.MaxGold)
        {
            foreach (AllInOneFitmentData data in myFitment_)
            {
                if (data.master_.id_ != _id)
                {
                    continue;
                }

                int unitGold = (int)((float)data.master_.price_ * feeRate);
                int add = Singleton<UserDataManager>.instance.MaxGold - totalGold;
                // Integer division floors the result. For example, price 100 at rate 0.5 gives 50
                // per unit; MaxGold 10000 with 9000 gold and _getGold 200 leaves 800 of room, so
                // 16 units.
                maxNum = add / unitGold;
                break;
            }
        }

        return maxNum;
    }

    public int GetMaxGoldMaterialNum(int _id, int _getGold)
    {
        //売却ゴールド計算.
        float feeRate = masterGameParameter_[(int)GameParameter.CA_material_fee].paramter_;
        if (feeRate <= 0.0f)
            feeRate = 0.5f;

        // Read through the static MasterGameParameter.GetParameter rather than the cached
        // dictionary, with 5 as the fallback. Materials whose type is sell-only use this rate
        // instead of the normal fee.
        float sellOnlyFeeRate = MasterGameParameter.GetParameter(GameParameter.CA_material_sale_only);
        if(sellOnlyFeeRate <= 0.0f)
        {
            sellOnlyFeeRate = 5f;
        }

        int totalGold = Singleton<UserDataManager>.instance.Gold + _getGold;
        int maxNum = 0;
        if (totalGold < Singleton<UserDataManager>.instance.MaxGold)
        {
            foreach (AllInOneMaterialData data in myMaterial_)
            {
                if (data.master_.id_ != _id)
                {
                    continue;
                }

                float rate = feeRate;
                if(data.master_.type_.sellOnly_)
                {
                    rate = sellOnlyFeeRate;
                }

                int unitGold = (int)((float)data.master_.price_ * rate);
                int add = Singleton<UserDataManager>.instance.MaxGold - totalGold;
                maxNum = add / unitGold;
                break;
            }
        }

        return maxNum;
    }

    public int GetMaxFoodMaterialNum(int _id, int _getFood)
    {
        //売却食事計算.
        float feeRate = masterGameParameter_[(int)GameParameter.CA_material_fee_food].paramter_;
        // Food uses the material's price times the food rate, which falls back to 10. For example,
        // price 3 gives 30 per unit; MaxFood 500 with 400 food and _getFood 40 leaves 60, so 2
        // units.
        if (feeRate <= 0.0f)
            feeRate = 10.0f;

        int totalFood = Singleton<UserDataManager>.instance.Food + _getFood;
        int maxNum = 0;
        if (totalFood < Singleton<UserDataManager>.instance.MaxFood)
        {
            foreach (AllInOneMaterialData data in myMaterial_)
            {
                if (data.master_.id_ != _id)
                {
                    continue;
                }

                int unitGold = (int)((float)data.master_.price_ * feeRate);
                int add = Singleton<UserDataManager>.instance.MaxFood - totalFood;
                maxNum = add / unitGold;
                break;
            }
        }

        return maxNum;
    }

    public void OnClickBackButton()
    {
        // On the top menu, back leaves for FacilityScene. In a sub-screen, back lets that
        // sub-screen clean up first, then returns to the top menu. In Wait it does nothing.
        switch(drawType_)
        {
            case DrawType.Wait:
                break;

            case DrawType.TopMenu:
                // The optional-fade flag is set before LoadLevel so that this scene change uses
                // it.
                Singleton<FadeManager>.instance.sceneFadeOutOptional_ = true;
                Singleton<FadeManager>.instance.LoadLevel("FacilityScene");
                break;

            case DrawType.EquipCreate:
                sceneEquipCreate_.ExeBackButton();
                ChangeDrawType(DrawType.TopMenu);
                break;
            case DrawType.EquipSell:
                sceneEquipSell_.ExeBackButton();
                ChangeDrawType(DrawType.TopMenu);
                break;

            case DrawType.MaterialSell:
                sceneMaterialSell_.ExeBackButton();
                ChangeDrawType(DrawType.TopMenu);
                break;

            case DrawType.MaterialScrap:
                sceneMaterialScrap_.ExeBackButton();
                ChangeDrawType(DrawType.TopMenu);
                break;
        }
    }

    // --- チュートリアル ---
    public void CheckTutorial()
    {
        // Runs the tutorial story only while the user's Smithy tutorial flag is unset.
        if (!Singleton<UserDataManager>.instance.tutorial.Smithy)
        {
            CreateTutorialAdv();
        }
    }

    // アドベンチャー起動.
    void CreateTutorialAdv()
    {
        // The adventure is created under the "UI Root" object, and its end delegate starts the
        // status update that marks the tutorial done.
        CmpAdventureMain script = AdventureCall.CallAdventure(GameObject.Find("UI Root"), TUTORIAL_STORY_ID, this);
        script.endDelegate_ = () =>
        {
            StartCoroutine(_FinishedTutorial());
        };
    }

    private IEnumerator _FinishedTutorial()
    {
        ShowLoadingDialog();
        bool isFin = false;
        // Waits for the callback whatever its result, then removes the loading dialog.
        TutorialInGameStatusUpdate(TutorialManager.InGameType.Smithy, true, (bool _result) =>
        {
            isFin = true;
        });

        while (!isFin)
        {
            yield return 0;
        }
        DismissLoadingDialgog();
    }

    private void DebugCreateMyMaterial()
    {
    }

    private void DebugCreateMyFitment()
    {
    }
}
