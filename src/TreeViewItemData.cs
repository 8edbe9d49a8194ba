/*
 * Stores one tree-view node: a name, a layer number, a parent link and a child list, each freely
 * settable, so callers must keep parents and children in step.
 */
using System.Collections.Generic;

public class TreeViewItemData
{
    private int m_currentLayer = 0;
    public int CurrentLayer
    {
        get { return m_currentLayer; }
        set { m_currentLayer = value; }
    }

    private TreeViewItemData m_parent;
    public TreeViewItemData Parent
    {
        get { return m_parent; }
        set { m_parent = value; }
    }

    private string m_name = string.Empty;
    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }

    /// <summary>
    /// Starts as an empty list for a new node.
    /// </summary>
    private List<TreeViewItemData> m_chidren = new List<TreeViewItemData>();
    public List<TreeViewItemData> Chidren
    {
        get { return m_chidren; }
        set { m_chidren = value; }
    }
}
