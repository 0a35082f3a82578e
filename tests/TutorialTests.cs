/*
 * Plays the main menu through the three tutorials and on to the Levels scene, checking instruction
 * text, error text and which panels are open at each step. Further tests start levels with named
 * values and check when tip panels open, and that the tips block taps until closed. The last test
 * polls animated objects with Play.Soon: the tip blocks, the main menu block stack and the
 * power-discovered message. Play.Scene, Play.Text and Play.Open read the current scene, a named
 * text, and whether a named object is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    [Fact]
    public void TheThreeTutorialsArePlayedThroughToLevels()
    {
        Play.Start("MainMenu");
        // Starting at the main menu lands in Tutorial1 here, before any input.
        Assert.Equal("Tutorial1", Play.Scene);
        Play.Do("click continueTut");
        Assert.Equal("To add a new block, tap on a tile below", Play.Text("tutText"));
        Play.Do("tap 0", "tap 1");
        Assert.Equal("Now, tap your block to confirm its position.", Play.Text("tutText"));
        Play.Do("tap 1", "tap 1");
        Assert.Equal("Tap again to confirm.", Play.Text("tutText"));
        Play.Do("tap 1");
        // The third confirming tap blocks input, so the next tile tap only shows the continue
        // prompt.
        Assert.True(Play.Game.inputBlocked);
        Play.Do("tap 0");
        Assert.Equal("Tap continue", Play.Text("Error"));
        Play.Do("click continueTut", "click continueTut");
        Assert.Equal("The goal of each level is to add your blocks on all the tiles so go ahead and do that.", Play.Text("tutText"));
        Play.Do("tap 0", "tap 0", "tap 2", "tap 2", "tap 3", "tap 3");
        // The tutorial shows its own win panel and not the one used by levels.
        Assert.True(Play.Open("tutorialWinPanel"));
        Assert.False(Play.Open("winPanel"));

        Play.Do("click winPanel1");
        Assert.Equal("Tutorial2", Play.Scene);
        Play.Do("tap 1", "click continueTut", "click continueTut", "tap 0", "click continueTut", "tap 2", "tap 1");
        Assert.Equal("Tap continue", Play.Text("Error"));
        Play.Do("click continueTut", "tap 1");
        Assert.Equal(2, Play.Game.players[1]);
        Assert.True(Play.Open("tutorialWinPanel"));

        Play.Do("click winPanel2");
        Assert.Equal("Tutorial3", Play.Scene);
        Play.Do("click continueTut", "click enemyInfo");
        // Opening the enemy info moves the tutorial to state 2 and hides the enemy arrow.
        Assert.Equal(2, Play.Find<Tutorial>().state);
        Assert.False(Play.Open("enemyArrow"));
        Play.Do("click playerInfo");
        Assert.Equal("You have an attack level of 1 and the enemy has a defence level of 0, so you can defeat this enemy with 2 blocks.", Play.Text("tutText"));
        Play.Do("click continueTut", "click continueTut", "tap 1", "tap 0", "tap 2", "tap 1");
        Assert.True(Play.Open("tutorialWinPanel"));
        Play.Do("click winPanel3");
        Assert.Equal("Levels", Play.Scene);

        // Skipping from the second tutorial goes straight to Levels.
        Play.Start("Tutorial2");
        Play.Do("click skipTutorial");
        Assert.Equal("Levels", Play.Scene);
    }

    [Fact]
    public void LevelZerosTipOpensAfterTheEnemysFirstMoveAndHoldsTaps()
    {
        Play.Start("level0", ("horizontal", 0), ("height", 2));
        Play.Do("tap 0", "tap 0");
        // The tip opens after the first placement is confirmed, and while the menu flag is set a
        // tap creates no new player block.
        Assert.True(Play.Open("tip"));
        Assert.True(Play.Game.menuOn);
        Play.Do("tap 1");
        Assert.Null(Play.Game.newPlayer);
        Play.Do("click closeTip", "tap 1");
        Assert.NotNull(Play.Game.newPlayer);

        // Each run starts fresh, so the second move alone decides the tip: tile 1 opens "tip" and
        // tile 2 opens "tip2".
        Play.Start("level2", ("horizontal", 0), ("height", 2), ("completed1", 2));
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1");
        Assert.True(Play.Open("tip"));
        Play.Start("level2", ("horizontal", 0), ("height", 2), ("completed1", 2));
        Play.Do("tap 0", "tap 0", "tap 2", "tap 2");
        Assert.True(Play.Open("tip2"));

        // This level opens its tip at once, and closing it returns to Levels.
        Play.Start("level9", ("horizontal", 0), ("height", 2));
        Assert.True(Play.Open("tip"));
        Assert.Equal("Some tiles give you special powers...", Play.Text("tutText"));
        Play.Do("click close");
        Assert.Equal("Levels", Play.Scene);
    }

    [Fact]
    public void TipsMainMenuBlocksAndMessagesAnimate()
    {
        Play.Start("level4", ("horizontal", 0), ("height", 2));
        TipManager tip = Play.Find<TipManager>();
        Assert.Equal(1, tip.tipID);
        // Each Soon waits for the next phase of the tip animation: first one block, then the
        // second, then their children, then the first set hidden again.
        Assert.True(Play.Soon(() => tip.player1.activeSelf && !tip.player2.activeSelf));
        Assert.True(Play.Soon(() => tip.player2.activeSelf && !tip.playerChildren1[1].activeSelf));
        Assert.True(Play.Soon(() => tip.playerChildren1[1].activeSelf && tip.playerChildren2[1].activeSelf));
        Assert.True(Play.Soon(() => !tip.player1.activeSelf && !tip.playerChildren1[1].activeSelf));

        Play.Start("MainMenu", ("tutShown", 1));
        MMAnim blocks = Play.Find<MMAnim>();
        Assert.Contains("menu blocks up: 1 1 1", Host.Screen());
        // The stack begins at three ones and, after waiting, rises to a value from 2 to 4; the
        // child at index 4 - ht must then be shown.
        Assert.Matches("menu blocks up: [2-4] ", Host.Do("wait 100"));
        Assert.True(blocks.transform.GetChild(4 - blocks.ht).gameObject.activeSelf);

        Play.Start("level1", ("horizontal", 0), ("height", 2));
        GM2 gm = Play.Game;
        gm.powerDiscovered(5);
        Text message = gm.powerText.GetComponent<Text>();
        // The message grows to size 50, then settles at 40 while fading, then hides; afterwards
        // the stored value s1 reads 1.
        Assert.True(Play.Soon(() => message.fontSize == 50));
        Assert.True(Play.Soon(() => message.fontSize == 40 && message.color.a < 1));
        Assert.True(Play.Soon(() => !gm.powerText.activeSelf));
        Assert.Equal(1, PlayerPrefs.GetInt("s1"));
        // With fontSpeed raised to 3, a second discovery still ends with the message hidden.
        gm.powerText.GetComponent<textAnimation>().fontSpeed = 3;
        gm.powerDiscovered(5);
        Assert.True(Play.Soon(() => !gm.powerText.activeSelf));
    }
}
