using UnityEngine;

public class AudioListController : MonoBehaviour
{
    public static AudioListController instance;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A random clip of Resources/folder, or null when there is none.
    /// </summary>
    public AudioClip PickARandomSound(string folder)
    {
        AudioClip[] clips = Resources.LoadAll<AudioClip>(folder);
        if (clips.Length == 0)
        {
            return null;
        }
        return clips[Random.Range(0, clips.Length)];
    }
}
