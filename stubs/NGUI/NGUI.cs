// Replacement for the NGUI interface kit: the widgets, panel, button and EventDelegate members that the
// game's scripts call, written from those calls.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public int depth;
    public float alpha = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public Font trueTypeFont;
}

public class UIPanel : MonoBehaviour
{
    // The panel's rect, as SetRect left it; its size is the view size.
    public float x, y, width, height;

    public Vector2 GetViewSize() { return new Vector2(width, height); }

    public void SetRect(float x, float y, float width, float height)
    {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    // NGUI sends OnClick to the clicked object.
    void OnClick() { EventDelegate.Execute(onClick); }
}

public class EventDelegate
{
    public class Parameter
    {
        public object value;
    }

    MonoBehaviour target;
    MethodInfo method;
    public Parameter[] parameters;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        parameters = method.GetParameters().Select(p => new Parameter()).ToArray();
    }

    public override bool Equals(object obj)
    {
        return obj is EventDelegate other && other.target == target && other.method == method;
    }

    public override int GetHashCode() { return method.GetHashCode(); }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        list.Clear();
        list.Add(del);
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (!list.Contains(del)) list.Add(del);
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate del) { return list.Remove(del); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToList()) del.method.Invoke(del.target, del.parameters.Select(p => p.value).ToArray());
    }
}
