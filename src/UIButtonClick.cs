using UnityEngine;
using System.Collections.Generic;

public class UIButtonClick : MonoBehaviour{

	public static UIButtonClick current;
	public List<EventDelegate> onClick = new List<EventDelegate> ();

	#region Event delegates

	// Used by the new event system
	#if !UNITY_3_5 && !UNITY_FLASH
	void OnClick ()
	{
		if (current != null || onClick.Count < 1)
			return;
		current = this;
		
		EventDelegate.Execute (onClick);
		current = null;
	}
	#endif
	#endregion
}
