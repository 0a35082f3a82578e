/*
 * Plays whole levels and random boards through typed commands and checks the board, the saved
 * prefs and the panels that open. Each fact writes its prefs before the scene opens, chains taps
 * and clicks, and reads GM2 and SpawnManager fields between steps, so later assertions depend on
 * the earlier moves. Random boards are checked to be rebuilt alike on retry, and wins and losses
 * to write progress and open their panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Copies row n of the four-wide neighborPositions table; -1 marks a side with no neighbour, as
    /// in the level4 rows checked below.
    /// </summary>
    static int[] Neighbors(GM2 gm, int n) => new[] { gm.neighborPositions[n, 0], gm.neighborPositions[n, 1], gm.neighborPositions[n, 2], gm.neighborPositions[n, 3] };

    [Fact]
    public void AFixedBoardLeavesOutItsDeletedTileAndReadsItsProgress()
    {
        Play.Start("level4", ("horizontal", 0), ("height", 3), ("numDiscovered4", 2), ("s4", 1), ("vertical", 1));
        GM2 gm = Play.Game;
        SpawnManager spawn = Play.Find<SpawnManager>();
        // Tile 5 is deleted on this fixed board, so its slot in allTiles is null while tile 4 is
        // built.
        Assert.Null(spawn.allTiles[5]);
        Assert.NotNull(spawn.allTiles[4]);
        // Tile 1 has neighbours 2, 0 and 4 with one side empty; tile 3 has only 4 and 0.
        Assert.Equal(new[] { 2, 0, 4, -1 }, Neighbors(gm, 1));
        Assert.Equal(new[] { 4, 0, -1, -1 }, Neighbors(gm, 3));
        // Both height limits come from the height pref of 3.
        Assert.Equal(3, gm.maxHtPlayer[0]);
        Assert.Equal(3, gm.maxHtEnemy[0]);
        // completed4 was never set, yet reads 1 once level4 has opened.
        Assert.Equal(1, PlayerPrefs.GetInt("completed4"));
        // numDiscovered4, s4 and vertical come back as the discovered count, the strengthen
        // message flag and the player power at index 1.
        Assert.Equal(2, gm.numPowersDiscovered);
        Assert.True(gm.strengthenMessage);
        Assert.Equal(new[] { false, true, false, false, false }, gm.playerPowers);
    }

    [Fact]
    public void ARandomBoardIsSavedAndComesBackOnRetry()
    {
        // Seed 4 on Random2 gives special tiles 1, 4 and 8, of which only the first is flagged in
        // tilePowers.
        Play.Start(4, false, "Random2", ("horizontal", 0), ("height", 2));
        GM2 gm = Play.Game;
        SpawnManager spawn = Play.Find<SpawnManager>();
        Assert.True(gm.boardSet);
        Assert.Equal(new[] { 1, 4, 8 }, spawn.strengthenTiles);
        Assert.Equal(new[] { true, false, false }, spawn.tilePowers);
        // The arrays cover every grid slot, so their length is rows times columns.
        Assert.Equal(spawn.numRows * spawn.numCols, gm.players.Length);
        Assert.Equal(spawn.pHt, gm.maxHtPlayer[0]);
        // Snapshot of every board setting; Assert.Equal later compares it item by item, nested
        // arrays included, so the retry must rebuild the same board.
        object[] board = { spawn.numRows, spawn.numCols, spawn.pHt, spawn.eHt, spawn.deleteTiles, spawn.strengthenTiles, spawn.sNeighborTiles, spawn.restrictTiles };
        Play.Do("click menu", "click resetLevel");
        spawn = Play.Find<SpawnManager>();
        Assert.Equal("Random2", Play.Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("Rnd_reset"));
        Assert.Equal(board, new object[] { spawn.numRows, spawn.numCols, spawn.pHt, spawn.eHt, spawn.deleteTiles, spawn.strengthenTiles, spawn.sNeighborTiles, spawn.restrictTiles });

        // Rnd_reset 1 makes Random1 read the saved board type 4 and heights 3 and 4: 16 tiles, a
        // camera size of 8 and an enemy limit of 4 on the last tile, index 15.
        Play.Start("Random1", ("horizontal", 0), ("Rnd_reset", 1), ("Rnd_boardType", 4), ("Rnd_pHt", 3), ("Rnd_eHt", 4));
        Assert.Equal(16, Play.Game.players.Length);
        Assert.Equal(8f, Play.Find<Camera>().orthographicSize);
        Assert.Equal(4, Play.Game.maxHtEnemy[15]);
    }

    [Fact]
    public void APlacedBlockMovesIsConfirmedOrUndone()
    {
        Play.Start("level1", ("horizontal", 0), ("height", 2));
        GM2 gm = Play.Game;
        // The first tap on an empty tile enters build mode with a new block at 0; tapping tile 3
        // destroys that block and builds it there.
        Play.Do("tap 0");
        Assert.True(gm.buildMode);
        Assert.Equal(0, gm.newPlayerPosition);
        GameObject first = gm.newPlayer;
        Play.Do("tap 3");
        Assert.True(first == null);
        Assert.Equal(3, gm.newPlayerPosition);
        // Undo drops the pending block and leaves build mode.
        Play.Do("click undoMove");
        Assert.Null(gm.newPlayer);
        Assert.False(gm.buildMode);
        // Two taps on the same tile place and confirm: tile 1 holds 1, the turn passes, the enemy
        // answers with 1 on tile 2 and the turn returns to 0.
        Play.Do("tap 1", "tap 1");
        Assert.Equal(1, gm.players[1]);
        Assert.Equal(1, gm.allPlayers[1].GetComponent<PlayerGroup>().playerNum);
        Assert.True(gm.playerTurnOver);
        Assert.Equal(0, gm.turn);
        Assert.Equal(1, gm.enemies[2]);
    }

    [Fact]
    public void ABlockStrengthensUpToItsMaximumThenRefuses()
    {
        // fx 1 turns sound effects on, so the refusal below is heard.
        Play.Start("level1", ("horizontal", 0), ("height", 2), ("fx", 1));
        GM2 gm = Play.Game;
        // Two taps place a block of 1; the third starts strengthening it, shown by the active
        // strengthenPlayer at position 0.
        Play.Do("tap 0", "tap 0", "tap 0");
        Assert.Equal(0, gm.strengthenPlayerPosition);
        Assert.True(gm.strengthenPlayer.activeSelf);
        // Undo drops the pending strength, leaving tile 0 at 1.
        Play.Do("click undoMove");
        Assert.Null(gm.strengthenPlayer);
        Assert.Equal(1, gm.players[0]);
        Play.Do("tap 0", "tap 0");
        Assert.Equal(2, gm.players[0]);
        AudioSource audio = gm.GetComponent<AudioSource>();
        // The count of sounds so far is kept, so played[heard] is the first sound after the
        // refused tap.
        int heard = audio.played.Count;
        Play.Do("tap 0");
        // Height 2 caps the block at 2, so a third strengthening is refused with this message and
        // build mode is left.
        Assert.Equal("This block can only strengthen up to 2", Play.Text("Error"));
        Assert.Equal("refusal", audio.played[heard].name);
        Assert.False(gm.buildMode);
    }

    [Fact]
    public void FillingEveryTileWinsTheLevelAndSavesProgress()
    {
        // Completed(1, 4) marks levels 1 to 3 done; l0_0 and aLevel 2 come in set and numWon
        // starts at 0.
        Play.Start("level0", Play.Completed(1, 4, ("horizontal", 0), ("height", 2), ("aLevel", 2), ("numWon", 0), ("l0_0", 1)));
        GM2 gm = Play.Game;
        Play.Do("tap 0", "tap 0", "click closeTip", "tap 1", "tap 1");
        Assert.Equal(new[] { 1, 1, 0, 0 }, gm.players);
        Assert.Equal(new[] { 0, 0, 1, 1 }, gm.enemies);
        Play.Do("tap 0", "tap 0", "tap 2", "tap 0", "tap 2");
        Assert.Equal(new[] { 1, 1, 1, 0 }, gm.players);
        // This round leaves no empty tile, which ends the game in a win.
        Play.Do("tap 1", "tap 1", "tap 3", "tap 1", "tap 3");
        Assert.True(gm.gameOver);
        Assert.True(Play.Open("winPanel"));
        // The win writes completed0 as 2, counts one win, and raises height to 3 and horizontal to
        // 1.
        Assert.Equal(2, PlayerPrefs.GetInt("completed0"));
        Assert.Equal(1, PlayerPrefs.GetInt("numWon"));
        Assert.Equal(3, PlayerPrefs.GetInt("height"));
        Assert.Equal(1, PlayerPrefs.GetInt("horizontal"));
        Play.Do("click levelsMenu");
        // Level 0 now joins levels 1 to 3, so the first stage shows all completed.
        Assert.Equal("(All completed)", Play.Text("levelProg1"));
    }

    [Fact]
    public void APlayerWithNoMoveLeftLosesAndRetries()
    {
        // With height 1 and level0 already completed, two placements leave the player with no
        // move, which ends the game in a loss.
        Play.Start("level0", ("horizontal", 0), ("height", 1), ("completed0", 2));
        GM2 gm = Play.Game;
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1");
        Assert.True(gm.gameOver);
        Assert.True(Play.Open("losePanel"));
        // resetLevel reloads level0 afresh: the game runs again and tile 0 is empty.
        Play.Do("click resetLevel");
        Assert.Equal("level0", Play.Scene);
        Assert.False(Play.Game.gameOver);
        Assert.Equal(0, Play.Game.players[0]);
    }

    [Fact]
    public void ARandomWinScoresKeepsTheHighscoreAndLeadsToAnotherBoard()
    {
        Play.Start("Random1", ("horizontal", 0), ("score", 4), ("highscore", 4), ("Rnd_reset", 0));
        GM2 gm = Play.Game;
        SpawnManager spawn = Play.Find<SpawnManager>();
        // Finds the last built tile and fills every slot before it with a player block of 1 (0
        // where deleted), so the two taps on it fill the board.
        int last = System.Array.FindLastIndex(spawn.allTiles, t => t != null);
        for (int i = 0; i < last; i++)
        {
            gm.players[i] = spawn.allTiles[i] == null ? 0 : 1;
        }
        Play.Do("tap " + last, "tap " + last);
        Assert.True(Play.Open("winPanel"));
        // The win adds 1 to the score (4 to 5), and the highscore of 4 follows it to 5.
        Assert.Equal(5, PlayerPrefs.GetInt("score"));
        Assert.Equal(5, PlayerPrefs.GetInt("highscore"));
        Assert.Equal(0, PlayerPrefs.GetInt("Rnd_reset"));
        // nextRandom opens another random scene, which shows the kept score.
        Play.Do("click nextRandom");
        Assert.StartsWith("Random", Play.Scene);
        Assert.Equal("Score: 5", Play.Text("scoreText"));
    }

    [Fact]
    public void MenuHideAndInfoButtonsAndSoundsFollowTheirFlags()
    {
        Play.Start("level1", ("horizontal", 0), ("height", 2), ("fx", 0), ("aLevel", 3), ("l1_1", 1));
        GM2 gm = Play.Game;
        // With the menu open a tap on the board places nothing.
        Play.Do("click menu", "tap 0");
        Assert.True(gm.menuOpened);
        Assert.True(Play.Open("menuPanel"));
        Assert.Null(gm.newPlayer);
        // After one placement the blocks are hidden; a tap is then refused with the unhide message
        // while enemy 3 stays hidden.
        Play.Do("click menu", "tap 0", "tap 0", "click hideBlocks", "tap 1");
        Assert.Equal("Unhide blocks first", Play.Text("Error"));
        Assert.False(gm.allEnemies[3].activeSelf);
        Play.Do("click hideBlocks");
        Assert.True(gm.allPlayers[0].activeSelf && gm.allEnemies[3].activeSelf);
        // Both info panels open; the enemy text gives defence level 1 with vertical, and the
        // player text starts with attack level 3 from aLevel.
        Play.Do("click enemyInfo", "click playerInfo");
        Assert.True(gm.infoOpened && gm.pInfoOpened);
        Assert.Equal("Defence level: 1 | vertical", Play.Text("enemyInfo").Replace("\n", " | "));
        Assert.StartsWith("Attack level: 3", Play.Text("playerInfo"));
        // fx 0 mutes effects: nothing has been played and nothing is playing.
        Assert.Empty(gm.GetComponent<AudioSource>().played);
        Assert.False(gm.GetComponent<AudioSource>().isPlaying);
        // tutShown was never set, so leaving for the main menu ends in Tutorial1, as the first
        // MenuTests case shows.
        Play.Do("click menu", "click mainMenu");
        Assert.Equal("Tutorial1", Play.Scene);
    }
}
