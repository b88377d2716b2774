/*
 * Stores Vector3 positions by key with Dictionary rules: add throws on a duplicate key, get throws
 * on a missing key, modify adds or replaces, and remove ignores missing keys.
 */
using System.Collections.Generic;

using UnityEngine;

namespace RalveTor.CCObjects {
	public class CCPositions {
		private Dictionary<string, Vector3> positions = new Dictionary<string, Vector3>();

		public void add(string key, Vector3 position) {
			positions.Add (key, position);
		}

		public void modify(string key, Vector3 newPosition) {
			positions[key] = newPosition;
		}

		public Vector3 get(string key) {
			return positions[key];
		}

		public void remove(string key) {
			positions.Remove (key);
		}
	}
}
