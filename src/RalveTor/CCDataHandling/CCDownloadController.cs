/*
 * Runs web downloads as coroutines on one persistent GameObject, which is created the first time
 * Instance is read. The public methods only start a coroutine and return; results arrive later
 * through the callbacks. downloadFile polls a WWW request once per frame and reports progress. It
 * fails when the network check trips, when progress stalls for over five seconds, or when the
 * request reports an error. downloadMultipleFiles runs downloadFile for each URL one after another
 * and hands back the collected results. The asset bundle variants wrap finishCallback so that the
 * given name and version travel along with the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace RalveTor.CCDataHandling {
	public sealed class CCDownloadController : MonoBehaviour {
		#region file downloader settings
		private static CCDownloadController _self;
		private CCDownloadController() {}

		/// <summary>
		/// Creates a "CCDownloadManager" GameObject on first use and keeps it alive across scene
		/// loads, so later calls get the same component. Unity's null comparison is true for a
		/// destroyed object, so reading Instance after destruction creates a new one.
		/// </summary>
		public static CCDownloadController Instance {
			get {
				if (_self == null) {
					GameObject manager = new GameObject ("CCDownloadManager");
					DontDestroyOnLoad(manager);
					_self = manager.AddComponent<CCDownloadController>();
				}
				
				return _self;
			}
			private set {
				_self = value;
			}
		}

		public void DownloadMultiFiles(List<string> urls, Action<float, string> progressCallback, Action<List<WWW>> finishCallback, Action failCallback){
			StartCoroutine (downloadMultipleFiles (urls, progressCallback, finishCallback, failCallback));
		}

		public void DownloadSingleFile(string url, Action<float, string> progressCallback, Action<WWW> finishCallback, Action failCallback) {
			StartCoroutine (downloadFile(url, progressCallback, finishCallback, failCallback));
		}


		/// <summary>
		/// Stops every coroutine on this component, including the nested per-file ones; no callback
		/// is called for a download stopped this way.
		/// </summary>
		public void StopDownLoad(){
			StopAllCoroutines ();
		}

		/// <summary>
		/// names and versions are not read here; they are passed unchanged to finishCallback
		/// together with the downloaded list.
		/// </summary>
		public void DownloadMultiAssetBundles(List<string> urls, List<string> names, List<string> versions, Action<float, string> progressCallback, Action<List<WWW>, List<string>, List<string>> finishCallback, Action failCallback) {
			StartCoroutine(downloadMultipleFiles(urls, progressCallback, 
				(wwwList) => {
					finishCallback(wwwList, names, versions);
				}, failCallback));
		}

		public void DownloadSingleAssetBundle(string url, string name, string version, Action<float, string> progressCallback, Action<WWW, string, string> finishCallback, Action failCallback) {
			StartCoroutine(downloadFile(url, progressCallback, 
				(www) => {
					finishCallback(www, name, version);
				}, failCallback));
		}
		#endregion

		#region Coroutines
		/* only use this coroutine for multiple requests that are
		* organized in an ordered list */
		[ObfuscationAttribute(ApplyToMembers=false)]
		private IEnumerator downloadMultipleFiles(List<string> urls, Action<float, string> progressCallback, Action<List<WWW>> finishCallback, Action failCallback) {
			List<WWW> results = new List<WWW> (urls.Count);

			// A failed download calls failCallback and holds its place in the results with null;
			// the loop goes on.
			foreach(var url in urls) {
				// Yielding the nested coroutine waits for that file to end before the next URL
				// starts, so only one request is in flight at a time.
				yield return StartCoroutine(downloadFile(url, progressCallback, 
					(www) => {
						results.Add(www);
					}, () => {
						results.Add(null);
						failCallback();
					}));
			}

			yield return new WaitForEndOfFrame();

			if(finishCallback != null){
				finishCallback(results);
			}

		}


		[ObfuscationAttribute(ApplyToMembers=false)]
		private IEnumerator downloadFile(string url, Action<float, string> progressCallback, Action<WWW> finishCallback, Action failCallback) {

			DateTime EpochStart = new System.DateTime(1970, 1, 1, 0, 0, 0);
			int lastViewTime =  (int)(System.DateTime.Now - EpochStart).TotalSeconds;
			float timer = 0f;
		    float timeOut = 5f;
			float lastProgress = 0f;

			NetworkCoreCheckHandler.startNetworkCheck ();

			// lastViewTime counts whole seconds since 1970 on the local clock, so the "t" query
			// value changes every second and repeated requests use different URLs.
			WWW www = new WWW (url + "?t=" + lastViewTime);

			if (progressCallback != null) {

				while (!www.isDone) {
					

					#region Network Check
					// isNetworkError is shared state: the CheckInternet branch below sets it, and
					// this check reads it first on each frame.
					if (NetworkCoreCheckHandler.isNetworkError) {
						Debug.Log ("====CSL Network====");
						www.Dispose ();
						failCallback ();
						yield break;

					}

					if (NetworkCoreCheckHandler.CheckInternet() == false) {
						NetworkCoreCheckHandler.isNetworkError = true;
						Debug.Log ("====no Network====");
						www.Dispose ();
						failCallback ();
						yield break;
					}
					#endregion

					// The timer counts the time since the progress last moved; a stall past timeOut fails.
					timer = www.progress > lastProgress ? 0f : timer + UnityEngine.Time.deltaTime;
					lastProgress = www.progress;
					// Example: with progress stuck at 0.4 at 60 frames per second, timer grows by
					// about 0.0167 per frame and passes 5 after roughly 300 frames. Progress
					// starts at 0, so a server that sends nothing for five seconds also fails.
					if (timer > timeOut) {
						www.Dispose ();
						failCallback ();
						yield break;
					}

					// While no error is set, progress is reported and the coroutine waits one
					// frame before polling again.
					if (string.IsNullOrEmpty (www.error)) {
						progressCallback (www.progress, url);

						yield return null;
					}else {
						www.Dispose ();
						failCallback ();
						yield break;
					}
				}

				yield return new WaitForEndOfFrame ();

				// A request that failed between two frames is done with its error set.
				if (!string.IsNullOrEmpty (www.error)) {
					www.Dispose ();
					failCallback ();
					yield break;
				}

				// finishCallback runs only when progress is exactly 1, after one last progress
				// report at 1.
				if(finishCallback != null && www.progress == 1f){
					progressCallback (www.progress, url);
					finishCallback (www); 
				}
			}
		}
		#endregion //coroutines
	}
}
