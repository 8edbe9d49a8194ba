using System;
using System.Collections.Generic;
using UnityEngine;

public class GameItemAtlasSelect : MonoBehaviour
{
    /// <summary>
    /// 装备Atlas
    /// </summary>
    public UIAtlas EquipAtlas;

    /// <summary>
    /// 宝石Atlas
    /// </summary>
    public UIAtlas GemAtlas;

    /// <summary>
    /// 其它Atlas
    /// </summary>
    public UIAtlas OtherAtlas;

    /// <summary>
    /// 神石Atlas
    /// </summary>
    public UIAtlas GodAtlas;

    /// <summary>
    /// 符文Atlas
    /// </summary>
    public UIAtlas RuneAtlas;

    /// <summary>
    /// 扩展类型
    /// </summary>
    public List<string> ExpandType;

    /// <summary>
    /// 扩展图集
    /// </summary>
    public List<UIAtlas> ExpandAtlas;

    /// <summary>
    /// 设置图集
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="itemType"></param>
    public void SetItemAtlas(int itemId,  string itemType)
    {
        // Without a UISprite on this object, or with a null or empty itemType, the atlas is left
        // as it was.
        var uiSprite = gameObject.GetComponent<UISprite>();
        if (null == uiSprite)
        {
            return;
        }

        if (!string.IsNullOrEmpty(itemType))
        {
            // When EquipAtlas is unset, these codes fall through to the checks below and end at
            // the expand list or OtherAtlas. The same happens for 2020 without GemAtlas and for
            // 2070/4000 and 6010/6020/6030 without GodAtlas.
            if (itemType.Equals("2010") || itemType.Equals("2090"))
            {
                if (null != EquipAtlas)
                {
                    uiSprite.atlas = EquipAtlas;
                    return;
                }
            }

            if (itemType.Equals("2020") && null != GemAtlas)
            {
                uiSprite.atlas = GemAtlas;
            }
            else
            {
                if (itemType.Equals("2070") || itemType.Equals("4000"))
                {
                    if (null != GodAtlas)
                    {
                        uiSprite.atlas = GodAtlas;
                        return;
                    }
                }

                if ((itemType.Equals("6010") || itemType.Equals("6020") || itemType.Equals("6030")) && null != GodAtlas)
                {
                    uiSprite.atlas = GodAtlas;
                }
                else if (itemType.Equals("2100") && RuneAtlas != null)
                {
                    uiSprite.atlas = RuneAtlas;
                }
                else if (ExpandType.Contains(itemType))
                {
                    int index = ExpandType.IndexOf(itemType);
                    if (ExpandAtlas.Count > index)
                    {
                        uiSprite.atlas = ExpandAtlas[index];
                    }
                }
                else
                {
                    // Unknown codes get OtherAtlas; if it is unset, the previous atlas stays.
                    if (null != OtherAtlas)
                    {
                        uiSprite.atlas = OtherAtlas;
                    }
                }
            }
        }
    }
}
