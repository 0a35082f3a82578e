/*
 * Drives the main menu and level select scenes through clicks, toggles, key presses, waits and
 * drags, and checks which scene loads, which panels open and what is written to prefs. The
 * Completed helper marks whole runs of levels as done, which gates random mode, the stage pages
 * and the ads. The Android and Ads stubs count moveTaskToBack calls and record placements, which
 * the escape and ad cases read back.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuSendsAFirstRunToTheTutorialThenSavesSoundsAndOpensLevels()
    {
        // With no prefs the main menu sends a first run on to Tutorial1 and saves fx as 1.
        Play.Start("MainMenu");
        Assert.Equal("Tutorial1", Play.Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("fx"));

        Play.Start("MainMenu", ("tutShown", 1), ("bgSounds", 1), ("fx", 1));
        int hour = DateTime.Now.Hour;
        // The light's angle steps every 3 hours by integer division: hour 18 gives (36 % 24) / 3 =
        // 4, so 15 + 45 × 4 = 195; hour 0 gives 18 / 3 = 6, so 285.
        Assert.Equal(15 + 45 * ((hour + 18) % 24 / 3), Play.Find<Light>().transform.eulerAngles.x);
        // The ps object is active from hour 18 through hour 5.
        Assert.Equal(hour >= 18 || hour < 6, Play.Find<MainMenu>().ps.activeSelf);
        // Toggling each sound switch off writes 0 to its pref.
        Play.Do("click openMusicPanel", "toggle fxToggle", "toggle bgSoundToggle");
        Assert.Equal(0, PlayerPrefs.GetInt("fx"));
        Assert.Equal(0, PlayerPrefs.GetInt("bgSounds"));
        Play.Do("click loadRandom");
        Assert.True(Play.Open("randomPanel"));
        // Escape reaches moveTaskToBack through the Android stub, which counts it once.
        Play.Do("key escape");
        Assert.Equal(1, AndroidJavaObject.movedToBack);
        Play.Do("click loadLevels");
        Assert.Equal("Levels", Play.Scene);
    }

    [Fact]
    public void RandomModeUnlocksOnlyWhenAllOfLevels10To18AreCompleted()
    {
        // Completed(10, 18) leaves level 18 undone: loadRandom shows randomPanel and no highscore
        // is written.
        Play.Start("MainMenu", Play.Completed(10, 18, ("tutShown", 1), ("randomUnlock", 0)));
        Play.Do("click loadRandom");
        Assert.True(Play.Open("randomPanel"));
        Assert.Equal("", Play.Text("highscoreText"));

        // With level 18 also done the highscore shows and loadRandom opens randomHelp instead of
        // randomPanel.
        Play.Start("MainMenu", Play.Completed(10, 19, ("tutShown", 1), ("randomUnlock", 0), ("highscore", 7)));
        Assert.Equal("Highscore: 7", Play.Text("highscoreText"));
        Play.Do("click loadRandom");
        Assert.False(Play.Open("randomPanel"));
        Assert.True(Play.Open("randomHelp"));

        // On the levels screen the randomMode panel likewise needs levels 0 to 18 all completed.
        Play.Start("Levels", Play.Completed(0, 18, ("horizontal", 0), ("stage", 3)));
        Assert.False(Play.Open("randomMode"));
        Play.Start("Levels", Play.Completed(0, 19, ("horizontal", 0), ("stage", 3)));
        Assert.True(Play.Open("randomMode"));
        // playRandom loads Random1 within two seconds.
        Play.Do("click playRandom", "wait 2");
        Assert.Equal("Random1", Play.Scene);
    }

    [Fact]
    public void RandomHelpIsShownThreeTimesBeforeARandomBoardLoadsWithItsBar()
    {
        // randomUnlock 1 opens random mode straight away; seed 2 sets which random scene loads.
        Play.Start(2, false, "MainMenu", ("tutShown", 1), ("randomUnlock", 1));
        // Each of the first three clicks shows the help and counts it in shownRandomHelp; the help
        // is closed by hand so the next click can open it again.
        for (int i = 1; i <= 3; i++)
        {
            Play.Do("click loadRandom");
            Assert.True(Play.Open("randomHelp"));
            Assert.Equal(i, PlayerPrefs.GetInt("shownRandomHelp"));
            Play.Find<MainMenu>().randomHelp.SetActive(false);
        }
        // The fourth click skips the help and shows loading screen 3, whose slider has already
        // moved.
        Play.Do("click loadRandom");
        Assert.False(Play.Open("randomHelp"));
        Assert.True(Play.Open("loadingScreen3"));
        Assert.True(Play.Find<MainMenu>().slider3.value > 0);
        Play.Do("wait 2");
        Assert.Equal("Random3", Play.Scene);
    }

    [Fact]
    public void LevelsSetsFirstRunDefaultsShowsProgressAndLoadsOrResets()
    {
        // With only levels 0 and 1 done, opening Levels writes height 2 and completed2 0.
        Play.Start("Levels", Play.Completed(0, 2));
        Assert.Equal(2, PlayerPrefs.GetInt("height"));
        Assert.Equal(0, PlayerPrefs.GetInt("completed2"));
        Play.Start("Levels", Play.Completed(0, 2, ("horizontal", 0), ("stage", 1), ("completed2", 1)));
        // Only levels at 2 count: 0 and 1 give two, while completed2 at 1 leaves stage 2 at none.
        Assert.Equal("(2 completed)", Play.Text("levelProg1"));
        Assert.Equal("(None completed)", Play.Text("levelProg2"));
        Levels levels = Play.Find<Levels>();
        // Button colours follow the prefs: level 1 (2) full colour, level 2 (1) the same colour at
        // alpha 128/255, level 3 (unset) gray.
        Assert.Equal(new Color(224 / 255f, 210 / 255f, 103 / 255f, 1), levels.levelButtons[1].GetComponent<Image>().color);
        Assert.Equal(new Color(224 / 255f, 210 / 255f, 103 / 255f, 128 / 255f), levels.levelButtons[2].GetComponent<Image>().color);
        Assert.Equal(Color.gray, levels.levelButtons[3].GetComponent<Image>().color);
        Assert.Equal(0, Play.Find<Scroller>().currentPage);

        // The reset clears the completions, and the stage text follows.
        Play.Do("click openResetPanel", "click resetPrefs");
        Assert.Equal(0, PlayerPrefs.GetInt("completed1"));
        Assert.Equal("(None completed)", Play.Text("levelProg1"));
        // loadLevel0 shows loading screen 1 and loads level0 after a second.
        Play.Do("click loadLevel0");
        Assert.True(Play.Open("loadingScreen1"));
        Play.Do("wait 1");
        Assert.Equal("level0", Play.Scene);
        Play.Start("Levels");
        // Escape moves the app back here too; mainMenu then ends in Tutorial1 since tutShown is
        // unset.
        Play.Do("key escape", "click mainMenu");
        Assert.Equal(1, AndroidJavaObject.movedToBack);
        Assert.Equal("Tutorial1", Play.Scene);
    }

    [Fact]
    public void LevelButtonsRefuseWithTheirHintUntilTheStageIsOpen()
    {
        Play.Start("Levels");
        // A first visit shows the stage 1 hint; buttons of closed stages open the next hint panel
        // instead of loading.
        Assert.True(Play.Open("hintPanel1"));
        Play.Do("click closeHint1", "click loadLevel1");
        Assert.True(Play.Open("hintPanel2"));
        Play.Do("click closeHint2", "click loadLevel4");
        Assert.True(Play.Open("hintPanel3"));

        // With levels 0 to 3 done and stage 1, the scroller starts on page 1, level 10 is still
        // refused, level 4 loads and stage becomes 2.
        Play.Start("Levels", Play.Completed(0, 4, ("horizontal", 0), ("stage", 1)));
        Assert.Equal(1, Play.Find<Scroller>().currentPage);
        Play.Do("click loadLevel10");
        Assert.True(Play.Open("hintPanel3"));
        Play.Do("click loadLevel4", "wait 1");
        Assert.Equal("level4", Play.Scene);
        Assert.Equal(2, PlayerPrefs.GetInt("stage"));
    }

    [Fact]
    public void AnAdFollowsEverySecondWinOnceStageOneIsDone()
    {
        // numWon 1 without stage 1 shows no ad.
        Play.Start("Levels", Play.Completed(0, 4, ("horizontal", 0), ("numWon", 1)));
        Assert.Empty(Advertisement.shown);
        // Stage 1 with two wins: after four seconds the video placement is shown; the stub reports
        // it finished at once, so adScreen2 is closed, numWon resets and rewardAd counts up to 1.
        Play.Start("Levels", Play.Completed(0, 4, ("horizontal", 0), ("stage", 1), ("numWon", 2), ("rewardAd", 0)));
        Play.Do("wait 4");
        // Exactly one entry is expected, so the stub's list must be empty at each Play.Start.
        Assert.Equal(new[] { "video" }, Advertisement.shown);
        Assert.False(Play.Open("adScreen2"));
        Assert.Equal(0, PlayerPrefs.GetInt("numWon"));
        Assert.Equal(1, PlayerPrefs.GetInt("rewardAd"));
        Play.Start("Levels", Play.Completed(0, 4, ("horizontal", 0), ("stage", 1), ("numWon", 2), ("rewardAd", 2)));
        Play.Do("wait 4");
        // At rewardAd 2 the rewarded placement is used instead.
        Assert.Equal(new[] { "rewardedVideo" }, Advertisement.shown);
    }

    [Fact]
    public void AFastSwipeMovesOnePageAndTheIndicatorsFollow()
    {
        Play.Start("Levels");
        Scroller scroller = Play.Find<Scroller>();
        // A quick drag of 0.2 moves one page, and page 1 sits at position 0.5.
        Play.Do("drag 0.2");
        Assert.Equal(1, scroller.currentPage);
        Assert.Equal(0.5f, Play.Find<ScrollRect>().normalizedPosition.x);
        Assert.False(scroller.indicator2.activeSelf);
        Assert.True(scroller.indicator1.activeSelf);
        Play.Do("drag -0.2");
        Assert.Equal(0, scroller.currentPage);
        Assert.False(scroller.indicator1.activeSelf);

        // The drag events are raised by hand with the view left at 0.2; one frame moves it only
        // partway toward 0.5, and Soon then runs frames until it lands exactly on 0.5.
        ScrollRect view = Play.Find<ScrollRect>();
        PointerEventData data = new PointerEventData();
        scroller.OnBeginDrag(data);
        scroller.OnDrag(data);
        view.normalizedPosition = new Vector2(0.2f, view.normalizedPosition.y);
        scroller.OnEndDrag(data);
        Engine.Frame(Host.Step);
        Assert.InRange(view.normalizedPosition.x, 0.21f, 0.49f);
        Assert.True(Play.Soon(() => view.normalizedPosition.x == 0.5f));

        Play.Start("level1");
        // level1 has no scroller, so the drag command reports no pages to drag.
        Assert.Contains("no pages to drag", Host.Do("drag 0.2"));
    }

    [Fact]
    public void ASlowDragSettlesOnTheNearestPage()
    {
        Play.Start("Levels");
        Scroller scroller = Play.Find<Scroller>();
        // The extra 1 makes this the slow drag: 0.2 is nearer page 0 at 0 than page 1 at 0.5, so
        // it settles on 0.
        Play.Do("drag 0.2 1");
        Assert.Equal(0, scroller.currentPage);
        Assert.Equal(0f, Play.Find<ScrollRect>().normalizedPosition.x);
        // A short drag of 0.05 doesn't leave page 0.
        Play.Do("drag 0.05");
        Assert.Equal(0, scroller.currentPage);
    }
}
