/*
 * Drives the menu scene: GoToPanel keeps one of menuPanels active and records the previous panel
 * on a back stack that GoToLast pops. Level buttons register in levelList, and GoToLevelSelect
 * uses saved progress to unlock them and show their stars. Clicking one starts an asynchronous
 * scene load behind a loading screen that survives the scene change. The car-select panel slides a
 * platform and a lock with the Move coroutine, which also gates arrow input through click.
 * Progress and the chosen car are read from and written to SaveManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    public GameObject resetWindow;

    public UIPanel[] menuPanels;
    public GameObject[] creditPanels;
    public UIButton[] menuButtons;

    public GameObject load;

    private UIPanel currentPanel;
    /// <summary>
    /// Filled by each LevelButton in its Awake. GoToLevelSelect walks this list, so the buttons
    /// must have woken before it is called.
    /// </summary>
    [HideInInspector] public List<Transform> levelList = new List<Transform>();
    /// <summary>
    /// Panels left by forward navigation, newest last. GoToPanel pushes onto it and GoToLast pops
    /// from it.
    /// </summary>
    private List<UIPanel> backStack = new List<UIPanel>();
    private AsyncOperation LoadingHangarOperation;

    public Transform levelHolder;
    public Transform itemPlatform;
    public Transform carLock;
	public GameObject carStand;
    public UILabel carLockTxt;
    public UILabel totalStarsTxt;

    /// <summary>
    /// One-based number of the car on show. The arrow handlers keep it between 1 and
    /// SaveManager.GetTotalItems().
    /// </summary>
    private int selectedItem = 1;
    /// <summary>
    /// Set false while a Move coroutine runs and true when one finishes. The arrow handlers ignore
    /// presses while it is false.
    /// </summary>
    private bool click;

    /// <summary>
    /// Found lazily with FindObjectOfType and cached. Returns null when no MainMenu exists.
    /// </summary>
    public static MainMenu Instance
    {
        get
        {
            if (myInstance == null)
            {
                myInstance = FindObjectOfType(typeof(MainMenu)) as MainMenu;
            }

            return myInstance;
        }
    }

    private static int instances = 0;
    private static MainMenu myInstance = null;

    private void Awake()
    {
        Application.targetFrameRate = 30;
        // The loading screen's root is kept across scene loads. Any copy kept from an earlier
        // visit is destroyed first, and the new one takes its place.
        if (GameUtil.loadScreen != null) Destroy(GameUtil.loadScreen);
        GameUtil.loadScreen = load.transform.parent.gameObject;
        DontDestroyOnLoad(load.transform.parent.gameObject);
        load.SetActive(false);
    }

    private void Start()
    {
		// Starts the menu track only if it is not already playing, so coming back from a level
		// does not restart it.
		if (!AudioController.IsPlaying("Menu"))
        	AudioController.PlayMusic("Menu");
        GameUtil.isPlayingGame = false;

        // GameUtil.nrMainMenuInterface picks the opening panel: 2 is the start menu, 3 car select
        // and 4 level select. Any other value leaves the panels as the scene set them.
        int start = GameUtil.nrMainMenuInterface;
        switch (start)
        {
            case 2:
                GoToStartMenu();
                break;
            case 3:
                GoToSelect();
                break;
            case 4:
                GoToLevelSelect();
                break;
        }
    }

    /// <summary>
    /// Depth-first search that checks target itself, then each child subtree in order. Returns the
    /// first Transform with exactly that name, or null.
    /// </summary>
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

    public void GoToLevel(GameObject level)
    {
        StartCoroutine(LoadLevelAsync(level.name));
    }

    public void GoToStartMenu()
    {
        GoToPanel(menuPanels[2]);
    }
	
	public void GoToCredits()
	{
		GoToPanel(menuPanels[1]);
	}

    public void GoToSettings()
    {
        GoToPanel(menuPanels[0]);
    }

    private IEnumerator LoadLevelAsync(string level)
    {
        // The level number follows the first six characters of the name and is saved as the
        // current level. It then picks one of three scenes: up to 2 loads Level_2, 3–8 loads
        // Level_7, and 9 or more loads Level_10. For example, "Level_5" saves 5 and loads Level_7.
        int lvl = GameUtil.IntParseFast(level.Substring(6, level.Length - 6));
        SaveManager.SetCurrentLevel(lvl);
        if (lvl <= 2)
            level = "Level_2";
        else
            if (lvl >= 3 && lvl <= 8)
                level = "Level_7";
            else
                if (lvl >= 9)
                    level = "Level_10";

        // All panels are hidden and the persistent loading object is shown before the load starts.
        // The coroutine then yields once per frame until the operation reports done.
        foreach (UIPanel panel in menuPanels)
        {
            NGUITools.SetActive(panel.gameObject, false);
        }

        load.SetActive(true);

        LoadingHangarOperation = Application.LoadLevelAsync(level);

        while (!LoadingHangarOperation.isDone)
        {
            yield return null;
        }
    }

    public void GoToLast()
    {
        UIPanel panelToGo;

        // With no stored history, falls back to the panel listed just before the current one in
        // menuPanels, matched by name. If no name matches, it uses menuPanels[2].
        if (backStack.Count != 0)
        {
            panelToGo = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
        }
        else
        {
            panelToGo = menuPanels[2];
            for (int i = 0; i < menuPanels.Length; i++)
            {
                if (currentPanel.name == menuPanels[i].name)
                {
                    panelToGo = menuPanels[i - 1];
                }
            }
        }

        // isBack keeps the current panel off the stack, so going back does not push it again.
        GoToPanel(panelToGo, true);
    }

    private void GoToPanel(UIPanel targetPanel, bool isBack = false)
    {
        // Only forward moves are recorded, and nothing is pushed before the first panel has been
        // shown.
        if (currentPanel != null && !isBack)
        {
            backStack.Add(currentPanel);
        }

        // Panel names decide the extras. menuButtons[0] is hidden only on StartScreen, and the car
        // stand is shown only on Select. Credits shows one of two credit panels, chosen by a
        // GameUtil flag.
        if (targetPanel.name.Equals("StartScreen"))
        {
            NGUITools.SetActive(menuButtons[0].gameObject, false);
        }
        else
        {
            NGUITools.SetActive(menuButtons[0].gameObject, true);
        }

        foreach (UIPanel panel in menuPanels)
        {
            NGUITools.SetActive(panel.gameObject, false);
        }
		
		if(targetPanel.name.Equals("Select"))
		{
			carStand.SetActive(true);	
		}else
		{
			carStand.SetActive(false);
		}
		
        NGUITools.SetActive(targetPanel.gameObject, true);
		
		if(targetPanel.name.Equals("Credits"))
		{
			if (GameUtil.showFacebookStuff)
			{
				creditPanels[0].SetActive(false);
				creditPanels[1].SetActive(true);
			}
			else
			{
				creditPanels[1].SetActive(false);
				creditPanels[0].SetActive(true);
			}
		}

        currentPanel = targetPanel;
    }

    /// <summary>
    /// Lerps obj.localPosition toward end at a rate of 1.5 per second, so a move takes about 0.67
    /// s. Vector3.Lerp clamps any overshoot past 1, and click turns true one frame after arrival.
    /// </summary>
    IEnumerator Move(Transform obj, Vector3 end)
    {
        click = false;
        float i = 0;
        float rate = 1.5f;

        Vector3 startPos = obj.localPosition;
        Vector3 endPos = end;

        while (i < 1.0)
        {
            i += Time.deltaTime * rate;
            obj.localPosition = Vector3.Lerp(startPos, endPos, i);
            yield return 0;
        }

        yield return 0;

        click = true;
    }

    public void ResetData()
    {
        resetWindow.SetActive(true);
    }
	
    /// <summary>
    /// Wipes progress through SaveManager.ResetData, which keeps the settings, then closes the
    /// confirmation window.
    /// </summary>
    public void ResetDataYes()
    {
        SaveManager.ResetData();
        ResetDataNo();
    }

    public void ResetDataNo()
    {
        resetWindow.SetActive(false);
    }

    public void GoToNextItem()
    {
        if (!click)
            return;
        // Wraps past the last item back to 1: with three items, 3 goes to 1.
        selectedItem++;
        if (selectedItem > SaveManager.GetTotalItems())
        {
            selectedItem = 1;
        }

        // Items 1–3 sit at platform x positions 0, 1.5 and 3.0. Any other item number leaves the
        // platform where it is.
        switch (selectedItem)
        {
            case 1:
                StartCoroutine(Move(itemPlatform, new Vector3(0, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
            case 2:
                StartCoroutine(Move(itemPlatform, new Vector3(1.5f, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
            case 3:
                StartCoroutine(Move(itemPlatform, new Vector3(3.0f, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
        }

        // The unlock text is only rewritten for cars other than 1. For car 2 it shows the
        // threshold from GetUnlockItemLevel(2).
        if (selectedItem != 1)
            carLockTxt.text = "GET  AT  LEAST   " + SaveManager.GetUnlockItemLevel(selectedItem) + "   STARS  TO  UNLOCK  THIS  CAR";

        // An unlocked car becomes the saved current car, and the lock slides to y -549. A locked
        // car is not saved and the lock slides to y -439, so the last unlocked choice stays saved.
        if (selectedItem <= SaveManager.GetSelectableItems())
        {
            SaveManager.SetCurrentItem(selectedItem);
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -549, carLock.localPosition.z)));
        }
        else
        {
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -439, carLock.localPosition.z)));
        }
    }

    public void GoToPrevItem()
    {
        if (!click)
            return;

        // Mirrors GoToNextItem. Stepping below 1 wraps to the last item, so with three items 1
        // goes to 3.
        selectedItem--;
        if (selectedItem <= 0)
        {
            selectedItem = SaveManager.GetTotalItems();
        }

        switch (selectedItem)
        {
            case 1:
                StartCoroutine(Move(itemPlatform, new Vector3(0, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
            case 2:
                StartCoroutine(Move(itemPlatform, new Vector3(1.5f, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
            case 3:
                StartCoroutine(Move(itemPlatform, new Vector3(3.0f, itemPlatform.localPosition.y, itemPlatform.localPosition.z)));
                break;
        }

        if (selectedItem != 1)
            carLockTxt.text = "GET  AT  LEAST   " + SaveManager.GetUnlockItemLevel(selectedItem) + "   STARS  TO  UNLOCK  THIS  CAR";

        if (selectedItem <= SaveManager.GetSelectableItems())
        {
            SaveManager.SetCurrentItem(selectedItem);
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -549, carLock.localPosition.z)));
        }
        else
        {
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -439, carLock.localPosition.z)));
        }
    }

    public void GoToSelect()
    {
        // Snaps the platform to the saved car without animating and enables the arrows at once.
        // Only the lock is animated here.
        selectedItem = SaveManager.GetCurrentItem();
        switch (selectedItem)
        {
            case 1:
                itemPlatform.localPosition = new Vector3(0, itemPlatform.localPosition.y, itemPlatform.localPosition.z);
                break;
            case 2:
                itemPlatform.localPosition = new Vector3(1.5f, itemPlatform.localPosition.y, itemPlatform.localPosition.z);
                break;
            case 3:
                itemPlatform.localPosition = new Vector3(3.0f, itemPlatform.localPosition.y, itemPlatform.localPosition.z);
                break;
        }

        click = true;

        if (selectedItem != 1)
            carLockTxt.text = "GET  AT  LEAST   " + SaveManager.GetUnlockItemLevel(selectedItem) + "   STARS  TO  UNLOCK  THIS  CAR";

        if (selectedItem <= SaveManager.GetSelectableItems())
        {
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -549, carLock.localPosition.z)));
        }
        else
        {
            StartCoroutine(Move(carLock, new Vector3(carLock.localPosition.x, -439, carLock.localPosition.z)));
        }

        int colec = SaveManager.GetColectedStars();
        // Uses the singular only for exactly one star: 1 gives "1  star" and 0 gives "0  stars".
        if (colec == 1)
            totalStarsTxt.text = string.Empty + colec + "  star";
        else
            totalStarsTxt.text = string.Empty + colec + "  stars";

        GoToPanel(menuPanels[3]);
    }

    public void GoToLevelSelect()
    {
        GoToPanel(menuPanels[4]);

        for (int i = 0; i < levelList.Count; i++)
        {
            //Get String from GO Name
            string str1 = levelList[i].name;
            str1 = str1.Substring(6, str1.Length - 6);
            int nrLvl = int.Parse(str1);
            // Only buttons whose zero-based number is below the selectable count unlock. With 3
            // selectable, Level_1 to Level_3 (0 to 2) lose their lock.
            nrLvl--;
            if (nrLvl < SaveManager.GetSelectableLevels())
            {
                Transform LockedStuff = Search(levelList[i], "LevelLock");
                LockedStuff.gameObject.SetActive(false);
                // Each StarN child holds a "star" object that is switched on when N is at most the
                // stars saved for that level. This loop never switches one off.
                for (int j = 1; j <= 3; j++)
                {
                    Transform StarComp = Search(levelList[i], "Star" + j);
                    Transform Star = Search(StarComp, "star");
                    if (j <= SaveManager.GetLeveStar(nrLvl + 1))
                        Star.gameObject.SetActive(true);
                }
            }
        }
    }

    public void creditsFacebook()
    {
        openLink(GameUtil.vitalityLinkFacebook);
    }

    public void creditsGooglePlus()
    {
        openLink(GameUtil.vitalityLinkGooglePlus);
    }

    public void creditsTwitter()
    {
        openLink(GameUtil.vitalityLinkTwitter);
    }

    public void creditsMoreGames()
    {
        openLink(GameUtil.vitalityLinkMoreGames);
    }

    public void openLink(string link)
    {
        // Null or empty links are skipped rather than opened.
        if (!string.IsNullOrEmpty(link))
        {
            Application.OpenURL(link);
        }
    }
}
