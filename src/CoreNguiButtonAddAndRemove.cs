/*
 * Builds an NGUI EventDelegate that calls a named method on a script. It fills the delegate's
 * parameters in order from an object array, then attaches the delegate to a button's onClick list
 * or detaches it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoreNguiButtonAddAndRemove : MonoBehaviour
{  
    public static void AddParameterFunction(MonoBehaviour Script, object[] Parameter, UIButton button, string methodName)
    {
        if (Script != null && button != null && methodName != null)
        {
            EventDelegate eventDelegate = new EventDelegate(Script, methodName);
            if (Parameter != null)
            {
                for (int i = 0; i < Parameter.Length; i++)
                {
                    // Entry i goes into parameter slot i, so Parameter must hold no more entries
                    // than the target method has parameters.
                    eventDelegate.parameters[i].value = Parameter[i];
                }
            }
                
            // An empty list is replaced with this delegate through Set, and a non-empty one gets
            // it appended through Add.
            if (button.onClick.Count == 0)
            {
                EventDelegate.Set(button.onClick, eventDelegate);
            }
            else
            {
                EventDelegate.Add(button.onClick, eventDelegate);
            }
        }
    }
    public static void RemoveParameterFunction(MonoBehaviour Script, object[] Parameter, UIButton button, string methodName)
    {
        EventDelegate eventDelegate = new EventDelegate(Script, methodName);
        if (Parameter != null)
        {
            for (int i = 0; i < Parameter.Length; i++)
            {
                eventDelegate.parameters[i].value = Parameter[i];
            }
        }
        // The delegate is rebuilt from the same script, method name and parameters given when it
        // was added.
        EventDelegate.Remove(button.onClick, eventDelegate);
    }
}
