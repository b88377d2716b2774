/*
 * Plays a random clip from the Background list on a loop through this object's AudioSource, at the
 * stored volume; with requireLoad set, Start only picks the clip and PlaySound starts it.
 */
using UnityEngine;

/// <summary>
/// play back ground audio.
/// </summary>

public class PlayBackGroundAudio : MonoBehaviour
{

    AudioSource audioSource;
    AudioClip target;

    public bool requireLoad = false;

    void Start()
    {
        this.audioSource = this.GetComponent<AudioSource>();

        //Audio
        float volume = (float)CoreAudioSetting.VolumeValue / 100;
        this.audioSource.volume = volume;

        this.target = AudioListController.instance.PickARandomSound("Background");
        audioSource.enabled = true;

        if (!requireLoad)
        {
            this.playOnce(target);
        }
    }


    public void PlaySound()
    {
        this.playOnce(target);
    }

    public void playOnce(AudioClip target = null)
    {
        if (target != null)
        {
            this.audioSource.clip = target;
            this.audioSource.Play();

            this.audioSource.loop = true;
        }
        else
        {
            Debug.Log(" no back ground musice"); 
        }
    }
}
