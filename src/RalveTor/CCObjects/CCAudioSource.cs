/*
 * Wraps an AudioSource on the same GameObject and drives it from tracking events. Found plays the
 * clip, and lost stops it and rewinds it to the start, so the clip restarts each time tracking is
 * found again.
 */
using UnityEngine;
using RalveTor.CCInterfaces;

namespace RalveTor.CCObjects {
	/// <summary>
	/// The AudioSource is added in Awake, once the component has its gameObject.
	/// </summary>
	public class CCAudioSource: MonoBehaviour, CCIActionsEventHandler {
		private AudioSource audioSource;

		void Awake() {
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		#region properties
		public AudioClip clip {
			get {
				return audioSource.clip;
			} set {
				audioSource.clip = value;
			}
		}
		#endregion //properties

		#region functions
		public void play() {
			Debug.Log("DEBUG: playing audio");
			audioSource.Play();
		}

		/// <summary>
		/// pause(false) resumes from the paused position; it does not restart the clip.
		/// </summary>
		public void pause(bool pause) {
			if (pause) {
				audioSource.Pause();
			} else {
				audioSource.UnPause();
			}
		}

		public void playOneShot(AudioClip inClip) {
			audioSource.PlayOneShot(inClip);
		}

		public void playOneShot(AudioClip inClip, float inVolumeScale) {
			audioSource.PlayOneShot(inClip, inVolumeScale);
		}

		public void stop() {
			Debug.Log("DEBUG: stopping audio");
			audioSource.Stop();
			audioSource.time = 0;
		}

		// CCIActionsEventHandler implementation
		public void OnTrackingFoundEvent() {
			play();
		}

		public void OnTrackingLostEvent() {
			stop();
		}
		#endregion //functions

	}
}
