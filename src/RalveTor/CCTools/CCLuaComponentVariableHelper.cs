/*
 * A component that only holds one string and a list of strings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RalveTor.CCTools {
	public class CCLuaComponentVariableHelper : MonoBehaviour {
		public string SingleVariableUse;	
		public List<string> MultiVariableUse;
	}
}
