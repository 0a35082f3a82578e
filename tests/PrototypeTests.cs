/*
 * xUnit tests that drive the prototype scenes through the Play helper and check the board that
 * GameManager keeps in its players and enemies arrays. Each test starts a scene, finds the
 * GameManager, sends named clicks and tile taps, and then asserts tile values, mode text, turn and
 * flags. Covered are a build answered by an enemy and a fight, the order of the level-one enemy's
 * replies, tic-tac-toe blocking and line endings, and a loss on a full board.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class PrototypeTests
{
    /// <summary>
    /// Counts occupied tiles, meaning entries above zero; for { 0, 2, 1 } it returns 2.
    /// </summary>
    static int Count(int[] tiles) => Array.FindAll(tiles, t => t > 0).Length;

    [Fact]
    public void APrototypeGameBuildsIsAnsweredAndFights()
    {
        Play.Start("Prototype0");
        GameManager gm = Play.Find<GameManager>();
        Assert.Equal("YOUR TURN", gm.modeText.text);
        Play.Do("click build", "tap 4");
        Assert.Equal(1, gm.players[4]);
        Assert.Equal(1, Count(gm.enemies));
        Assert.Equal(0, gm.turn);
        Play.Do("click attack", "tap 4", "tap 1");
        Assert.Same(gm.allEnemies[1], gm.attackedEnemy);
        Play.Do("click battling");
        Assert.Equal(0, gm.enemies[1]);
        Assert.Equal(1, gm.players[4]);
        Assert.Equal(1, Count(gm.enemies));
        Assert.False(gm.attackMode);

        // Restarts the same scene with the extra arguments 25 and false; the thirteen scripted
        // builds must leave tile 2 at value 2.
        Play.Start(25, false, "Prototype0");
        gm = Play.Find<GameManager>();
        foreach (int tile in new[] { 7, 7, 2, 1, 3, 4, 7, 7, 2, 5, 8, 3, 3 })
        {
            Play.Do("click build", "tap " + tile);
        }
        Assert.Equal(2, gm.players[2]);
    }

    [Fact]
    public void LevelOnesEnemyAddsThenStrengthensThenAttacks()
    {
        Play.Start("Prototype1");
        GameManager gm = Play.Find<GameManager>();
        string moves = "";
        // Stops after 40 turns or at game over, whichever comes first.
        for (int turn = 0; turn < 40 && !gm.gameOver; turn++)
        {
            int added = Count(gm.enemies), strength = gm.enemies.Sum();
            // Builds on the first tile that neither side holds; when none is left, it picks the
            // first player tile with a value from 1 to 3.
            int empty = Enumerable.Range(0, 9).FirstOrDefault(i => gm.players[i] == 0 && gm.enemies[i] == 0, -1);
            int weak = Array.FindIndex(gm.players, p => p > 0 && p < 4);
            Play.Do("click build", "tap " + (empty != -1 ? empty : weak));
            // Labels the enemy's reply: "a" if it took more tiles, "s" if the tile count held but
            // the summed values rose, and "t" otherwise.
            moves += Count(gm.enemies) > added ? "a" : gm.enemies.Sum() > strength ? "s" : "t";
        }
        // Needs one or more adds, then one or more strengthens, and then a third kind of move.
        Assert.Matches("^a+s+t", moves);
    }

    [Fact]
    public void TicTacToeBlocksAndEndsOnACompletedLine()
    {
        Play.Start("Prototype2");
        GameManager gm = Play.Find<GameManager>();
        Play.Do("click build", "tap 4", "click build", "tap 0");
        Assert.Equal(1, gm.enemies[8]);
        Play.Do("click build", "tap 6");
        // The enemy blocks either tile 2 or tile 3, so the test takes whichever is still open.
        // With open = 2 the block must be on tile 3, and with open = 3 it must be on tile 2.
        int open = gm.enemies[2] > 0 ? 3 : 2;
        Assert.Equal(1, gm.enemies[5 - open]);
        Play.Do("click build", "tap " + open);
        Assert.Equal("YOU WIN!", gm.modeText.text);
        Assert.True(gm.gameOver);

        Play.Start("Prototype2");
        gm = Play.Find<GameManager>();
        Play.Do("click build", "tap 4", "click build", "tap 0", "click build", "tap 2", "click build", "tap 3");
        // The enemy fills the bottom row, tiles 6, 7 and 8, and that line ends the game as a loss.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { gm.enemies[6], gm.enemies[7], gm.enemies[8] });
        Assert.Equal("YOU LOST", gm.modeText.text);
        Assert.False(gm.buildButton.GetComponent<Button>().interactable);
    }

    [Fact]
    public void ABoardFullOfEnemiesIsLost()
    {
        Play.Start("Prototype0");
        GameManager gm = Play.Find<GameManager>();
        // Writes an enemy value onto every tile directly, then waits briefly so the game can
        // detect the full board.
        Array.Fill(gm.enemies, 1);
        Play.Do("wait 0.1");
        Assert.Equal("YOU LOST", gm.modeText.text);
        Assert.False(gm.buildButton.GetComponent<Button>().interactable);
    }
}
