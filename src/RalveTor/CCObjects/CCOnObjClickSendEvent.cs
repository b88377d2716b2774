/*
 * On a click, runs the onClickList delegates through EventDelegate.Execute and exposes this
 * handler as the static current while they run.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace RalveTor.CCObjects {
	public class CCOnObjClickSendEvent : CCClickableObjectHandler {
		public static CCOnObjClickSendEvent current;
		[ObfuscationAttribute(ApplyToMembers=false)]
		public List<EventDelegate> onClickList = new List<EventDelegate>();

		/// <summary>
		/// Click event handler.
		/// </summary>
		[ObfuscationAttribute(ApplyToMembers=false)]
		public override void onClick(){
			// A non-null current means a handler is already running, so a nested click returns at
			// once; so does an empty list.
			if (current != null || onClickList.Count < 1) {
				return;
			}
			current = this;
			EventDelegate.Execute(onClickList);			
			current = null;
		}	
	}

}
