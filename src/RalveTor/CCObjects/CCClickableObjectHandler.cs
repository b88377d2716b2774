/*
 * Base class for components that react to clicks through onClick.
 */
using UnityEngine;

namespace RalveTor.CCObjects {
	public abstract class CCClickableObjectHandler : MonoBehaviour {
		public abstract void onClick();
	}
}
