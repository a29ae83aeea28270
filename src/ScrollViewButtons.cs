/*
 * The buttons set the horizontal drag amount of this object's UIScrollView to 1 (next) or -1
 * (previous).
 */
using UnityEngine;

public class ScrollViewButtons : MonoBehaviour
{
    UIScrollView sv;

    void Awake()
    {
        sv = GetComponent<UIScrollView>();
    }

    public void NextBtn()
    {
        sv.SetDragAmount(1f, 0f, false);
    }

    public void PrevBtn()
    {
        sv.SetDragAmount(-1f, 0f, false);
    }
}
