/*
 * Draws a string as a row of UISprite children, one per character, each picking its sprite from
 * the atlas by character. Text reuses existing children by index and creates any that are missing.
 * It sets each sprite's name and size before reading its width to move the cursor on, then shifts
 * the row for the chosen pivot. Last, it hides children left over from a longer earlier string.
 */
using System;
using UnityEngine;

public class MyActLabel : MonoBehaviour
{
    /// <summary>
    /// 图集
    /// </summary>
    public UIAtlas FontAtlas;

    /// <summary>
    /// 头字母
    /// </summary>
    public string HeadStr = String.Empty;

    /// <summary>
    /// 加号
    /// </summary>
    public string AdditionStr = String.Empty;
    /// <summary>
    /// 减号
    /// </summary>
    public string SubtractionStr = String.Empty;
    /// <summary>
    /// 冒号
    /// </summary>
    public string Colon = String.Empty;
    /// <summary>
    /// /
    /// </summary>
    public string Slash = String.Empty;

    /// <summary>
    /// 间隔
    /// </summary>
    public int Interval = 2;
    /// <summary>
    /// 枢轴
    /// </summary>
    public MyActPivot Pivot = MyActPivot.Centre;

    /// <summary>
    /// 层级
    /// </summary>
    public int depth = 5;

    /// <summary>
    /// 临时值
    /// </summary>
    public string TempValue = String.Empty;
    
    void Start()
    {
        if (!string.IsNullOrEmpty(TempValue))
        {
            Text(TempValue);
        }
    }

    /// <summary>
    /// Resolved once when the class is first used; every glyph object is moved to this layer.
    /// </summary>
    static int LAYER_UI = LayerMask.NameToLayer("UI");
    public void Text(string str)
    {
        // posX is the next glyph's left edge; maxPos ends as the left edge of the last glyph, not
        // the full row width. Widths 10, 12, 8 with Interval 2 give positions 0, 12, 26 and maxPos
        // 26.
        int posX = 0;
        int maxPos = 0;
        for (int i = 0; i < str.Length; i++)
        {
            Transform tr = null;
            UISprite sprite = null;
            if (i < transform.childCount)
            {
                tr = transform.GetChild(i);
            }

            // Children are matched to characters by index, so child i shows character i; only a
            // newly created child gets FontAtlas here, and reused ones keep the atlas they had.
            if (null == tr)
            {
                GameObject obj = new GameObject(string.Format("name{0}", i));
                tr = obj.transform;
                tr.parent = transform;

                sprite = tr.gameObject.AddComponent<UISprite>();
                sprite.atlas = FontAtlas;
            }

            if (null == sprite)
            {
                sprite = tr.GetComponent<UISprite>();
            }

            tr.gameObject.SetActive(true);
            SetSpriteName(sprite, str[i]);
            tr.localPosition = new Vector3(posX, 0, 0);
            tr.gameObject.layer = LAYER_UI;
            maxPos = posX > maxPos ? posX : maxPos;
            // Width is read after SetSpriteName, whose MakePixelPerfect has just sized the sprite
            // to the new glyph.
            posX += sprite.width + Interval;
        }

        RevisePivot(maxPos);

        for (int i = str.Length; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 修正枢轴
    /// </summary>
    /// <param name="maxPos">最大位置</param>
    private void RevisePivot(int maxPos)
    {
        if (MyActPivot.Left == Pivot)
        {
            return;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (NGUITools.GetActive(child.gameObject))
            {
                switch (Pivot)
                {
                    case MyActPivot.Centre:
                        // Integer halving: maxPos 26 shifts the glyphs by 13 to -13, -1, 13, while
                        // an odd maxPos of 25 shifts them by 12.
                        child.localPosition = new Vector3(child.localPosition.x - maxPos / 2, child.localPosition.y,
                            child.localPosition.z);
                        break;
                    // Right moves the last glyph's left edge to x 0, so with maxPos 26 the row
                    // becomes -26, -14, 0.
                    case MyActPivot.Right:
                        child.localPosition = new Vector3(child.localPosition.x - maxPos, child.localPosition.y,
                            child.localPosition.z);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 设置精灵名称
    /// </summary>
    /// <param name="sprite"></param>
    private void SetSpriteName(UISprite sprite, char str)
    {
        if (str.Equals('+'))
        {
            sprite.spriteName = AdditionStr;
        }
        else if (str.Equals('-'))
        {
            sprite.spriteName = SubtractionStr;
        }
        else if (str.Equals(':'))
        {
            sprite.spriteName = Colon;
        }
        else if (str.Equals('/'))
        {
            sprite.spriteName = Slash;
        }
        else
        {
            // Any other character picks the sprite named by the prefix plus that character, so
            // HeadStr num_ with 7 picks num_7.
            sprite.spriteName = string.Format("{0}{1}", HeadStr, str);
        }
        sprite.MakePixelPerfect();
        sprite.depth = depth;
    }


    /// <summary>
    /// Actlabel 的枢轴
    /// </summary>
    public enum MyActPivot
    {
        Left,
        Right,
        Centre,
    }
}
