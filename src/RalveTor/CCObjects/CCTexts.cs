/*
 * Stores texts by key: add throws on a duplicate key, get throws on a missing key, modify adds or
 * replaces, and remove ignores missing keys.
 */
using System.Collections.Generic;

namespace RalveTor.CCObjects {
	public class CCTexts {
		private Dictionary<string, string> texts = new Dictionary<string, string>();

		public void add(string key, string text) {
			texts.Add (key, text);
		}

		public void modify(string key, string newText) {
			texts[key] = newText;
		}

		public string get(string key) {
			return texts[key];
		}

		public void remove(string key) {
			texts.Remove (key);
		}
	}
}
