/*
 * Defines a spawnable prefab entry with a chance and a cumulative range that GameController fills
 * in, plus an IComparer that orders entries by ascending spawnChance. Helper returns that comparer
 * for Array.Sort.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RandomObject
{
    public GameObject gameObject;
    public float spawnChance;
    public float spawnRange;
}
 
public class RandomObjectComparerBySpawnChance : System.Collections.IComparer
{
    #region IComparer Members
 
    int System.Collections.IComparer.Compare( object cmpA, object cmpB )
    {

 
        // Both arguments must be RandomObject instances, because other types throw
        // InvalidCastException on these casts.
        RandomObject a = (RandomObject)cmpA;
        RandomObject b = (RandomObject)cmpB;
 
        if ( a.spawnChance > b.spawnChance )
            return 1;
        if ( a.spawnChance < b.spawnChance )
            return -1;
        else
            return 0;

    }
 
    #endregion
}

public static class Helper
{
    public static System.Collections.IComparer SortSpawnChanceAscending()
    {
        return new RandomObjectComparerBySpawnChance();
    }
}
