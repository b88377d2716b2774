/*
 * Loads asset bundles from files and caches each one by file name, so later requests for the same
 * file reuse the open bundle until it is unloaded. The asset getters give null for a null bundle.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RalveTor.CCTools {
	/// <summary>
	/// Keeps each loaded bundle by its file name, since Unity opens a bundle file only once.
	/// </summary>
	public class CCAssetBundleManager {
		private static Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();

		/// <summary>
		/// Null when the file is missing.
		/// </summary>
		public static AssetBundle GetAssetBundle(string folder, string file) {
			AssetBundle bundle;
			// The key is the file name alone, so the same name in another folder returns the
			// bundle cached first. A failed load is not cached, so the next call tries the file
			// again.
			if (!bundles.TryGetValue(file, out bundle)) {
				bundle = AssetBundle.LoadFromFile(Path.Combine(folder, file));
				if (bundle != null) {
					bundles.Add(file, bundle);
				}
			}
			return bundle;
		}

		public static Font GetFontFromAssetBundle(AssetBundle bundle, string name) {
			return bundle != null ? bundle.LoadAsset<Font>(name) : null;
		}

		public static GameObject GetGameObjectFromAssetBundle(AssetBundle bundle, string name) {
			return bundle != null ? bundle.LoadAsset<GameObject>(name) : null;
		}

		public static string[] ReturnAllAssetNameInBundle(AssetBundle bundle) {
			return bundle != null ? bundle.GetAllAssetNames() : null;
		}

		public static void Unload(string name, bool unloadAll) {
			AssetBundle bundle;
			if (bundles.TryGetValue(name, out bundle)) {
				bundle.Unload(unloadAll);
				bundles.Remove(name);
			}
		}

		public static void unLoadAllBundle() {
			foreach (AssetBundle bundle in bundles.Values) {
				bundle.Unload(false);
			}
			bundles.Clear();
		}
	}
}
