/*
 * ScriptableObject asset holding bone indices, materials and one mesh object reference.
 */
using System;

using UnityEngine;

public class MeshHolder : ScriptableObject
{
    public int[] BoneContent;
    public Material[] MaterialContent;
    public UnityEngine.Object MeshContent;

    public MeshHolder()
    {
    }
}
