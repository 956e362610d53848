/*
 * ScriptableObject asset that stores three string arrays: State, City and County.
 */
using UnityEngine;

public class AreaInfo : ScriptableObject
{
    public string[] State;
    public string[] City;
    public string[] County;
}
