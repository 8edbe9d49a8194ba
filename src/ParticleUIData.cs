/*
 * Plain data: a name, a resource list and string-keyed labels.
 */
using UnityEngine;
using System.Collections.Generic;


public class ParticleUIData 
{
    public string name;
    public List<string> resources;
    public Dictionary<string,string> labels;
}
