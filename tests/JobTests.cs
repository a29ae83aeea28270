/*
 * End-to-end tests drive the game with text commands (click, slide, wait, drive, park, crash,
 * key). They assert on the returned screen text, on PlayerPrefs and SaveManager values, on engine
 * settings and on the console output that Play captures. Most tests begin with Game.Start(false)
 * for the plain build; one uses Game.Start(true) for the Facebook page. Before opening a menu, a
 * test may seed progress with Stars and SaveManager setters. Do then chains the commands and
 * returns only the last screen.
 */
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Inherits Play. xUnit builds a new instance per test, so Play's constructor resets static state
/// and starts a fresh output capture before each test.
/// </summary>
public class JobTests : Play
{
    [Fact]
    public void FirstStartCreatesTheSavedDataPlaysMenuMusicAndCountsThePlay()
    {
        Game.Start(false);
        Assert.True(AudioController.IsPlaying("Menu"));
        Assert.Contains("  StartScreen", Game.Screen());
        // A first start writes the defaults: one level and one car unlocked, music 55 and effects
        // 20 out of 100, quality 2, and no plays counted yet.
        Assert.Equal(new[] { 1, 1, 1, 1, 55, 20, 2, 0 }, new[] { "selectableLevels", "currentLevel", "selectableItems", "currentItem", "musicVolume", "effectsVolume", "quality", "timePlayed" }.Select(PlayerPrefs.GetInt));
        // Saved volumes are percentages, and each audio category gets the value divided by 100, so
        // 55 becomes 0.55 and 20 becomes 0.2.
        Assert.Equal(0.55f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(0.2f, AudioController.GetCategoryVolume("SFX"));
        // The play counter reaches 1 only after time has passed, and by then quality level 2 is
        // applied and the Android link is stored.
        Do("wait 2");
        Assert.Equal(1, PlayerPrefs.GetInt("timePlayed"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.NotEmpty(SaveManager.GetlinkAndroid());
    }

    [Fact]
    public void MenuGoesToSettingsAndCreditsAndBackThroughItsHistory()
    {
        Game.Start(false);
        // GoToLast is rendered only when there is a screen to go back to, so it is absent on the
        // start screen and back again after returning.
        Assert.DoesNotContain("GoToLast", Game.Screen());
        Assert.Contains("  Settings", Do("click GoToSettings"));
        Assert.Contains("GoToLast", Game.Screen());
        Assert.Contains("  StartScreen", Do("click GoToLast"));
        Assert.DoesNotContain("GoToLast", Game.Screen());
        string credits = Do("click GoToCredits");
        // Outside Facebook, the credits show the normal variant and not the Facebook one.
        Assert.Contains("CreditsNormal", credits);
        Assert.DoesNotContain("CreditsFacebook", credits);
        // Back from credits, then two steps forward reach level select. The two backs that follow
        // must retrace Select and then StartScreen in that order.
        Do("click GoToLast", "click GoToSelect", "click GoToLevelSelect");
        Assert.Contains("  Select", Do("click GoToLast"));
        Assert.Contains("  StartScreen", Do("click GoToLast"));
    }

    [Fact]
    public void SlidersSaveTheVolumesAndSetTheQualityHalfASecondLater()
    {
        Game.Start(false);
        // Volume sliders store their value as a percentage. The quality slider is multiplied by
        // five, so 0.6 gives 3 and 0.8 gives 4.
        Do("wait 1", "click GoToSettings", "slide Music 0.8", "slide SFX 0.3", "slide Quality 0.6");
        Assert.Equal(80, PlayerPrefs.GetInt("musicVolume"));
        Assert.Equal(0.8f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(30, PlayerPrefs.GetInt("effectsVolume"));
        Assert.Equal(0.3f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal(3, PlayerPrefs.GetInt("quality"));
        // The saved quality changes at once, but the engine quality level stays 2 until half a
        // second has passed.
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Do("wait 0.5");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        // Quality 3 sets the camera far clip to 170 and the fog end to 180, with fog off.
        // RuleTests checks levels 0 and 5.
        Assert.Equal(170, Game.Find("Main Camera").GetComponent<Camera>().farClipPlane);
        Assert.Equal(180, RenderSettings.fogEndDistance);
        Assert.False(RenderSettings.fog);
    }

    [Fact]
    public void ResetBehindYesNoClearsProgressAndKeepsSettingsAndPlayCount()
    {
        Game.Start(false);
        Do("wait 2");
        // Stars(3, 3) gives levels 1 and 2 three stars each, 6 in total, and the two setters
        // unlock one more level and one more car so the reset has progress to undo.
        Stars(3, 3);
        SaveManager.SetSelectableLevels();
        SaveManager.SetSelectableItems();
        Do("click GoToSettings", "slide Music 0.7", "slide Quality 0.8", "click ResetData");
        // No closes the dialog and leaves the data untouched, as the unchanged total of 6 shows.
        Assert.DoesNotContain("ResetWindow", Do("click ResetDataNo"));
        Assert.Equal(6, SaveManager.GetColectedStars());
        Assert.Contains("ResetWindow", Do("click ResetData"));
        Assert.DoesNotContain("ResetWindow", Do("click ResetDataYes"));
        Assert.Equal(0, SaveManager.GetColectedStars());
        Assert.Equal(0, SaveManager.GetLeveStar(1));
        Assert.Equal(1, SaveManager.GetSelectableLevels());
        Assert.Equal(1, SaveManager.GetSelectableItems());
        // Yes clears stars, unlocked levels and unlocked cars. It keeps music 70, quality 4 (0.8 ×
        // 5) and the play count of 1.
        Assert.Equal(new[] { 70, 4, 1 }, new[] { "musicVolume", "quality", "timePlayed" }.Select(PlayerPrefs.GetInt));
    }

    [Fact]
    public void CarSelectShowsStarsLocksAndMakesUnlockedCarsCurrent()
    {
        Game.Start(false);
        // Stars(3, 3, 2) totals 8, which the select screen reports with the plural word. The
        // second car is unlocked, and 8 is below the 16 the third car needs.
        Stars(3, 3, 2);
        SaveManager.SetSelectableItems();
        Assert.Contains("TotalStars: 8  stars", Do("click GoToSelect", "wait 1"));
        string screen = Do("click GoToNextItem", "wait 1");
        // Moving to an unlocked car makes it current. The platform moves 1.5 units per car, and
        // the lock is kept at y -549.
        Assert.Equal(2, SaveManager.GetCurrentItem());
        Assert.Contains("CarPlatform (1.5, 0, 0)", screen);
        Assert.Contains("CarLock (0, -549, 0)", screen);
        screen = Do("click GoToNextItem", "wait 1");
        Assert.Contains("CarPlatform (3, 0, 0)", screen);
        // The third car needs 16 stars, so the lock moves to y -439 with its message, and the
        // current car stays 2.
        Assert.Contains("CarLock (0, -439, 0)\n      CarLockText: GET  AT  LEAST   16   STARS  TO  UNLOCK  THIS  CAR", screen);
        Assert.Equal(2, SaveManager.GetCurrentItem());
        Do("click GoToNextItem", "wait 1");
        // Next from the last car wraps to car 1, which is unlocked and becomes current.
        Assert.Equal(1, SaveManager.GetCurrentItem());
    }

    [Fact]
    public void LevelSelectShowsUnlockedLevelsWithStarsScrollsAndLoadsTheLevel()
    {
        Game.Start(false);
        // Level 1 gets two stars and one more level is unlocked, so levels 1 and 2 are open and
        // level 3 shows its lock.
        Stars(2);
        SaveManager.SetSelectableLevels();
        string screen = Do("click GoToSelect", "click GoToLevelSelect");
        Assert.Contains("Label: 20", screen);
        Assert.False(Shown("Level_1", "LevelLock"));
        Assert.True(Shown("Star2", "star"));
        Assert.False(Shown("Star3", "star"));
        Assert.False(Shown("Level_2", "LevelLock"));
        Assert.True(Shown("Level_3", "LevelLock"));
        // Next and Prev set the scroll view's drag amount to +1 and -1.
        Do("click NextBtn");
        Assert.Equal(1f, Game.Find("LevelScroll").GetComponent<UIScrollView>().dragAmount.x);
        Do("click PrevBtn");
        Assert.Equal(-1f, Game.Find("LevelScroll").GetComponent<UIScrollView>().dragAmount.x);
        // Clicking an open level shows its number, stores it as the current level and loads a
        // scene.
        Assert.Contains("Level: 2", Do("click Level_2"));
        Assert.Equal(2, SaveManager.GetCurrentLevel());
        Assert.Equal(1, Application.loadedLevel);
    }

    [Fact]
    public void LevelShowsItsObjectAndCountsDownInMinutesAndSeconds()
    {
        // Level 5 runs for one minute. After 1.5 s, the 58.5 s left are displayed as 00:59.
        string screen = StartLevel(5);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Contains("Levels\n  Level5\n", screen);
        Assert.Contains("Time: 01:00", screen);
        // The car accepts input while the level runs.
        Assert.True(((CarControl)Object.FindObjectOfType(typeof(CarControl))).canControl);
        Assert.Contains("Time: 00:59", Do("wait 1.5"));
    }

    [Fact]
    public void ParkingWithFourWheelsScoresSavesStarsAndUnlocksTheNextLevel()
    {
        StartLevel(1);
        // Three wheels in the spot keep the game screen running. Only four wheels finish the
        // level.
        Assert.Contains("GameScreen", Do("drive 2", "park 3"));
        string screen = Do("park 4");
        // 380 fits the rule checked in RuleTests, ten points per remaining second: level 1's 40 s
        // less the two driven seconds.
        Assert.Contains("Message: Score: 380", screen);
        Assert.Contains("Star1 Star2 Star3", screen);
        Assert.Contains("NextLevel", screen);
        // Three stars are saved under the level's key, level 2 becomes selectable, and control of
        // the car is taken away at the result.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars1"));
        Assert.Equal(2, PlayerPrefs.GetInt("selectableLevels"));
        Assert.False(((CarControl)Object.FindObjectOfType(typeof(CarControl))).canControl);
    }

    [Fact]
    public void CrashesLowerLifeAndScoreUntilTheLevelFails()
    {
        StartLevel(1);
        // Each crash removes a quarter of life and 40 points. The fourth crash brings life to 0
        // and fails the level without offering NextLevel.
        Assert.Contains("Life [0.75]", Do("crash"));
        Assert.Equal(-40, GameMenu.Instance.gameScore);
        string screen = Do("crash", "crash", "crash");
        Assert.Contains("Message: Failed! Try again!", screen);
        Assert.DoesNotContain("NextLevel", screen);
    }

    [Fact]
    public void ClockRunningOutEndsTheLevel()
    {
        StartLevel(1);
        // Level 1 lasts 40 s: after 39 s the clock shows 00:01, and one more second expires it
        // without saving any stars.
        Assert.Contains("Time: 00:01", Do("wait 39"));
        Assert.Contains("Message: TIME EXPIRED! TRY AGAIN!", Do("wait 1"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelStars1"));
    }

    [Fact]
    public void PauseStopsTheClockUntilTheGameResumes()
    {
        StartLevel(1);
        // While paused, the clock text is hidden and ten seconds pass uncounted, so resuming shows
        // 40 − 2 = 38 s.
        string screen = Do("wait 2", "click GoToPause", "wait 10");
        Assert.Contains("  Pause", screen);
        Assert.DoesNotContain("Time:", screen);
        Assert.Contains("Time: 00:38", Do("click GoToGame"));
        Assert.Contains("Time: 00:37", Do("wait 1"));
    }

    [Fact]
    public void AfterTheResultsNextLevelRestartAndMenu()
    {
        StartLevel(1);
        string screen = Do("park 4", "click NextLevel");
        // Level 2 lasts 45 s. A restart puts the clock back to 00:45 and keeps level 2 as the
        // current level.
        Assert.Contains("Levels\n  Level2\n", screen);
        Assert.Contains("Time: 00:45", screen);
        Assert.Contains("Time: 00:43", Do("wait 2"));
        Assert.Contains("Time: 00:45", Do("click GoToPause", "click RestartLevel"));
        Assert.Equal(2, SaveManager.GetCurrentLevel());
        screen = Do("click GoToPause", "click GoToMenu");
        Assert.Equal(0, Application.loadedLevel);
        Assert.Contains("  StartScreen", screen);
        // Going to the menu loads scene 0, and exactly one LoadingScreen object may exist
        // afterwards.
        Assert.Single(Player.objects, go => go.name == "LoadingScreen");
    }

    [Fact]
    public void InstructionsShowOnTheFirstGameAndHideAfterTheFirstDrive()
    {
        string screen = StartLevel(1);
        // Instructions show on the first game. They survive drive 1 plus 1.9 s of waiting, are
        // gone 0.2 s later, and do not return after a restart.
        Assert.Contains("Move: Drive with the arrow keys", screen);
        Assert.Contains("Move:", Do("drive 1", "wait 1.9"));
        screen = Do("wait 0.2");
        Assert.DoesNotContain("Move:", screen);
        Assert.Contains("Instr:", screen);
        Do("click GoToPause", "click RestartLevel");
        Assert.DoesNotContain("Instr:", Game.Screen());
    }

    [Fact]
    public void LoadingScreenShowsAHintAndSpinsItsLoader()
    {
        Game.Start(false);
        // Loader and Wheel are looked up before the level is chosen, so their rotation can still
        // be read once loading is over.
        Transform loader = MainMenu.Search(MainMenu.Instance.load.transform, "Loader");
        Transform wheel = MainMenu.Search(MainMenu.Instance.load.transform, "Wheel");
        string screen = Do("click GoToSelect", "click GoToLevelSelect", "click Level_1");
        // The hint array is private, so it is read by reflection and the screen may show any one
        // of its entries.
        string[] hints = (string[])typeof(Hints).GetField("hint", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(new Hints());
        // The output up to the game music must match exactly: menu music, the menu objects, then
        // the loading screen with one hint and both spinners, then the game music.
        Assert.Contains(hints, hint => screen.StartsWith("music: Menu\nGameManager Main Camera MainMenu\nUI Root\n  GoToLast\nLoadingScreen\n  Loading\n    Hint: " + hint + "\n    Wheel Loader\nmusic: Game\n"));
        // Once the game music has started, the Loading panel no longer appears.
        Assert.DoesNotContain("  Loading\n", screen.Substring(screen.IndexOf("music: Game\n")));
        Assert.Single(Player.objects, go => go.name == "LoadingScreen");
        // Both spinners end up rotated by the same angle, compared to two decimal places.
        Assert.Equal(-200f / 30, loader.eulerAngles.z, 2);
        Assert.Equal(-200f / 30, wheel.eulerAngles.z, 2);
    }

    [Fact]
    public void PromoXmlSavesTheLinksShowsTheWebAdsAndOpensThem()
    {
        Game.Start(false);
        // Ads are absent at start. Half a second later, the promo data has stored the links,
        // rendered the third ad button and loaded a 120-pixel-wide ad image.
        Assert.DoesNotContain("Ads1", Game.Screen());
        string screen = Do("wait 0.5");
        Assert.Equal("https://apps.example/app/3d-parking-city-rumble", PlayerPrefs.GetString("linkSIOS"));
        Assert.Contains("Ads3Button", screen);
        Assert.Equal(120, GameUtil.adsWebTexture[2].width);
        Do("click Ads2Button", "click AndroidBtn");
        GameUtil.link = "http://www.games.example/banner.html";
        Do("click BannerButton");
        // Output before the first OpenURL is ignored. The three URLs must appear in click order:
        // the second ad, the Android store page, then whatever GameUtil.link holds when the banner
        // is clicked.
        Assert.Equal("OpenURL http://www.games.example/games/city-drift.html\nOpenURL https://play.example/store/apps/details?id=com.example.parking3d.cityrumble\nOpenURL http://www.games.example/banner.html\n", output.ToString().Substring(output.ToString().IndexOf("OpenURL")));
    }

    [Fact]
    public void InsideFacebookThePageIsInjectedAndShareAsksToSignIn()
    {
        Game.Start(true);
        // Starting with true takes the Facebook path: a script with the game id is evaluated on
        // the page, and GameUtil.isInit is set.
        Assert.Contains("ExternalEval var gameid=51", output.ToString());
        Assert.True(GameUtil.isInit);
        string screen = Do("wait 1");
        Assert.Contains("FacebookStuff", screen);
        // Inside Facebook, the Facebook panel shows, and the More Games, Android and ad buttons
        // stay hidden.
        Assert.DoesNotContain("MoreGamesBtn", screen);
        Assert.DoesNotContain("AndroidBtn", screen);
        Assert.DoesNotContain("Ads1", screen);
        Do("click FacebookShare");
        // Sharing without a session asks for a login with these two permissions, and the credits
        // switch to the Facebook variant.
        Assert.Contains("FB.Login public_profile,publish_actions", output.ToString());
        Assert.Contains("CreditsFacebook", Do("click GoToCredits"));
    }

    [Fact]
    public void CreditsButtonsOpenTheirLinks()
    {
        Game.Start(false);
        Do("click GoToCredits", "click creditsFacebook", "click creditsGooglePlus", "click creditsTwitter", "click creditsMoreGames");
        // Each credits button opens its own address, in click order.
        Assert.Contains("OpenURL https://www.facebook.com/examplegames\nOpenURL https://plus.google.com/000000000000000000000\nOpenURL https://twitter.com/examplegames\nOpenURL http://www.games.example/\n", output.ToString());
    }

    [Fact]
    public void EscapeOpensTheExitDialogThatPausesTheGameNoResumesAndYesQuits()
    {
        Assert.DoesNotContain("ExitPanel", StartLevel(1));
        // Escape shows the exit dialog during play, and the displayed time stays at 00:38 while
        // the dialog is open.
        Assert.Contains("ExitPanel", Do("wait 2", "key Escape"));
        Assert.Contains("Time: 00:38", Do("wait 3"));
        Assert.DoesNotContain("ExitPanel", Do("click NoButton"));
        Assert.Contains("Time: 00:34", Do("wait 1"));
        // Escape also opens the dialog from the menu. Yes sets Player.quit and writes Quit as the
        // last output line.
        Assert.Contains("ExitPanel", Do("click GoToPause", "click GoToMenu", "key Escape"));
        Do("click YesButton");
        Assert.True(Player.quit);
        Assert.EndsWith("Quit\n", output.ToString());
    }

    [Fact]
    public void CenterOnItemSpringsTheListToTheItemAndLightsUnlockedItems()
    {
        Game.Start(false);
        // Builds a panel holding a scroll view and a list of four items at x 100 to 400. Each item
        // has a UISprite child and a UISpriteBg child.
        GameObject panel = new GameObject("Panel");
        panel.AddComponent<UIPanel>();
        panel.AddComponent<UIScrollView>();
        panel.transform.localPosition = new Vector3(0, 7, 0);
        GameObject list = new GameObject("List");
        list.transform.parent = panel.transform;
        CenterOnItem center = list.AddComponent<CenterOnItem>();
        center.loading = new GameObject("Loading");
        for (int i = 1; i <= 4; i++)
        {
            GameObject item = new GameObject("Item" + i);
            item.transform.parent = list.transform;
            item.transform.localPosition = new Vector3(100 * i, 0, 0);
            new GameObject("UISprite").transform.parent = item.transform;
            new GameObject("UISpriteBg").transform.parent = item.transform;
        }
        Player.Frame();
        SaveManager.SetUnlockedTrophies(2);
        // Centering on item 3 (x 300) moves the panel to x -300 and keeps its y of 7.
        center.CenterOn(3);
        Assert.Equal(-300f, panel.transform.localPosition.x);
        Assert.Equal(7f, panel.transform.localPosition.y);
        // With trophies set to 2, item 2 shows its UISprite and hides its background, item 1 shows
        // only its background, and the loading object is deactivated.
        Assert.True(Shown("Item2", "UISprite"));
        Assert.False(Shown("Item2", "UISpriteBg"));
        Assert.False(Shown("Item1", "UISprite"));
        Assert.True(Shown("Item1", "UISpriteBg"));
        Assert.False(center.loading.activeSelf);
    }

    [Fact]
    public void SaveManagerCallsPersistInTheSavedFile()
    {
        // Values are written to a temporary file. Reset then clears static state and the file is
        // reopened, so each getter below must read the value back from the file.
        string file = Path.GetTempFileName();
        PlayerPrefs.Open(file);
        SaveManager.CreateAndLoadData();
        SaveManager.SetCurrentLevel(2);
        SaveManager.SetLeveScore(2, 300);
        SaveManager.SetLeveFirst();
        SaveManager.SetUnlockedTrophies(3);
        SaveManager.SetPlayerPositions(new Vector3(1, 2, 3), new Vector3(4, 5, 6));
        SaveManager.SetCanFbShare(0);
        SaveManager.SetCanGpShare(0);
        Reset();
        PlayerPrefs.Open(file);
        SaveManager.CreateAndLoadData();
        Assert.Equal(300, SaveManager.GetLeveScore(2));
        Assert.Equal(1, SaveManager.GetLeveFirst());
        // Trophy 3 sets the third of four slots.
        Assert.Equal(new[] { 0, 0, 1, 0 }, SaveManager.GetUnlockedTrophies());
        // The two saved positions come back as six floats in order.
        Assert.Equal(new[] { 1f, 2, 3, 4, 5, 6 }, SaveManager.GetPlayerPosition());
        Assert.Equal(0, SaveManager.GetCanFbShare());
        Assert.Equal(0, SaveManager.GetCanGpShare());
        File.Delete(file);
    }
}
