using UnityEngine;

/// <summary>A prefab with a selection weight; a unique one is used at most once per slice.</summary>
[System.Serializable]
public class ProbabilisticPrefab
{
    public Object prefab;
    public int weight = 1;
    public bool unique = false;
}
