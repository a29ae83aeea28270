/*
 * Keeps a row of child items in step with saved trophy unlocks and scrolls its parent panel so a
 * chosen item sits in the centre. Awake gathers the direct children once. CenterOn then toggles
 * each item's sprite pair by its unlock flag, maps the requested item number to a child index,
 * springs the panel there and hides the loading object.
 */
using UnityEngine;

internal class CenterOnItem : MonoBehaviour
{
    /// <summary>
    /// Counts started instances across the whole run and is never decremented, so only the first
    /// one to start becomes myInstance.
    /// </summary>
    private static int instances = 0;
    public GameObject loading;
    private System.Collections.Generic.List<Transform> items = new System.Collections.Generic.List<Transform>();

    private static CenterOnItem myInstance = null;

    public static CenterOnItem Instance
    {
        get
        {//if the variable is unset
            if (myInstance == null)
            {
                //get the control class
                myInstance = FindObjectOfType(typeof(CenterOnItem)) as CenterOnItem;
            }

            return myInstance;
        }
    }

    void Start()
    {
        instances++;
        if (instances > 1)
        {
            Debug.Log("Warning: There are more than one CenterOnItem at the level");
        }
        else
        {
            myInstance = this;
        }
    }

    void Awake()
    {
        foreach (Transform child in transform)
        {
            items.Add(child);
        }
    }

    public void CenterOn(int item)
    {
        int[] unlockedItems = SaveManager.GetUnlockedTrophies();
        for (int i = 0; i < items.Count; i++)
        {
            // Only children whose names begin with "Item" count as entries, and the single
            // character after that prefix is the item number, so "Item3" gives 3 and "Item12"
            // gives 1.
            if (items[i].gameObject.name.Substring(0, 4).Equals("Item"))
            {
                Transform sprite = Search(items[i], "UISprite");
                Transform spriteBg = Search(items[i], "UISpriteBg");
                if (item == GameUtil.IntParseFast(items[i].gameObject.name.Substring(4, 1)))
                {
                    // Example: a request for 3 with "Item3" at list index 5 turns item into 5, the
                    // index used below to find the target; that child's unlock flag is read from
                    // unlockedItems[2].
                    item = i; // id la item gasit            
                }
                if (unlockedItems[GameUtil.IntParseFast(items[i].gameObject.name.Substring(4, 1)) - 1] == 1)
                {
                    sprite.gameObject.SetActive(true);
                    spriteBg.gameObject.SetActive(false);
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                    spriteBg.gameObject.SetActive(true);
                }
            }
        }

        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        UIScrollView drag = panel.GetComponent<UIScrollView>();

        // Negating the item's position in panel space gives the offset that brings it to the panel
        // centre; an axis the scroll view cannot move keeps the panel's current coordinate.
        Vector3 pos = -panel.cachedTransform.InverseTransformPoint(items[item].position);
        if (!drag.canMoveHorizontally)
            pos.x = panel.cachedTransform.localPosition.x;
        if (!drag.canMoveVertically)
            pos.y = panel.cachedTransform.localPosition.y;

        SpringPanel.Begin(panel.cachedGameObject, pos, 6f);

        loading.SetActive(false);
    }

    /// <summary>
    /// Depth-first, pre-order search: it tests the target itself before its descendants and returns
    /// the first match, or null when nothing has that name.
    /// </summary>
    public static Transform Search(Transform target, string name)
    {
        if (target.name == name) return target;

        for (int i = 0; i < target.childCount; ++i)
        {
            Transform found = Search(target.GetChild(i), name);
            if (found != null) return found;
        }
        return null;
    }
}
