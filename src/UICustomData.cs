/*
 * Empty MonoBehaviour with no members; it can only mark a GameObject.
 */
using UnityEngine;

public class UICustomData : MonoBehaviour 
{
}
