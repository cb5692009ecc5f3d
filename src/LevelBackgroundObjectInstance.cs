using UnityEngine;

/// <summary>
/// A collection container we can use to line up objects into a list
/// </summary>
[System.Serializable]
public class LevelBackgroundObjectInstance 
{
    /// <summary>
    /// True uses backgroundObjectPrefab, false uses midgroundObjectPrefab.
    /// </summary>
    public bool isBackgroundType;
    /// <summary>
    /// Spawn point and parent for the instance.
    /// </summary>
    public Transform node;
}
