/*
 * Asset type holding per-action settings: a name, a frame count, hurt times, and lists of audio
 * and effect event ids.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.SerializableAttribute]
public class action_config
{
    public string Name;
    public int TotalFrame;
    public float[] HurtTimes;
    //播放音效事件
    public List<int> audio;
    //播放粒子特效事件
    public List<int> effect;
}

[SerializeField]
public class ActionScriptableObject:ScriptableObject
{
    public List<action_config> ActionList;
}
