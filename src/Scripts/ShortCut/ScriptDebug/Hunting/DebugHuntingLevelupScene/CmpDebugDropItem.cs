/*
 * Shows one aggregated reward entry in the debug hunting level-up scene. SetData must run first:
 * it stores the aggregation, resolves the icon sprite name and display name, and sets a frame
 * sprite. ViewUpdate then writes the name and count labels, and DrowIcon draws the real icon.
 * Units draw on the 2D sprite; other reward types draw on the atlas sprite. OnClickVolumeButton
 * fills the info window with the aggregation's per-volume counters.
 */
using UnityEngine;

public class CmpDebugDropItem : MonoBehaviour
{
    public UISprite sprite_;
    public UI2DSprite sprite2d_;
    public UILabel nameLabel_;
    public UILabel valueLabel_;
    public CmpDebugVolumeInfoWindow infoWindow_;

    /// <summary>
    /// The aggregation and its reward are kept together: the reward drives icon, name and count,
    /// and the aggregation supplies the counter list for the info window.
    /// </summary>
    CmpDebugHuntingLevelupScene.RewardDataAggregation rewardDataAggregation_;
    RewardData rewardData_;
    string      spriteName_;
    string      rewardName_;

    public string GetIconSpriteName()
    {
        return spriteName_;
    }

    void OnDestroy()
    {
        rewardDataAggregation_ = null;
        rewardData_            = null;
        sprite_                = null;
        sprite2d_              = null;
        nameLabel_             = null;
        valueLabel_            = null;
        infoWindow_            = null;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetData(CmpDebugHuntingLevelupScene.RewardDataAggregation _rewardDataAggregation)
    {
        rewardDataAggregation_ = _rewardDataAggregation;
        rewardData_            = rewardDataAggregation_.rewardData_;
        
        // Fills both spriteName_ and rewardName_ by reference; DrowIcon and ViewUpdate read them
        // later.
        RewardData.GetIconName(rewardData_, ref spriteName_, ref rewardName_);

        // The unit sprite is cleared so a previous unit icon does not stay visible until DrowIcon
        // supplies a new one.
        if (sprite2d_)
        {
            sprite2d_.sprite2D = null;
        }
        
        // 枠画像表示
        GameObject iconPrefab = Singleton<ResourceLoader>.instance.GetPrefab(HuntingResultScene.UI_ATLAS_PATH);
        sprite_.atlas = iconPrefab.GetComponent<UIAtlas>( );
        sprite_.spriteName = "icon_waku";
    }

    public bool CheckData(RewardData _data)
    {
        // Two rewards match only when both type and id are equal.
        if (rewardData_.type_ == _data.type_)
        {
            if (rewardData_.id_ == _data.id_)
                return true;
        }

        return false;
    }

    public bool CheckDataUnit()
    {
        // Returns false when SetData has not run yet instead of reading a null reward.
        if (rewardData_ != null && rewardData_.type_ == RewardData.TYPE.Unit)
        {
            return true;
        }

        return false;
    }

    // データの中身が更新された時に見た目も調整する
    public void ViewUpdate()
    {
        if (nameLabel_)
        {
            nameLabel_.text = rewardName_;
        }
        
        if (valueLabel_)
        {
            // For a volume of 3 the label reads "x3".
            valueLabel_.text = string.Format("x{0}", rewardData_.volume_);
        }
    }
    
    // アイコンが変更されたタイミングで呼ぶ
    public void DrowIcon(UnityEngine.Sprite _sprite = null)
    {
        if (rewardData_ == null)
        {
            return;
        }

        if (rewardData_.type_ == RewardData.TYPE.Unit)
        {
            // The sprite comes from the caller; calling with no argument clears the unit icon.
            sprite2d_.sprite2D = _sprite;
        }
        else
        {
            if (rewardData_.type_ == RewardData.TYPE.Fitment ||
                rewardData_.type_ == RewardData.TYPE.Material)
            {
                //生産物、素材は特殊
                Singleton<MaterialIconManager>.instance.GetIconAtlas((UIAtlas _atlas) =>
                    {
                        sprite_.atlas = _atlas;
                    });
            }
            else
            {
                GameObject iconPrefab = Singleton<ResourceLoader>.instance.GetPrefab(HuntingResultScene.UI_ATLAS_PATH);
                sprite_.atlas = iconPrefab.GetComponent<UIAtlas>( );
            }
            // This runs right after GetIconAtlas is requested, so for materials the name may be
            // set before the callback assigns the atlas.
            sprite_.spriteName = spriteName_;
        }
    }
    
    public void OnClickVolumeButton()
    {
        if (infoWindow_)
        {
            infoWindow_.SetTitle(rewardName_);
            // Passes the aggregation's per-volume counters, so the window details how the total
            // volume was built up.
            infoWindow_.SetDetails(rewardDataAggregation_.volumeCounterList_);
            infoWindow_.Open();
        }
    }
}
