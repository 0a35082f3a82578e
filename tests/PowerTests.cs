/*
 * Checks powers and special tiles: enemy powers found during play, player powers set by prefs, and
 * tiles that strengthen or restrict, along with the prefs that keep each discovery. Sandbox opens
 * Tutorial1 with its tutorial switched off as a free board, and AddEnemy queues an enemy block on
 * GM2 and waits so the game places it.
 */
using UnityEngine;
using Xunit;

public class PowerTests
{
    [Fact]
    public void AnEnemyPowerIsDiscoveredOnceAndAWonLevelGivesItToThePlayer()
    {
        // Once the enemy holds tiles 2 and 3 its power is discovered: l0_0 and numDiscovered0 are
        // saved, the power text shows and attackState reads 4.
        Play.Start("level0", ("horizontal", 0), ("height", 2));
        GM2 gm = Play.Game;
        Play.Do("tap 0", "tap 0", "click closeTip", "tap 1", "tap 1");
        Assert.Equal(new[] { 0, 0, 1, 1 }, gm.enemies);
        Assert.Equal(1, PlayerPrefs.GetInt("l0_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("numDiscovered0"));
        Assert.True(gm.powerText.activeSelf);
        Assert.Equal(4, gm.attackState);

        // With both prefs already set the same moves find nothing new: the count stays 1 and no
        // text shows.
        Play.Start("level0", ("horizontal", 0), ("height", 2), ("l0_0", 1), ("numDiscovered0", 1));
        gm = Play.Game;
        Play.Do("tap 0", "tap 0", "click closeTip", "tap 1", "tap 1");
        Assert.Equal(1, gm.numPowersDiscovered);
        Assert.False(gm.powerText.activeSelf);

        // With horizontal on, placing beside tile 0 leaves both tiles at 2 and shows the second
        // child on the new block.
        Play.Start("level1", ("horizontal", 1), ("height", 2));
        gm = Play.Game;
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1");
        Assert.Equal(new[] { 2, 2, 0, 0 }, gm.players);
        Assert.True(gm.allPlayers[1].GetComponent<PlayerGroup>().playerChildren[1].activeSelf);
    }

    [Fact]
    public void SpecialTilesActAndTheirDiscoveryIsKept()
    {
        // On level4 a block placed on tile 4 starts at 2 and strengthens to 3; the tile's
        // discovery is saved as t4_4 and it turns yellow.
        Play.Start("level4", ("horizontal", 0), ("height", 4));
        GM2 gm = Play.Game;
        Play.Do("click closeTip", "tap 4", "tap 4");
        Assert.Equal(2, gm.players[4]);
        Play.Do("tap 4", "tap 4");
        Assert.Equal(3, gm.players[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("t4_4"));
        Assert.Equal("yellow", Play.Find<SpawnManager>().allTiles[4].GetComponent<MeshRenderer>().material.name);

        // With t4_4 saved, tile 4 is yellow from the start while tile 3 keeps the plain material,
        // and the tile info lists it.
        Play.Start("level4", ("horizontal", 0), ("height", 3), ("t4_4", 1));
        Assert.Equal("yellow", Play.Find<SpawnManager>().allTiles[4].GetComponent<MeshRenderer>().material.name);
        Assert.Equal("tile", Play.Find<SpawnManager>().allTiles[3].GetComponent<MeshRenderer>().material.name);
        Play.Do("click closeTip", "click tileInfo");
        Assert.Equal("Discovered tiles: | strengthen: yellow", Play.Text("tileInfo").Replace("\n", " | "));

        Play.Start("level5", ("horizontal", 0), ("height", 3));
        gm = Play.Game;
        // On level5 tile 2 gives 2 while tile 5 stays at 1, and tile 5's default material is
        // green.
        Play.Do("click closeTip", "tap 2", "tap 2", "tap 5", "tap 5");
        Assert.Equal(2, gm.players[2]);
        Assert.Equal(1, gm.players[5]);
        Assert.Equal("green", Play.Find<SpawnManager>().allTiles[5].GetComponent<tile2>().defaultMat.name);
    }

    [Fact]
    public void ARestrictTileStopsTheDiagonalPower()
    {
        Play.Start("level6", ("horizontal", 0), ("height", 3), ("diagonal", 1));
        GM2 gm = Play.Game;
        // With diagonal on, blocks on 0 and 4 both stay at 1, and t6_0 records the restrict tile
        // found.
        Play.Do("click closeTip", "tap 0", "tap 0", "tap 4", "tap 4");
        Assert.Equal(1, gm.players[0]);
        Assert.Equal(1, gm.players[4]);
        Assert.Equal(1, PlayerPrefs.GetInt("t6_0"));
    }

    static GM2 Sandbox(params (string, int)[] prefs)
    {
        Play.Start("Tutorial1", prefs);
        Play.Find<Tutorial>().enabled = false;
        return Play.Game;
    }

    static void AddEnemy(GM2 gm, int n)
    {
        // Both fields are set before the wait, which gives the game time to place the block.
        gm.addEnemyTo = n;
        gm.addingEnemy = true;
        Play.Do("wait 0.1");
    }

    [Fact]
    public void TheSquarePowerStrengthensTheSquareABlockCompletes()
    {
        GM2 gm = Sandbox(("square", 1));
        // Three blocks of 1 make no square; the fourth completes it and all four rise to 2.
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1", "tap 2", "tap 2");
        Assert.Equal(new[] { 1, 1, 1, 0 }, gm.players);
        Play.Do("tap 3", "tap 3");
        Assert.Equal(new[] { 2, 2, 2, 2 }, gm.players);

        gm = Sandbox();
        // Enemy power index 3 does the same for the enemy, with attackState 10.
        gm.enemyPowers[3] = true;
        AddEnemy(gm, 0);
        AddEnemy(gm, 1);
        AddEnemy(gm, 2);
        AddEnemy(gm, 3);
        Assert.Equal(new[] { 2, 2, 2, 2 }, gm.enemies);
        Assert.Equal(10, gm.attackState);
    }

    [Fact]
    public void TheLPowerRemovesTheOtherSidesBlockFromASquare()
    {
        // With lAttack on, blocks on 0 and 1 leave enemy 3 at 1, but the block on 2 removes it and
        // clears its slot.
        GM2 gm = Sandbox(("lAttack", 1));
        AddEnemy(gm, 3);
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1");
        Assert.Equal(1, gm.enemies[3]);
        Play.Do("tap 2", "tap 2");
        Assert.Equal(0, gm.enemies[3]);
        Assert.Null(gm.allEnemies[3]);

        gm = Sandbox();
        // Enemy power index 4 removes the player's block on 2 once enemies hold 0, 1 and 3, sets
        // attackState 12 and saves l-1_4.
        gm.enemyPowers[4] = true;
        AddEnemy(gm, 0);
        Play.Do("tap 2", "tap 2");
        AddEnemy(gm, 1);
        AddEnemy(gm, 3);
        Assert.Equal(0, gm.players[2]);
        Assert.Equal(12, gm.attackState);
        Assert.Equal(1, PlayerPrefs.GetInt("l-1_4"));
    }
}
