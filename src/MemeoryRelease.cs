/*
 * Unloads all asset bundles, clears Unity's download cache, unloads unused assets and forces
 * garbage collection on Awake; OnDestroy repeats this without clearing the cache.
 */
using UnityEngine;
using RalveTor.CCTools;
/// <summary>
/// Release the uselke memories
/// </summary>

public class MemeoryRelease : MonoBehaviour
{
    void Awake()
    {
        MemoryRelease();
    }
    public static void MemoryRelease()
    {
        CCAssetBundleManager.unLoadAllBundle();

        Caching.CleanCache();
        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }
    void OnDestroy()
    {
        CCAssetBundleManager.unLoadAllBundle();

        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }
}
