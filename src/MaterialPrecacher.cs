using UnityEngine;

/// <summary>
/// Simple class to precache any materials we pass in.  Sets temporary instances in the working
/// scene to preload the shaders and textures.
/// </summary>
public class MaterialPrecacher : MonoBehaviour 
{
    public Material[] precacheMaterials;
    public GameObject renderablePrefab;

    // If a music AudioSource is passed in, music will be played
    public AudioSource musicAudioSource;

    // Called by Unity
    void Start()
    {
        foreach  (Material material in precacheMaterials)
        {
            if (material == null)
            {
                continue;
            }

            // One instance per material, parented here so it is destroyed along with this object.
            GameObject preloadedObject = (GameObject)Instantiate(renderablePrefab);
            preloadedObject.renderer.material = material;
            preloadedObject.transform.parent = transform;
        }

        if (musicAudioSource != null)
        {
            musicAudioSource.Play();
        }

        // Removes this object and its instances. Music keeps playing only if its AudioSource is
        // outside this hierarchy.
        Destroy(gameObject);
    }
}
