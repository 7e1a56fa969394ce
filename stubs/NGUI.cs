// Stand-in for NGUI (it can't be had here): only the members this project calls. No renderer draws,
// so a widget only holds its values, and a tween has nothing to play.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
    public Color color = Color.white;
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName = string.Empty;
}

public class UIAtlas : Object
{
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIButton : Behaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class EventDelegate
{
    private readonly MonoBehaviour target;
    private readonly string methodName;

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        list.Add(del);
    }

    // What a click does: each delegate's method is called by its name.
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del.target.GetType().GetMethod(del.methodName).Invoke(del.target, null);
        }
    }
}

public class UITweener : MonoBehaviour
{
    public void ResetToBeginning() { }
}

public class TweenAlpha : UITweener
{
    public float from;
    public float to = 1f;
}

public class TweenPosition : UITweener
{
}

public class TweenScale : UITweener
{
}

public class TypewriterEffect : MonoBehaviour
{
    public void ResetToBeginning() { }
}
