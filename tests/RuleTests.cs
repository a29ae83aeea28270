/*
 * Rule tests pin star thresholds, score arithmetic, when NextLevel and new cars appear, the
 * in-game pause, car-lock wrapping, failing promo XML, quality extremes and marketing buttons.
 * They use the Play helpers and read back the screen text, SaveManager values and engine settings.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
    [Fact]
    public void StarsFollowTheScoreThresholdsAndTheBestIsKept()
    {
        StartLevel(1);
        // Each pair brackets a star threshold by a fraction of a second of waiting before parking:
        // 15.1 s still earns 3 stars, 15.3 s only 2.
        foreach (var run in new[] { ("15.1", 3), ("15.3", 2), ("26.7", 2), ("26.9", 1), ("33.4", 1), ("33.7", 0) })
        {
            Do("wait " + run.Item1, "park 4");
            Assert.Equal(run.Item2, GameMenu.Instance.resultStars.Count(star => star.activeSelf));
            Do("click RestartLevel");
        }
        // Restarting between runs keeps the saved best, so level 1 ends with 3 stars after all the
        // worse runs.
        Assert.Equal(3, SaveManager.GetLeveStar(1));
    }

    [Fact]
    public void ScoreIsTheTimeLeftLessTheCrashPenalties()
    {
        StartLevel(1);
        // One crash and 10 s: 30 s left gives 300 − 40 = 260. Three crashes and 30 s would give
        // 100 − 120 = −20, which is shown as 0.
        Assert.Contains("Message: Score: 260", Do("crash", "wait 10", "park 4"));
        Assert.Contains("Message: Score: 0", Do("click RestartLevel", "crash", "crash", "crash", "wait 30", "park 4"));
    }

    [Fact]
    public void NextLevelButtonNeedsAStarAndALevelAfterThisOne()
    {
        Game.Start(false);
        SaveManager.SetSelectableLevels();
        Assert.Contains("NextLevel", Do("click GoToSelect", "click GoToLevelSelect", "click Level_1", "crash", "crash", "crash", "crash"));
        // Waiting 37 s leaves 3 s, a score of 30, which earns no star, so NextLevel is hidden.
        Assert.DoesNotContain("NextLevel", Do("click RestartLevel", "wait 37", "park 4"));
        string screen = Do("click GoToMenu", "click GoToSelect", "click GoToLevelSelect", "click Level_20");
        // Level 20 lasts 2:15, and with no level after it, even three stars give no NextLevel.
        Assert.Contains("Time: 02:15", screen);
        screen = Do("park 4");
        Assert.Contains("Star1 Star2 Star3", screen);
        Assert.DoesNotContain("NextLevel", screen);
    }

    [Fact]
    public void NewCarUnlocksAtEightAndSixteenStarsAndLeadsToCarSelect()
    {
        Game.Start(false);
        // 3 + 2 stars plus three from level 3 make 8, which unlocks car 2. NextLevel then opens
        // car select with car 2 current.
        Stars(3, 2);
        string screen = Do("click GoToSelect", "click GoToLevelSelect", "click Level_3", "park 4");
        Assert.Contains("NewCar: NEW CAR UNLOCKED", screen);
        Assert.Equal(2, SaveManager.GetSelectableItems());
        screen = Do("click NextLevel");
        Assert.Contains("  Select", screen);
        Assert.Equal(2, SaveManager.GetCurrentItem());
        Assert.Contains("  StartScreen", Do("click GoToLast"));
        // Levels 1 to 5 are set to 3, 3, 3, 3, 1 = 13 stars, and three from level 6 make 16, which
        // unlocks car 3.
        Stars(3, 3, 3, 3, 1);
        Assert.Contains("NewCar: NEW CAR UNLOCKED", Do("click GoToSelect", "click GoToLevelSelect", "click Level_6", "park 4"));
        Assert.Equal(3, SaveManager.GetSelectableItems());
    }

    [Fact]
    public void PauseButtonStopsAndRestartsTheClock()
    {
        StartLevel(1);
        // The in-game pause button stops the clock but keeps the game screen, and a second press
        // restarts it.
        string screen = Do("wait 2", "click PauseGame", "wait 10");
        Assert.Contains("Time: 00:38", screen);
        Assert.Contains("GameScreen", screen);
        Assert.Contains("Time: 00:37", Do("click PauseGame", "wait 1"));
    }

    [Fact]
    public void CarLockCountsOneStarAndWrapsToTheLastCar()
    {
        Game.Start(false);
        Stars(1);
        // A single star is shown with the singular word.
        Assert.Contains("TotalStars: 1  star\n", Do("click GoToSelect", "wait 1"));
        // Prev from the first car wraps to the locked third car, whose lock sits at y -439. The
        // current car stays 1.
        Assert.Contains("CarLockText: GET  AT  LEAST   16   STARS  TO  UNLOCK  THIS  CAR", Do("click GoToPrevItem", "wait 1"));
        Assert.Equal(-439, Game.Find("CarLock").transform.localPosition.y);
        Assert.Equal(1, SaveManager.GetCurrentItem());
    }

    [Fact]
    public void AbsentOrMalformedPromoXmlShowsNothingAndThrowsNothing()
    {
        Game.Start(false);
        Do("wait 1");
        // Clears what the first load stored, so anything seen later must come from these loads: a
        // missing file, broken XML, and an ad entry with no links.
        GameUtil.linkAndroid = "";
        GameUtil.showAndroidPromoteButtons = false;
        GameUtil.adsWebTexture = null;
        GameManager.Instance.hideAdsWeb();
        string malformed = Path.GetTempFileName();
        File.WriteAllText(malformed, "<mobile><games>");
        string adsWithoutLinks = Path.GetTempFileName();
        File.WriteAllText(adsWithoutLinks, "<game><ads><image /></ads></game>");
        GameManager.Instance.StartCoroutine(GameManager.Instance.LoadXML("file://data/absent.xml", 0));
        GameManager.Instance.StartCoroutine(GameManager.Instance.LoadXML("file://" + malformed, 0));
        GameManager.Instance.StartCoroutine(GameManager.Instance.LoadXML("file://" + adsWithoutLinks, 1));
        string screen = Do("wait 1");
        // None of these loads may store a link, show the Android button or show ads.
        Assert.Equal("", GameUtil.linkAndroid);
        Assert.DoesNotContain("AndroidBtn", screen);
        Assert.DoesNotContain("Ads1", screen);
        File.Delete(malformed);
        File.Delete(adsWithoutLinks);
    }

    [Fact]
    public void QualityZeroAndFiveSetTheirOwnFarClipAndFog()
    {
        Game.Start(false);
        Camera camera = Game.Find("Main Camera").GetComponent<Camera>();
        Do("click GoToSettings", "slide Quality 0", "wait 0.5");
        // Quality 0 gives far clip 120 and fog end 150 with fog off. Slider 1 gives quality 5,
        // with 250 and 220 and fog on.
        Assert.Equal(new[] { 120f, 150 }, new[] { camera.farClipPlane, RenderSettings.fogEndDistance });
        Assert.False(RenderSettings.fog);
        Do("slide Quality 1", "wait 0.5");
        Assert.Equal(new[] { 250f, 220 }, new[] { camera.farClipPlane, RenderSettings.fogEndDistance });
        Assert.True(RenderSettings.fog);
        Assert.Equal(5, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void MarketingButtonsFollowTheirFlagsAndOpenTheirLinks()
    {
        Game.Start(false);
        string screen = Do("wait 1");
        // By default, outside Facebook, only the Android button is shown among these.
        Assert.Contains("AndroidBtn", screen);
        Assert.DoesNotContain("AdsBtn", screen);
        Assert.DoesNotContain("RestorePurchases", screen);
        Assert.DoesNotContain("FacebookStuff", screen);
        GameUtil.showAndroidPromoteButtons = false;
        // Clearing the flag hides the button within a tenth of a second and deactivates its Label
        // child.
        Assert.DoesNotContain("AndroidBtn", Do("wait 0.1"));
        Assert.False(MainMenu.Search(Player.objects.First(go => go.name == "AndroidBtn").transform, "Label").gameObject.activeSelf);
        Do("click MoreGamesBtn", "click Walkthrough", "click FacebookShare");
        // More Games, Walkthrough and Share each open their own address, in click order.
        Assert.EndsWith("OpenURL http://www.games.example\nOpenURL http://www.games.example/games/walkthrough/3d-parking-city-rumble.html\nOpenURL https://social.example/pages/game-page\n", output.ToString());
    }
}
