using System;
using System.Globalization;
using UnityEngine;

namespace RalveTor.CCTools {
	/// <summary>
	/// Values kept in PlayerPrefs as text and turned back into their type when read.
	/// </summary>
	public class CCLocalStorageAPI {
		public static bool Contian(string key) {
			return PlayerPrefs.HasKey(key);
		}

		public static T GET<T>(string key) {
			return (T)Convert.ChangeType(PlayerPrefs.GetString(key), typeof(T), CultureInfo.InvariantCulture);
		}

		public static void SET<T>(string key, T value) {
			PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
			PlayerPrefs.Save();
		}
	}
}
