using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Registration order sets the scene indices used by Application.LoadLevelAsync(int) and
    /// Application.loadedLevel: MainMenu is 0, and Level_2, Level_7 and Level_10 are 1 to 3. The
    /// three level names share LevelScene, so they build identical objects. Calling Add twice
    /// appends duplicates, and lookup by name finds the first.
    /// </summary>
    public static void Add()
    {
        Player.scenes.Add(new KeyValuePair<string, Action>("MainMenu", MainMenuScene));
        foreach (string level in new[] { "Level_2", "Level_7", "Level_10" })
        {
            Player.scenes.Add(new KeyValuePair<string, Action>(level, LevelScene));
        }
    }

    /// <summary>
    /// A null parent makes a root object. Player.Frame wakes root objects, and Player.Load destroys
    /// them on the next scene change unless DontDestroyOnLoad marked them. The parent is set before
    /// SetActive because Wake checks activeInHierarchy, which depends on the parent.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes one new GameObject, which carries its Transform and the single component T.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component, new()
    {
        return Obj(name, parent, active).AddComponent<T>();
    }

    static UILabel Label(string name, Transform parent, string text)
    {
        UILabel label = Add<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    static UIButton Button(string name, Transform parent, Action onClick, bool active = true)
    {
        UIButton button = Add<UIButton>(name, parent, active);
        button.onClick.Add(onClick);
        return button;
    }

    /// <summary>
    /// Every panel starts inactive, so nothing beneath it is woken or updated until something
    /// activates the panel.
    /// </summary>
    static UIPanel Panel(string name, Transform parent)
    {
        return Add<UIPanel>(name, parent, false);
    }

    /// <summary>
    /// A texture object with a child button named after it plus "Button", so "Ads1" gets a child
    /// "Ads1Button". The active flag applies only to the texture object, and the child follows it
    /// through activeInHierarchy.
    /// </summary>
    static UITexture Promo(string name, Transform parent, Action onClick, bool active)
    {
        UITexture texture = Add<UITexture>(name, parent, active);
        Button(name + "Button", texture.transform, onClick);
        return texture;
    }

    /// <summary>
    /// LevelScene passes its pause panel as both settings and promo, so in a level the sliders,
    /// banner, ads and carousel all sit under pause.
    /// </summary>
    static void Wire(GameManager gm, Transform settings, Transform promo, Transform root)
    {
        gm.xmlUrl = "file://data/mobilegames.xml";
        gm.adsWebUrl = "file://data/supergames.xml";
        gm.volumeBars = new UISlider[3];
        string[] names = { "Music", "SFX", "Quality" };
        // The slider index is fixed: 0 is Music, 1 is SFX and 2 is Quality. The names array and
        // the three handler lines below must keep the same order, or a slider drives the wrong
        // setting.
        for (int i = 0; i < 3; i++)
        {
            gm.volumeBars[i] = Add<UISlider>(names[i], settings);
        }
        gm.volumeBars[0].onChange.Add(gm.OnValueChangeMusic);
        gm.volumeBars[1].onChange.Add(gm.OnValueChangeSFX);
        gm.volumeBars[2].onChange.Add(gm.OnValueChangeQuality);
        // Only the banner starts active. The three ad textures and the carousel start hidden.
        gm.bannerVitality = Promo("Banner", promo, gm.BannerButton, true);
        gm.ads1WebVitality = new[] { Promo("Ads1", promo, gm.Ads1Button, false) };
        gm.ads2WebVitality = new[] { Promo("Ads2", promo, gm.Ads2Button, false) };
        gm.ads3WebVitality = new[] { Promo("Ads3", promo, gm.Ads3Button, false) };
        gm.adsVitality = Obj("AdsCarousel", promo, false);
        // The Renderer is added so that renderer on the carousel returns a component and not null.
        gm.adsVitality.AddComponent<Renderer>();
        gm.exitPanel = Add<UIPanel>("ExitPanel", root, false);
        Label("Question", gm.exitPanel.transform, "Exit the game?");
        Button("YesButton", gm.exitPanel.transform, gm.YesButton);
        Button("NoButton", gm.exitPanel.transform, gm.NoButton);
    }

    static GameObject LoadingScreen()
    {
        // LoadingScreen is an active root, and its Loading child is inactive. Hints and RotateAxis
        // therefore stay unawoken until the caller activates the returned child.
        GameObject load = Obj("Loading", Obj("LoadingScreen", null).transform, false);
        Hints hints = load.AddComponent<Hints>();
        hints.hintText = Label("Hint", load.transform, "");
        hints.loading = Obj("Wheel", load.transform).transform;
        Add<RotateAxis>("Loader", load.transform);
        return load;
    }

    static void MainMenuScene()
    {
        GameManager gm = Add<GameManager>("GameManager", null);
        gm.mainCamera = Add<Camera>("Main Camera", null);
        MainMenu menu = Add<MainMenu>("MainMenu", null);
        menu.carStand = Obj("CarStand", null, false);
        menu.itemPlatform = Obj("CarPlatform", menu.carStand.transform).transform;
        // Car1 to Car3 sit under the platform, which is inside the inactive car stand.
        for (int i = 1; i <= 3; i++) Obj("Car" + i, menu.itemPlatform);
        Transform root = Obj("UI Root", null).transform;
        menu.menuButtons = new[] { Button("GoToLast", root, menu.GoToLast, false) };

        UIPanel settings = Panel("Settings", root);
        Button("ResetData", settings.transform, menu.ResetData);
        // The reset window is hidden inside the settings panel, which is also hidden.
        menu.resetWindow = Obj("ResetWindow", settings.transform, false);
        Label("Question", menu.resetWindow.transform, "Reset all progress?");
        Button("ResetDataYes", menu.resetWindow.transform, menu.ResetDataYes);
        Button("ResetDataNo", menu.resetWindow.transform, menu.ResetDataNo);

        UIPanel credits = Panel("Credits", root);
        // Index 0 is the normal credits view and 1 is the Facebook view. Both are active, but they
        // stay hidden because the credits panel is.
        menu.creditPanels = new[] { Obj("CreditsNormal", credits.transform), Obj("CreditsFacebook", credits.transform) };
        Label("Text", menu.creditPanels[0].transform, "3D Parking City Rumble");
        Label("Text", menu.creditPanels[1].transform, "3D Parking City Rumble on Facebook");
        Button("creditsFacebook", credits.transform, menu.creditsFacebook);
        Button("creditsGooglePlus", credits.transform, menu.creditsGooglePlus);
        Button("creditsTwitter", credits.transform, menu.creditsTwitter);
        Button("creditsMoreGames", credits.transform, menu.creditsMoreGames);

        UIPanel start = Panel("StartScreen", root);
        Button("GoToSelect", start.transform, menu.GoToSelect);
        Button("GoToSettings", start.transform, menu.GoToSettings);
        Button("GoToCredits", start.transform, menu.GoToCredits);
        // Makes one marketing button per public field of GameMarketingButton. The object name
        // drops the first two characters of the field name, so a field named abShop would give
        // "Shop". The Label shows that name. SetValue(true) then sets that field on its own
        // button, so every public field must be a bool with a name of at least two characters.
        foreach (System.Reflection.FieldInfo kind in typeof(GameMarketingButton).GetFields())
        {
            GameMarketingButton marketing = Add<GameMarketingButton>(kind.Name.Substring(2), start.transform);
            marketing.gameObject.AddComponent<UISprite>();
            marketing.gameObject.AddComponent<Collider>();
            Label("Label", marketing.transform, marketing.name);
            kind.SetValue(marketing, true);
        }

        UIPanel select = Panel("Select", root);
        Button("GoToPrevItem", select.transform, menu.GoToPrevItem);
        Button("GoToNextItem", select.transform, menu.GoToNextItem);
        Button("GoToLevelSelect", select.transform, menu.GoToLevelSelect);
        menu.totalStarsTxt = Label("TotalStars", select.transform, "");
        menu.carLock = Obj("CarLock", select.transform).transform;
        // Transform.position adds local offsets up the parent chain, so the lock's position is
        // this offset plus its parents' positions.
        menu.carLock.localPosition = new Vector3(0, -549, 0);
        menu.carLockTxt = Label("CarLockText", menu.carLock, "");

        UIPanel levelSelect = Panel("LevelSelect", root);
        // MainMenu sees the panels in this order: settings, credits, start, select, levelSelect.
        // Inserting a panel shifts every index after it.
        menu.menuPanels = new[] { settings, credits, start, select, levelSelect };
        UIScrollView scroll = Add<UIScrollView>("LevelScroll", levelSelect.transform);
        ScrollViewButtons scrollButtons = scroll.gameObject.AddComponent<ScrollViewButtons>();
        Button("PrevBtn", levelSelect.transform, scrollButtons.PrevBtn);
        Button("NextBtn", levelSelect.transform, scrollButtons.NextBtn);
        menu.levelHolder = Obj("Grid", scroll.transform).transform;
        // Builds Level_1 to Level_20 under Grid. Each has an empty label, a LevelLock, and Star1
        // to Star3, each holding an inactive "star", e.g. Level_5/Star2/star.
        for (int i = 1; i <= 20; i++)
        {
            Transform level = Add<LevelButton>("Level_" + i, menu.levelHolder).transform;
            Label("Label", level, "");
            Obj("LevelLock", level);
            for (int j = 1; j <= 3; j++) Obj("star", Obj("Star" + j, level).transform, false);
        }

        // Wire runs after the panels exist because it parents objects into settings, start and
        // root.
        Wire(gm, settings.transform, start.transform, root);
        menu.load = LoadingScreen();
    }

    static void LevelScene()
    {
        GameManager gm = Add<GameManager>("GameManager", null);
        CameraRotation cameraRotation = Add<CameraRotation>("Main Camera", null);
        GameMenu menu = Add<GameMenu>("GameMenu", null);
        menu.cameraC = cameraRotation;
        // The Car root carries CarControl and a Collider, and four ParkingWheel children numbered
        // 1 to 4.
        cameraRotation.carControl = Add<CarControl>("Car", null);
        gm.mainCamera = cameraRotation.gameObject.AddComponent<Camera>();
        cameraRotation.carControl.gameObject.AddComponent<Collider>();
        for (int i = 1; i <= 4; i++)
        {
            ParkingWheel wheel = Add<ParkingWheel>("Wheel" + i, cameraRotation.carControl.transform);
            wheel.wheel = i;
            wheel.gameObject.AddComponent<Collider>();
        }
        Add<Collider>("ParkingSpot", null);
        Transform levels = Obj("Levels", null).transform;
        // nivele[i - 1] holds the inactive LevelVals object for level i. Its timeW is 35 + 5 * i,
        // so Level1 gets 40 and Level20 gets 135.
        menu.nivele = new GameObject[20];
        for (int i = 1; i <= 20; i++)
        {
            menu.nivele[i - 1] = Add<LevelVals>("Level" + i, levels, false).gameObject;
            menu.nivele[i - 1].GetComponent<LevelVals>().timeW = 35 + 5 * i;
        }
        Instructions instructions = Add<Instructions>("Instructions", null);
        // The Move label is nested under Instr. InstrMobile starts hidden, and moveObjM is an
        // empty array.
        instructions.instr = Label("Instr", instructions.transform, "Park the car between the lines").gameObject;
        instructions.moveObj = Label("Move", instructions.instr.transform, "Drive with the arrow keys").gameObject;
        instructions.instrMobile = Obj("InstrMobile", instructions.transform, false);
        instructions.moveObjM = new GameObject[0];

        Transform root = Obj("UI Root", null).transform;
        UIPanel pause = Panel("Pause", root);
        UIPanel results = Panel("Results", root);
        UIPanel game = Panel("GameScreen", root);
        // GameMenu sees the panels in this order: pause, results, game.
        menu.menuPanels = new[] { pause, results, game };
        Button("GoToGame", pause.transform, menu.GoToGame);
        Button("RestartLevel", pause.transform, menu.RestartLevel);
        Button("GoToMenu", pause.transform, menu.GoToMenu);
        menu.resultStars = new GameObject[3];
        // Star1 to Star3 start hidden under results. A second RestartLevel and GoToMenu pair
        // follows, with the same names as the pair in pause.
        for (int i = 0; i < 3; i++) menu.resultStars[i] = Obj("Star" + (i + 1), results.transform, false);
        menu.levelScore = Label("Message", results.transform, "");
        menu.newCarText = Label("NewCar", results.transform, "");
        menu.nextLevelBtn = Button("NextLevel", results.transform, menu.NextLevel, false).gameObject;
        Button("RestartLevel", results.transform, menu.RestartLevel);
        Button("GoToMenu", results.transform, menu.GoToMenu);
        menu.levelText = Label("Level", game.transform, "");
        menu.timeText = Label("Time", game.transform, "");
        menu.progressbarlife = Add<UIProgressBar>("Life", game.transform);
        // The life bar starts full.
        menu.progressbarlife.value = 1;
        Button("GoToPause", game.transform, menu.GoToPause);
        Button("PauseGame", game.transform, menu.PauseGame);
        menu.forwardBtn = Add<VCButtonBase>("Forward", game.transform);
        menu.backwardBtn = Add<VCButtonBase>("Backward", game.transform);
        menu.shifterBtn = Add<VCButtonBase>("Shifter", game.transform);
        menu.volan = Obj("SteeringWheel", game.transform);

        Wire(gm, pause.transform, pause.transform, root);
        menu.load = LoadingScreen();
    }
}
