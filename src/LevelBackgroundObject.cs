/*
 * Drives an AnimatedSprite and every LevelBackgroundObjectChild beneath it with one shared
 * parametric value. Start puts the sprite in parametric mode at 0 and caches the children.
 * AnimateToParametric then passes the same value to the sprite and to each cached child.
 */
using UnityEngine;

/// <summary>
/// A level background object instance, that contains child objects which grow/shrink with a parametric value
/// </summary>
[RequireComponent(typeof(AnimatedSprite))]
public class LevelBackgroundObject : MonoBehaviour 
{
    LevelBackgroundObjectChild[] childObjects;

    #region properties and intiialization

    AnimatedSprite sprite
    {
        get { return GetComponent(typeof(AnimatedSprite)) as AnimatedSprite; }
    }

    // Called by Unity
    void Start()
    {
        sprite.CurrentMode = AnimatedSprite.Mode.AnimateToParametric;
        sprite.AnimateToParametric(0f);

        // GetComponentsInChildren also searches this GameObject itself. The untyped result is
        // copied into a typed array.
        Component[] tempChildObjects = GetComponentsInChildren(typeof(LevelBackgroundObjectChild));
        childObjects = new LevelBackgroundObjectChild[tempChildObjects.Length];
        for (int i = 0; i < tempChildObjects.Length; ++i)
        {
            childObjects[i] = tempChildObjects[i] as LevelBackgroundObjectChild;
        }
    }

    #endregion


    public void AnimateToParametric(float t)
    {
        sprite.AnimateToParametric(t);

        foreach (LevelBackgroundObjectChild child in childObjects)
        {
            child.AnimateToParametric(t);
        }
    }
}
