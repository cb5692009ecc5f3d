/*
 * Spawns a background or midground prefab at each configured node and grows those objects one
 * after another as level progress rises. Start builds the fixed object list. Reset shrinks
 * everything, resets the plane, and makes a new play order by rotating the list by a random offset
 * and sometimes reversing it. Progress is spread over that order, and reaching 1 triggers the
 * plane's full-growth change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages the collection of LevelBackgroundObjects, which are themselves comprised of smaller subobjects (LevelBackgroundObjecChild)
/// </summary>
public class LevelBackgroundObjectManager : MonoBehaviour
{
    #region member variables

    static LevelBackgroundObjectManager instance;

    public LevelBackgroundObjectInstance[] backgroundObjectData;
    public GameObject midgroundObjectPrefab;
    public GameObject backgroundObjectPrefab;

    List<LevelBackgroundObject> backgroundObjects = new List<LevelBackgroundObject>();
    List<LevelBackgroundObject> currentBackgroundObjectList;

    #endregion

    #region properties and accessors

    public static LevelBackgroundObjectManager Instance
    {
        get { return instance; }
    }

    #endregion

    #region initialization and Awake

    void Awake()
    {
        instance = this;
    }

    // Called by Unity
    void Start()
    {
        foreach (LevelBackgroundObjectInstance objectInstance in backgroundObjectData)
        {
            GameObject prefab = objectInstance.isBackgroundType ? backgroundObjectPrefab : midgroundObjectPrefab;
            // The node's rotation is applied on top of the prefab's own rotation, so the prefab
            // keeps its authored orientation relative to the node.
            GameObject renderableGameObject = (GameObject)Instantiate(prefab, objectInstance.node.position,
                                                                                              objectInstance.node.rotation * prefab.transform.rotation);
            renderableGameObject.transform.parent = objectInstance.node;
            LevelBackgroundObject backgroundObject = renderableGameObject.GetComponent(typeof(LevelBackgroundObject)) as LevelBackgroundObject;
            backgroundObjects.Add(backgroundObject);
        }
    }

    #endregion

    #region public interface

    public void Reset()
    {
        StopCoroutine("LerpToCurrentParametric");
        // Shrinks the previous play order before it is replaced. On the first Reset the list is
        // still null, and this call does nothing.
        SetGrowthForParametric(0f);

        LevelBackground.Instance.OnReset();

        currentBackgroundObjectList = new List<LevelBackgroundObject>();
        int numObjects = backgroundObjects.Count;

        // Create offset values, so they aren't always occuring in the same order
        int listOffset = Random.Range(0, numObjects);
        for (int i = 0; i < numObjects; ++i)
        {
            int currentIndex = Mathfx.ModIndex((i + listOffset), numObjects);
            currentBackgroundObjectList.Add(backgroundObjects[currentIndex]);
        }

        // 50% chance of being in opposite order
        if (Random.value >= .5f)
        {
            currentBackgroundObjectList.Reverse();
        }
    }

    #endregion

    #region growth and loss routines

    // Called by Level
    public void LerpToPercentageComplete(float t)
    {
        t = Mathf.Clamp01(t);

        SetGrowthForParametric(t);
    }

    void SetGrowthForParametric(float t)
    {
        if (currentBackgroundObjectList == null)
        {
            return;
        }

        // Each object gets t times the count, minus its position in the order. With 4 objects and
        // t = 0.5 they receive 2, 1, 0 and -1, which each child clamps to 1, 1, 0 and 0.
        float incrementAmount = t * (float)currentBackgroundObjectList.Count;
        for (int i = 0; i < currentBackgroundObjectList.Count; ++i)
        {
            currentBackgroundObjectList[i].AnimateToParametric(incrementAmount);
            incrementAmount--;
        }

        // Only a value of 1, within 0.0001, signals the plane. Lower values never send it back;
        // only Reset does that.
        if (Mathfx.Approx(t, 1f, 0.0001f))
        {
            LevelBackground.Instance.OnFullGrowth();
        }
    }

    #endregion
}
