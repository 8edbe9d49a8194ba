/*
 * Keeps animation controller records by name, each with a path and the names of the resources it
 * depends on.
 */
using System.Collections.Generic;

public class AnimControllerData
{
    public Dictionary<string, AnimControllerResourceData> m_aniControllerDatas = new Dictionary<string, AnimControllerResourceData>();        //字典所有的动画控制器数据

    public AnimControllerData()
    {

    }

    public void Clear()
    {
        m_aniControllerDatas.Clear();
    }

    /// <summary>
    /// ContainsKey is checked before indexing, so an absent name yields null instead of a
    /// KeyNotFoundException.
    /// </summary>
    public AnimControllerResourceData GetData(string name)
    {
        if (m_aniControllerDatas.ContainsKey(name))
        {
            return m_aniControllerDatas[name];
        }
        else
        {
            return null;
        }
    }
};

//一个动画控制器所依赖的资源
public class AnimControllerResourceData
{
    public string m_name = string.Empty;            //动画控制器的名字
    public string m_path = string.Empty;            //动画控制器的path 

    //所依赖的资源
    public List<string> mDepResources = new List<string>(); 
};
