/*
 * Each level button labels itself from its own name, registers with MainMenu for unlocking, and
 * asks MainMenu to load its level when clicked.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    private void Awake()
    {
        //Get String from GO Name
        string str = gameObject.name;
        // Drops the first six characters, so "Level_5" yields the label "5". MainMenu must already
        // be findable when this Awake runs.
        str = str.Substring(6, str.Length - 6);

        Transform LabelComp = Search(transform, "Label");
        LabelComp.GetComponent<UILabel>().text = "" + str;

        MainMenu.Instance.levelList.Add(transform);
    }

    public static Transform Search(Transform target, string name)
    {
        if (target.name == name)
        {
            return target;
        }
 
        for (int i = 0; i < target.childCount; i++) {
            Transform found = Search(target.GetChild(i), name);
            if (found != null) {
                return found;
            }
        }
 
        return null;
    }

    private void OnClick()
    {
        MainMenu.Instance.GoToLevel(gameObject);
    }
}
