// Stand-in for NGUI (Tasharen Entertainment's UI kit): the widgets and helpers that the menus call; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
    public Transform cachedTransform
    {
        get { return transform; }
    }

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }
}

public class UIButton : MonoBehaviour
{
    public List<Action> onClick = new List<Action>();

    void OnClick()
    {
        foreach (Action handler in onClick.ToArray()) handler();
    }
}

public class UIProgressBar : MonoBehaviour
{
    public float value;
}

public class UISlider : UIProgressBar
{
    public List<Action> onChange = new List<Action>();
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UISprite : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
    public bool canMoveHorizontally = true;
    public bool canMoveVertically;
    public Vector3 dragAmount;

    public void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        // Only records the amount, whereas NGUI's scroll view also moves its content.
        dragAmount = new Vector3(x, y, 0);
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            T comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

public static class SpringPanel
{
    public static void Begin(GameObject go, Vector3 pos, float strength)
    {
        // Sets the position at once, whereas NGUI's SpringPanel moves the panel there gradually
        // over several frames.
        go.transform.localPosition = pos;
    }
}
