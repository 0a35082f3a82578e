/*
 * Plays attack turns through typed commands on fixed scenes and checks the game's state after each
 * step. The Level1 helper opens level1 with the caller's prefs and spends four taps on tile 0 to
 * reach a known layout, which each caller then builds on. Within a fact the taps chain, so every
 * assertion depends on the moves before it. Prefs are written before the scene opens, so they
 * shape the level from its start.
 */
using UnityEngine;
using Xunit;

public class AttackTests
{
    /* level1, seed 1: a block of strength 2 on tile 0 beside enemies of strength 2 on tiles 1 and 3 */
    static GM2 Level1(params (string, int)[] prefs)
    {
        Play.Start("level1", prefs);
        Play.Do("tap 0", "tap 0", "tap 0", "tap 0");
        GM2 gm = Play.Game;
        // Guards the layout the callers rely on: tile 0 holds 2, enemies 1 and 3 hold 2 and tile 2
        // is empty, so a changed scene fails here before any attack is tried.
        Assert.Equal(new[] { 2, 2, 0, 2 }, new[] { gm.players[0], gm.enemies[1], gm.enemies[2], gm.enemies[3] });
        return gm;
    }

    [Fact]
    public void AnAttackIsRefusedUndoneLostAndWonWithACapture()
    {
        GM2 gm = Level1(("horizontal", 0), ("height", 3), ("aLevel", 2), ("dLevel", 2));
        Play.Do("tap 3");
        // Tapping enemy 3 first is refused with the adjacency rule's message.
        Assert.Equal("You can only attack vertically or horizontally adjacent enemies from blocks of strength > 1", Play.Text("Error"));
        Play.Do("tap 1", "tap 0");
        // Tapping the enemy and then the block starts the attack: one unit leaves tile 0 (2 to 1)
        // and is counted in totalAttacks.
        Assert.Same(gm.allEnemies[1], gm.attacked);
        Assert.Equal(1, gm.players[0]);
        Assert.Equal(1, gm.totalAttacks);
        GameObject attacker = gm.attacking;
        Assert.True(attacker.GetComponent<Attacker>().attackerChildren[0].activeSelf);
        // Undo hands the unit back (1 to 2), destroys the mounted attacker object and leaves
        // attack mode.
        Play.Do("click undoMove");
        Assert.Equal(2, gm.players[0]);
        Assert.True(attacker == null);
        Assert.False(gm.attackMode);

        // An attack of 1 on an enemy of 2 is sent with go and lost: tile 0 keeps 1, enemy 1 keeps
        // 2, and the enemy's reply puts 1 on tile 2.
        Play.Do("tap 0", "tap 1", "tap 0", "tap 1", "click go");
        Assert.Equal(1, gm.players[0]);
        Assert.Equal(2, gm.enemies[1]);
        Assert.True(gm.playerTurnOver);
        Assert.Equal(1, gm.enemies[2]);
        Play.Do("tap 0", "tap 0", "tap 0", "tap 0");
        Assert.Equal(3, gm.players[0]);
        Assert.Equal(2, gm.enemies[2]);
        // Two taps on tile 0 mount two units, so the attacker's second child shows.
        Play.Do("tap 1", "tap 0", "tap 0");
        Assert.True(gm.attacking.GetComponent<Attacker>().attackerChildren[1].activeSelf);
        Play.Do("tap 1");
        // The capture leaves tile 0 with 3 − 2 = 1, gives the won tile the 2 mounted, removes the
        // enemy block and resets the mount count to 0.
        Assert.Equal(new[] { 1, 2, 0, 0 }, gm.players);
        Assert.Equal(0, gm.enemies[1]);
        Assert.Equal(1, gm.allPlayers[1].GetComponent<PlayerGroup>().playerNum);
        Assert.False(gm.attackMode);
        Assert.Equal(0, gm.totalAttacks);
    }

    [Fact]
    public void MountingStopsAtTheMaximumStrength()
    {
        Play.Start("Tutorial2");
        // The Tutorial component is switched off before any tap, so only the commands below drive
        // the board.
        Play.Find<Tutorial>().enabled = false;
        Play.Do("tap 1", "tap 0", "tap 2", "tap 4");
        // With a maximum strength of 2 a third unit is refused: the count stays 2 and tile 4 keeps
        // its 2.
        Assert.Equal("You can't attack with a strength higher than your maximum possible strength (=2)", Play.Text("Error"));
        Assert.Equal(2, Play.Game.totalAttacks);
        Assert.Equal(2, Play.Game.players[4]);
    }

    [Theory]
    [InlineData(3, 1, true)]
    [InlineData(2, 0, false)]
    public void TheGreaterStrengthWinsAndEqualStrengthGoesToTheHigherLevel(int mounted, int attackLevel, bool won)
    {
        GM2 gm = Level1(("horizontal", 0), ("height", 3), ("aLevel", attackLevel));
        Play.Do("tap 1", "tap 0");
        // Overwriting totalAttacks sets the assault strength directly, skipping the taps that
        // would mount it.
        gm.totalAttacks = mounted;
        Play.Do("tap 1");
        // Case 3, 1: 3 beats 2 and the captured tile holds all 3. Case 2, 0: 2 meets 2 at attack
        // level 0 and fails, so tile 1 stays 0 for the player.
        Assert.Equal(won, gm.enemies[1] == 0);
        Assert.Equal(won ? mounted : 0, gm.players[1]);
    }

    [Fact]
    public void TheEnemyAddsThenStrengthensThenTakesAWeakerBlockOrPasses()
    {
        // The enemy's moves are checked one stage at a time; first it adds 1 on tile 3 and hands
        // the turn back (turn 0).
        Play.Start("level1", ("horizontal", 0), ("height", 2), ("dLevel", 0));
        GM2 gm = Play.Game;
        Play.Do("tap 0", "tap 0");
        Assert.Equal(new[] { 0, 0, 0, 1 }, gm.enemies);
        Assert.Equal(0, gm.turn);
        Play.Do("tap 0", "tap 0", "tap 2", "tap 2");
        Assert.Equal(new[] { 2, 0, 0, 0 }, gm.players);
        Assert.Equal(new[] { 0, 2, 1, 1 }, gm.enemies);
        // This attack from tile 0 on tile 1 is followed by the enemy raising tile 2 from 1 to 2.
        Play.Do("tap 1", "tap 0", "tap 1");
        Assert.Equal(new[] { 0, 2, 2, 1 }, gm.enemies);

        // completed0 at 2 marks level0 as done before it opens; after six taps the enemy changes
        // nothing, the turn is back at 0 and the game goes on, which is the pass.
        Play.Start("level0", ("horizontal", 0), ("height", 2), ("completed0", 2));
        gm = Play.Game;
        Play.Do("tap 0", "tap 0", "tap 1", "tap 1", "tap 0", "tap 0");
        Assert.Equal(new[] { 2, 1, 0, 0 }, gm.players);
        Assert.Equal(new[] { 0, 0, 1, 1 }, gm.enemies);
        Assert.Equal(0, gm.turn);
        Assert.False(gm.gameOver);
    }

    [Fact]
    public void OlderBlocksArePlacedStrengthenedWithGoAndCapture()
    {
        // Seed 3 and the second flag bring up Player2 blocks, where a placement or strengthening
        // is finished with click go.
        Play.Start(3, true, "level1", ("horizontal", 1), ("vertical", 1), ("height", 4), ("aLevel", 5), ("dLevel", 2));
        GM2 gm = Play.Game;
        Play.Do("tap 0", "click go");
        Assert.Equal(1, gm.players[0]);
        Assert.Equal(0, gm.allPlayers[0].GetComponent<Player2>().playerNum);
        // Tap 1 then tap 0 starts strengthening tile 0, shown by the object named player2; two
        // goes later tile 0 holds 3 and shows its player3 child.
        Play.Do("tap 1", "tap 0");
        Assert.Equal("player2", gm.strengthenPlayer.name);
        Play.Do("click go", "tap 1", "click go");
        Assert.Equal(3, gm.players[0]);
        Assert.True(gm.allPlayers[0].transform.parent.Find("player3").gameObject.activeSelf);
        Play.Do("tap 2", "tap 0", "tap 0");
        // Mounting two units from tile 0 leaves 3 − 2 = 1, and the capture below gives tile 2
        // those 2.
        Assert.Equal(2, gm.totalAttacks);
        Assert.Equal(1, gm.players[0]);
        Play.Do("tap 2");
        Assert.Equal(2, gm.players[2]);
        Assert.Equal(2, gm.allPlayers[2].GetComponent<Player2>().playerNum);
        Assert.False(gm.attackMode);
        Play.Do("tap 3", "tap 1", "tap 2", "tap 3");
        // These four taps end the level in a win.
        Assert.True(Play.Open("winPanel"));
        // hideBlocks hides the blocks, down to the player2 child on tile 3.
        Play.Do("click hideBlocks");
        Assert.False(gm.allPlayers[3].transform.parent.Find("player2").gameObject.activeInHierarchy);
    }
}
