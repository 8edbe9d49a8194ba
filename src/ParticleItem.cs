/*
 * Stores effect records by name, each with its prefab name and the resource names it and its child
 * effects depend on.
 */
using System.Collections.Generic;

public class ParticleItem
{
    public Dictionary<string, ParticleResData> mEffectDatas;        //字典所有的特效数据

    public ParticleItem()
    {
        mEffectDatas = new Dictionary<string, ParticleResData>();
    }

    public void Clear()
    {
        mEffectDatas.Clear();
    }

    /// <summary>
    /// ContainsKey guards the lookup, so a missing name returns null rather than throwing.
    /// </summary>
    public ParticleResData GetData(string name)
    {
        if (mEffectDatas.ContainsKey(name))
        {
            return mEffectDatas[name];
        }
        else
        {
            return null;
        }
    }
};

//一个特效所依赖的资源
public class ParticleResData
{
    public List<string> mParticleResources = new List<string>();       //特效自己依赖和子特效依赖的资源名字,包括完整的名字

    public string mParticlePrefab = string.Empty;              //特效prefab名字          这个只是该特效自己的特效名字,不带父亲特效的名字
    public string mName = string.Empty;
};
