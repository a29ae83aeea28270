/*
 * Keeps game progress and settings in static fields mirrored to PlayerPrefs under fixed keys.
 * CreateAndLoadData must run first: it allocates the per-level and trophy arrays, then either
 * writes defaults when the "hasAds" key is absent or loads the saved values. Getters read the
 * in-memory copies, except GetColectedStars and GetPlayerPosition, which read PlayerPrefs
 * directly. Setters that change a value write it through and call PlayerPrefs.Save at once. Level,
 * trophy and car numbers are 1-based, so arrays are indexed by number minus one.
 */
using UnityEngine;

public static class SaveManager
{
    /// <summary>
    /// Stars needed for each car, indexed by car number minus one, so car 2 needs 8.
    /// </summary>
    private static int[] unlockItemLevel = new int[] { 2, 8, 16 };
    private static int totalThrophies = 4;
    /// <summary>
    /// CreateAndLoadData must allocate these arrays before any getter or setter indexes them.
    /// </summary>
    private static int[] unlockedThrophies;
    private static int totalLevels = 20;
    /// <summary>
    /// Count of unlocked levels. Level select unlocks buttons whose zero-based number is below it.
    /// </summary>
    private static int selectableLevels = 1;
    private static int currentLevel = 1;
    private static int[] levelStars;
    private static int[] levelScore;
    private static int[] levelFirst;
    private static int totalWorlds = 1;
    private static int currentWorld = 1;
    private static int totalItems = 3;
    /// <summary>
    /// Counts unlocked cars from the first. MainMenu treats car numbers at or below it as unlocked.
    /// </summary>
    private static int selectableItems = 1;
    private static int currentItem = 1;
    /// <summary>
    /// Volumes are kept as whole percentages, 0 to 100, for the 0–1 range the volume setters take.
    /// </summary>
    private static int musicVolume = 55;
    private static int effectsVolume = 20;
    /// <summary>
    /// Stored as a step count; SetQuality maps a 0–1 value to it by multiplying by 5.
    /// </summary>
    private static int quality = 0;
    private static int showInstr = 1;
    private static int timePlayed = 0;
    private static int canConnect = 1;
    private static int FbShareV = 1;
    private static int GpShareV = 1;
    private static int hasAds = 1;
    /// <summary>
    /// These stay empty until SetlinkAndroid or SetlinkIOS stores a value. ResetData carries them
    /// over.
    /// </summary>
    private static string linkSAndroid = string.Empty;
    private static string linkSIOS = string.Empty;

    public static void CreateAndLoadData()
    {
        quality=2;
        levelStars = new int[totalLevels];
        for (int i = 1; i <= totalLevels; i++)
        {
            levelStars[i - 1] = 0;
        }
        levelScore = new int[totalLevels];
        for (int i = 1; i <= totalLevels; i++)
        {
            levelScore[i - 1] = 0;
        }

        levelFirst = new int[totalLevels];
        for (int i = 1; i <= totalLevels; i++)
        {
            levelFirst[i - 1] = 0;
        }

        unlockedThrophies = new int[totalThrophies];
        for (int i = 1; i <= totalThrophies; i++)
        {
            unlockedThrophies[i - 1] = 0;
        }

        // The presence of the "hasAds" key marks an existing save. Without it, defaults are
        // written; the static initial values already match them, except quality, which is set to 2
        // above.
        if (PlayerPrefs.HasKey("hasAds"))
        {
            LoadData();
        }
        else
        {
            CreateData();
        }
    }

    /// <summary>
    /// Writes the default for every key and saves. Apart from quality, it leaves the in-memory
    /// fields untouched, which is why ResetData calls LoadData afterwards.
    /// </summary>
    public static void CreateData()
    {
        PlayerPrefs.SetInt("selectableLevels", 1);
        PlayerPrefs.SetInt("currentLevel", 1);
        PlayerPrefs.SetInt("selectableItems", 1);
        PlayerPrefs.SetInt("currentItem", 1);
        PlayerPrefs.SetInt("musicVolume", 55);
        PlayerPrefs.SetInt("effectsVolume", 20);
        quality = 2;
        PlayerPrefs.SetInt("quality", 2);
        PlayerPrefs.SetInt("showInstr", 1);
        PlayerPrefs.SetInt("timePlayed", 0);
        PlayerPrefs.SetInt("canConnect", 1);
        PlayerPrefs.SetInt("FbShareV", 1);
        PlayerPrefs.SetInt("GpShareV", 1);
        PlayerPrefs.SetInt("hasAds", 1);
        PlayerPrefs.SetString("linkSAndroid", string.Empty);
        PlayerPrefs.SetString("linkSIOS", string.Empty);

        for (int i = 1; i <= totalThrophies; i++)
        {
            PlayerPrefs.SetInt("unlockedThrophies" + i, 0);
        }

        for (int i = 1; i <= totalLevels; i++)
        {
            PlayerPrefs.SetInt("LevelStars" + i, 0);
        }

        for (int i = 1; i <= totalLevels; i++)
        {
            PlayerPrefs.SetInt("LevelScore" + i, 0);
        }

        for (int i = 1; i <= totalLevels; i++)
        {
            PlayerPrefs.SetInt("LevelFirst" + i, 0);
        }

        PlayerPrefs.Save();
    }

    private static void LoadData()
    {
        // Scalar keys are read with GetInt, which yields 0 for a missing key. Only quality gets
        // its own fallback of 2, which is also written back.
        selectableLevels = PlayerPrefs.GetInt("selectableLevels");
        currentLevel = PlayerPrefs.GetInt("currentLevel");
        selectableItems = PlayerPrefs.GetInt("selectableItems");
        currentItem = PlayerPrefs.GetInt("currentItem");
        musicVolume = PlayerPrefs.GetInt("musicVolume");
        effectsVolume = PlayerPrefs.GetInt("effectsVolume");
        if (!PlayerPrefs.HasKey("quality"))
        {
            quality = 2;
            PlayerPrefs.SetInt("quality", 2);
        }
        else
        {
            quality = PlayerPrefs.GetInt("quality");
        }
        showInstr = PlayerPrefs.GetInt("showInstr");
        timePlayed = PlayerPrefs.GetInt("timePlayed");
        canConnect = PlayerPrefs.GetInt("canConnect");
        FbShareV = PlayerPrefs.GetInt("FbShareV");
        GpShareV = PlayerPrefs.GetInt("GpShareV");
        hasAds = PlayerPrefs.GetInt("hasAds");
        linkSAndroid = PlayerPrefs.GetString("linkSAndroid");
        linkSIOS = PlayerPrefs.GetString("linkSIOS");

        bool needSave = false;

        // Missing per-level and trophy keys are created as 0, and their array entry keeps its
        // zero. Save runs only if something was added.
        for (int i = 1; i <= totalLevels; i++)
        {
            if (PlayerPrefs.HasKey("LevelStars" + i))
                levelStars[i - 1] = PlayerPrefs.GetInt("LevelStars" + i);
            else
            {
                needSave = true;
                PlayerPrefs.SetInt("LevelStars" + i, 0);
            }
        }

        for (int i = 1; i <= totalLevels; i++)
        {
            if (PlayerPrefs.HasKey("LevelScore" + i))
                levelScore[i - 1] = PlayerPrefs.GetInt("LevelScore" + i);
            else
            {
                needSave = true;
                PlayerPrefs.SetInt("LevelScore" + i, 0);
            }
        }

        for (int i = 1; i <= totalLevels; i++)
        {
            if (PlayerPrefs.HasKey("LevelFirst" + i))
                levelFirst[i - 1] = PlayerPrefs.GetInt("LevelFirst" + i);
            else
            {
                needSave = true;
                PlayerPrefs.SetInt("LevelFirst" + i, 0);
            }
        }

        for (int i = 1; i <= totalThrophies; i++)
        {
            if (PlayerPrefs.HasKey("unlockedThrophies" + i))
                unlockedThrophies[i - 1] = PlayerPrefs.GetInt("unlockedThrophies" + i);
            else
            {
                needSave = true;
                PlayerPrefs.SetInt("unlockedThrophies" + i, 0);
            }
        }

        if (needSave)
            PlayerPrefs.Save();
    }

    /// <summary>
    /// Settings and connection values are captured before DeleteAll and written back after the
    /// defaults are recreated and reloaded. Only progress returns to its defaults.
    /// </summary>
    public static void ResetData()
    {
        int tplayed = GetTimePlayed();
        int cconect = GetCanConnect();
        int hAds = 1;
        if (!GetHasAds())
            hAds = 0;
        string lAndroid = GetlinkAndroid();
        string lIOS = GetlinkIOS();
        float mvol = GetMusicVolume();
        float sfxvol = GetSFXVolume();
        // Divided by 5 because SetQuality multiplies by 5: quality 2 becomes 0.4 and is stored
        // back as 2.
        float qual = (float)GetQuality() / 5;
        PlayerPrefs.DeleteAll();
        CreateData();
        LoadData();
        SetTimePlayed(tplayed);
        SetCanConnect(cconect);
        SetHasAds(hAds);
        SetlinkAndroid(lAndroid);
        SetlinkIOS(lIOS);
        SetMusicVolume(mvol);
        SetSFXVolume(sfxvol);
        SetQuality(qual);
    }

    public static float GetMusicVolume()
    {
        // Turns the stored percentage into 0–1, so 55 returns 0.55.
        return (float)musicVolume / 100;
    }

    public static float GetSFXVolume()
    {
        return (float)effectsVolume / 100;
    }

    public static int GetQuality()
    {
        return quality;
    }

    /// <summary>
    /// Sums stars straight from PlayerPrefs rather than from levelStars, and skips levels that have
    /// no key.
    /// </summary>
    public static int GetColectedStars()
    {
        int result = 0;
        for (int i = 1; i <= totalLevels; i++)
        {
            if (PlayerPrefs.HasKey("LevelStars" + i))
            {
                result += PlayerPrefs.GetInt("LevelStars" + i);
            }
        }

        return result;
    }

    /// <summary>
    /// Level numbers are 1-based, so level 1 reads levelStars[0].
    /// </summary>
    public static int GetLeveStar(int level)
    {
        return levelStars[level - 1];
    }

    public static int GetLeveScore(int level)
    {
        return levelScore[level - 1];
    }

    /// <summary>
    /// Reads the entry for the current level, not for a level passed in.
    /// </summary>
    public static int GetLeveFirst()
    {
        return levelFirst[GetCurrentLevel() - 1];
    }

    public static bool GetHasAds()
    {
        if (hasAds == 1)
            return false;
        else
            return false;
    }

    public static int GetUnlockItemLevel(int pos)
    {
        return unlockItemLevel[pos - 1];
    }

    public static string GetlinkAndroid()
    {
        return linkSAndroid;
    }

    public static string GetlinkIOS()
    {
        return linkSIOS;
    }

    public static int GetCanFbShare()
    {
        return FbShareV;
    }

    public static int GetCanGpShare()
    {
        return GpShareV;
    }

    public static int GetCanConnect()
    {
        return canConnect;
    }

    /// <summary>
    /// Only a stored 1 means show. Any other value, including the 0 that LoadData reads for a
    /// missing key, hides the instructions.
    /// </summary>
    public static bool GetCanShowInstr()
    {
        if (showInstr == 1)
            return true;
        return false;
    }

    public static int GetTimePlayed()
    {
        return timePlayed;
    }

    public static int GetTotalLevels()
    {
        return totalLevels;
    }

    public static int GetSelectableLevels()
    {
        return selectableLevels;
    }

    public static int GetCurrentLevel()
    {
        return currentLevel;
    }

    public static int GetTotalItems()
    {
        return totalItems;
    }

    public static int GetTotalThrophies()
    {
        return totalThrophies;
    }

    public static int GetSelectableItems()
    {
        return selectableItems;
    }

    public static int GetCurrentItem()
    {
        return currentItem;
    }

    public static int[] GetUnlockedTrophies()
    {
        return unlockedThrophies;
    }

    /// <summary>
    /// Reads six floats under the key "Pozition" + world + slot: slots 1–3 hold the position and
    /// 4–6 the rotation, as SetPlayerPositions writes them. For world 1, slot 4 the key is
    /// "Pozition14". Missing keys read as 0.
    /// </summary>
    public static float[] GetPlayerPosition()
    {
        float[] poz = new float[]{
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "1"),
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "2"),
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "3"),
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "4"),
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "5"),
            PlayerPrefs.GetFloat("Pozition" + currentWorld + "6")
           };
        return poz;
    }

    /// <summary>
    /// Overwrites the six slots for the current world and saves. GetPlayerPosition returns them in
    /// the same order.
    /// </summary>
    public static void SetPlayerPositions(Vector3 poz, Vector3 rot)
    {
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "1", poz.x);
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "2", poz.y);
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "3", poz.z);
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "4", rot.x);
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "5", rot.y);
        PlayerPrefs.SetFloat("Pozition" + currentWorld + "6", rot.z);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Trophy numbers are 1-based, so trophy 1 sets unlockedThrophies[0].
    /// </summary>
    public static void SetUnlockedTrophies(int trophy)
    {
        unlockedThrophies[trophy - 1] = 1;
        PlayerPrefs.SetInt("unlockedThrophies" + trophy, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Applies to the current level and keeps only a higher count. With 2 saved, passing 1 changes
    /// nothing and passing 3 stores 3.
    /// </summary>
    public static void SetLeveStar(int stars)
    {
        int level = GetCurrentLevel();
        if (levelStars[level - 1] < stars)
        {
            levelStars[level - 1] = stars;
            PlayerPrefs.SetInt("LevelStars" + level, stars);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Same best-only rule as SetLeveStar, but for an explicitly given level.
    /// </summary>
    public static void SetLeveScore(int level, int score)
    {
        if (levelScore[level - 1] < score)
        {
            levelScore[level - 1] = score;
            PlayerPrefs.SetInt("LevelScore" + level, score);
            PlayerPrefs.Save();
        }
    }

    public static void SetLeveFirst()
    {

        int level = GetCurrentLevel();

        levelFirst[level - 1] = 1;
        PlayerPrefs.SetInt("LevelFirst" + level, 1);
        PlayerPrefs.Save();
    }

    public static void SetHasAds(int a)
    {
        hasAds = a;
        PlayerPrefs.SetInt("hasAds", hasAds);
        PlayerPrefs.Save();
    }

    public static void SetlinkAndroid(string s)
    {
        linkSAndroid = s;
        PlayerPrefs.SetString("linkSAndroid", linkSAndroid);
        PlayerPrefs.Save();
    }

    public static void SetlinkIOS(string s)
    {
        linkSIOS = s;
        PlayerPrefs.SetString("linkSIOS", linkSIOS);
        PlayerPrefs.Save();
    }

    public static void SetCanFbShare(int val)
    {
        FbShareV = val;
        PlayerPrefs.SetInt("FbShareV", FbShareV);
        PlayerPrefs.Save();
    }

    public static void SetCanGpShare(int val)
    {
        GpShareV = val;
        PlayerPrefs.SetInt("GpShareV", GpShareV);
        PlayerPrefs.Save();
    }

    public static void SetCanConnect(int val)
    {
        canConnect = val;
        PlayerPrefs.SetInt("canConnect", canConnect);
        PlayerPrefs.Save();
    }

    public static void SetTimePlayed(int times)
    {
        timePlayed = times;
        PlayerPrefs.SetInt("timePlayed", timePlayed);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Each call unlocks one more level by adding one to the saved count.
    /// </summary>
    public static void SetSelectableLevels()
    {
        selectableLevels++;
        PlayerPrefs.SetInt("selectableLevels", selectableLevels);
        PlayerPrefs.Save();
    }

    public static void SetCurrentLevel(int nr)
    {
        currentLevel = nr;
        PlayerPrefs.SetInt("currentLevel", currentLevel);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Takes a 0–1 value and floors the percentage, so 0.557 is stored as 55.
    /// </summary>
    public static void SetMusicVolume(float nr)
    {
        musicVolume = UnityEngine.Mathf.FloorToInt(nr * 100);
        PlayerPrefs.SetInt("musicVolume", musicVolume);
        PlayerPrefs.Save();
    }

    public static void SetSFXVolume(float nr)
    {
        effectsVolume = UnityEngine.Mathf.FloorToInt(nr * 100);
        PlayerPrefs.SetInt("effectsVolume", effectsVolume);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Scales by 5 and truncates, so 0.5 becomes 2.
    /// </summary>
    public static void SetQuality(float nr)
    {
        quality = (int)(nr * 5);
        PlayerPrefs.SetInt("quality", quality);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Once this is cleared, Instructions.Awake no longer shows the overlay on later loads.
    /// </summary>
    public static void SetDontShowInstr()
    {
        showInstr = 0;
        PlayerPrefs.SetInt("showInstr", showInstr);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stops at totalItems, so with 3 cars a call at 3 does nothing.
    /// </summary>
    public static void SetSelectableItems()
    {
        if (selectableItems < totalItems)
        {
            selectableItems++;
            PlayerPrefs.SetInt("selectableItems", selectableItems);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// MainMenu calls this only for cars within the selectable count.
    /// </summary>
    public static void SetCurrentItem(int nr)
    {
        currentItem = nr;
        PlayerPrefs.SetInt("currentItem", currentItem);
        PlayerPrefs.Save();
    }
}
