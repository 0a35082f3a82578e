/*
 * Runs a turn-based game on a grid of tiles, with the strength of the player and enemy blocks kept
 * per tile in parallel arrays indexed row * numCols + col. The board is built by setBoard, from
 * Start for fixed levels or from Update once a random board is flagged set. The player's confirmed
 * move goes through go, which applies tile and pattern powers and hands the turn over by setting
 * turn to 1. Update then schedules enemyTurn, which adds, strengthens or captures and returns
 * through endEnemyTurn to startPlayerTurn, where win and loss are checked. Progress, discovered
 * powers and settings live in PlayerPrefs keys built from the level number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GM2 : MonoBehaviour
{
    /* 0: player, 1: enemy */
    public int turn;
    /// <summary>
    /// Negative levels skip the enemy's move, the win screen and saved progress, and levels of -2
    /// or less read their blocks from the scene.
    /// </summary>
    public int level;
    public bool randomize;
    /// <summary>
    /// Update builds a random board only after this becomes true.
    /// </summary>
    public bool boardSet;

    public bool buildMode;
    public bool attackMode;
    public bool addingEnemy;
    /// <summary>
    /// Tile the enemy is placing on, or -1. endEnemyTurn waits until it returns to -1, which this
    /// class never does itself.
    /// </summary>
    public int addEnemyTo = -1;
    public GameObject newPlayer;
    public int newPlayerPosition;
    public GameObject strengthenPlayer;
    public int strengthenPlayerPosition;

    public bool inputBlocked;
    public bool menuOpened;
    public bool menuOn;
    public bool goPressed;
    public bool hidden;
    public bool gameOver;
    public bool playerTurnOver;
    public bool infoOpened;
    public bool pInfoOpened;

    /// <summary>
    /// Strength per tile, 0 meaning no block of that side.
    /// </summary>
    public int[] players;
    public int[] enemies;
    public GameObject[] allPlayers;
    public GameObject[] allEnemies;
    /// <summary>
    /// Per-tile strength caps, filled from the spawner's pHt and eHt in setBoard and checked by
    /// gain.
    /// </summary>
    public int[] maxHtPlayer;
    public int[] maxHtEnemy;
    /// <summary>
    /// Up to four orthogonal neighbours per tile, valid entries first and -1 after, so loops may
    /// stop at the first -1.
    /// </summary>
    public int[,] neighborPositions;

    public GameObject attacked;
    public GameObject attacking;
    /// <summary>
    /// Per tile, the neighbour mounted into the current attack and how much strength it gave; undo
    /// adds that strength back.
    /// </summary>
    public GameObject[] attackingNeighbors;
    public int[] attackIntensity;
    public int attackerStrength;
    public int totalAttacks;
    public bool attackerAdded;
    public bool newAttackEnemy;
    public bool enemyAttacking;
    public bool enemyTurnStarted;
    /// <summary>
    /// Set to 2 by every enemy move and to 4 + 2 * power when the enemy uses a power.
    /// </summary>
    public int attackState;

    /* 0: horizontal, 1: vertical, 2: diagonal, 3: square, 4: L */
    public bool[] enemyPowers;
    public bool[] playerPowers;
    public bool strengthenMessage;
    public int numPowersDiscovered;
    public int enemyAttackLevel;
    public int enemyDefenceLevel;

    /* clip ids: 1 place/mount, 2 enemy, 4 button, 8 refusal */
    public AudioClip[] sounds;
    public GameObject winScreen, loseScreen, menuPanel, infoPanel, pInfoPanel, tileInfoPanel, powerText;
    public Text infoText, pInfoText, tileInfoText;
    /* 0: strengthen, 1: neighbour, 2: restrict */
    public Material[] tileMats;

    private SpawnManager spawnManager;
    private AudioSource audioSrc;
    private int numTiles;
    private bool boardReady;
    /// <summary>
    /// Indexed like tileMats and tileNames; tileInfo lists only the kinds set here.
    /// </summary>
    private bool[] tileFound = new bool[3];
    /// <summary>
    /// Index i is power i in the switches of go and in the "l" + level + "_" + i keys.
    /// </summary>
    private string[] powerNames = { "horizontal", "vertical", "diagonal", "square", "lAttack" };
    private string[] tileNames = { "strengthen", "neighbour", "restrict" };

    /// <summary>
    /// Fixed boards are built here. "completed" + level goes to 1 unless it already holds 2, the
    /// value winPanel writes, so replaying a won level keeps it won. Player powers and background
    /// sound come from PlayerPrefs, with a missing key reading as 0.
    /// </summary>
    void Start()
    {
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        audioSrc = GetComponent<AudioSource>();
        if (!randomize)
        {
            setBoard();
            if (level >= 0 && PlayerPrefs.GetInt("completed" + level) != 2)
            {
                PlayerPrefs.SetInt("completed" + level, 1);
            }
        }
        numPowersDiscovered = PlayerPrefs.GetInt("numDiscovered" + level);
        strengthenMessage = PlayerPrefs.GetInt("s" + level) == 1;
        playerPowers = new bool[powerNames.Length];
        for (int i = 0; i < powerNames.Length; i++)
        {
            playerPowers[i] = PlayerPrefs.GetInt(powerNames[i]) == 1;
        }
        if (PlayerPrefs.GetInt("bgSounds") == 1)
        {
            audioSrc.Play();
        }
    }

    void Update()
    {
        if (randomize && boardSet && !boardReady)
        {
            setBoard();
            // Clears the flag resetLevel sets before reloading a random scene.
            PlayerPrefs.SetInt("Rnd_reset", 0);
        }
        // enemyTurnStarted makes this fire once per enemy turn until startPlayerTurn clears it.
        // Tutorials hand the turn straight back, and other levels call enemyTurn by name after one
        // second.
        if (turn == 1 && !enemyTurnStarted && !gameOver && boardReady)
        {
            enemyTurnStarted = true;
            if (level < 0)
            {
                startPlayerTurn();
            }
            else
            {
                Invoke("enemyTurn", 1f);
            }
        }
    }

    /// <summary>
    /// Allocates every per-tile array at rows * cols, so calling it again discards all board state.
    /// </summary>
    private void setBoard()
    {
        numTiles = spawnManager.numRows * spawnManager.numCols;
        players = new int[numTiles];
        enemies = new int[numTiles];
        allPlayers = new GameObject[numTiles];
        allEnemies = new GameObject[numTiles];
        attackingNeighbors = new GameObject[numTiles];
        attackIntensity = new int[numTiles];
        maxHtPlayer = new int[numTiles];
        maxHtEnemy = new int[numTiles];
        neighborPositions = new int[numTiles, 4];
        for (int i = 0; i < numTiles; i++)
        {
            maxHtPlayer[i] = spawnManager.pHt;
            maxHtEnemy[i] = spawnManager.eHt;
            //right, left, up, down
            int index = 0;
            // With numCols 5, tile 7 (row 1, col 2) gets 8, 6, 12 and 2; a missing side yields -1
            // and is left out.
            int[] around = { tileAt(i, 0, 1), tileAt(i, 0, -1), tileAt(i, 1, 0), tileAt(i, -1, 0) };
            for (int j = 0; j < 4; j++)
            {
                if (around[j] != -1)
                {
                    neighborPositions[i, index] = around[j];
                    index++;
                }
            }
            // Pads the unused slots after the compacted neighbours.
            for (int j = index; j < 4; j++)
            {
                neighborPositions[i, j] = -1;
            }
        }
        //the tutorials with attacks start with their blocks placed in the scene
        if (level <= -2)
        {
            // A pre-placed block's strength is the number of its active children.
            foreach (PlayerGroup p in FindObjectsOfType<PlayerGroup>())
            {
                allPlayers[p.playerNum] = p.gameObject;
                players[p.playerNum] = activeChildren(p.playerChildren);
            }
            foreach (EnemyGroup e in FindObjectsOfType<EnemyGroup>())
            {
                allEnemies[e.enemyNum] = e.gameObject;
                enemies[e.enemyNum] = activeChildren(e.enemyChildren);
            }
        }
        // Set last; the enemy turn in Update and updateTileMaterials both wait on it.
        boardReady = true;
    }

    private int activeChildren(GameObject[] children)
    {
        int count = 0;
        foreach (GameObject child in children)
        {
            if (child.activeSelf)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Row and column come from n and numCols. With numRows 4 and numCols 5, n 9 is row 1 col 4:
    /// step (0, 1) gives col 5, outside, so -1, while step (1, 0) gives 14.
    /// </summary>
    private int tileAt(int n, int rowStep, int colStep)
    {
        int row = n / spawnManager.numCols + rowStep;
        int col = n % spawnManager.numCols + colStep;
        if (row < 0 || row >= spawnManager.numRows || col < 0 || col >= spawnManager.numCols)
        {
            return -1;
        }
        return row * spawnManager.numCols + col;
    }

    private bool isEmpty(int n)
    {
        // A deleted tile has no object, so it never counts as empty.
        return spawnManager.allTiles[n] != null && players[n] == 0 && enemies[n] == 0;
    }

    private bool besidePlayer(int n, int strength)
    {
        // True when any orthogonal neighbour holds a player block of at least the given strength.
        for (int j = 0; j < 4 && neighborPositions[n, j] != -1; j++)
        {
            if (players[neighborPositions[n, j]] >= strength)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Higher strength wins, then higher level. A full tie is a coin flip, since Random.Range(0, 2)
    /// returns 0 or 1. Example: 3 against 3 with levels 2 and 1 wins.
    /// </summary>
    private bool wins(int attack, int defence, int attackLevel, int defenceLevel)
    {
        if (attack != defence)
        {
            return attack > defence;
        }
        if (attackLevel != defenceLevel)
        {
            return attackLevel > defenceLevel;
        }
        return Random.Range(0, 2) == 0;
    }

    public void playSound(int id)
    {
        // A missing or 0 "fx" key mutes effects.
        if (PlayerPrefs.GetInt("fx") != 0)
        {
            audioSrc.PlayOneShot(sounds[id]);
        }
    }

    //confirms the pending block or strengthen
    public void go()
    {
        int n;
        if (newPlayer != null)
        {
            // allPlayers[n] is filled before tilePower and the power checks, because gain calls
            // refresh, which reads allPlayers[n].
            n = newPlayerPosition;
            if (newPlayer.GetComponent<PlayerGroup>() != null)
            {
                newPlayer.GetComponent<PlayerGroup>().playerNum = n;
            }
            else
            {
                newPlayer.GetComponent<Player2>().playerNum = n;
            }
            players[n] = 1;
            allPlayers[n] = newPlayer;
            newPlayer = null;
            tilePower(n, true);
            if (playerPowers[0])
            {
                checkHorizontal(n, true);
            }
            if (playerPowers[1])
            {
                checkVertical(n, true);
            }
            if (playerPowers[2])
            {
                checkDiagonal(n, true);
            }
            if (playerPowers[3])
            {
                checkSquare(n, true);
            }
            if (playerPowers[4])
            {
                lAttack(true, n);
            }
        }
        else if (strengthenPlayer != null)
        {
            n = strengthenPlayerPosition;
            // Strengthening adds one with no cap check here.
            players[n]++;
            strengthenPlayer = null;
        }
        else
        {
            // With nothing pending only goPressed is cleared and the turn stays with the player.
            goPressed = false;
            return;
        }
        playerTurnOver = true;
        buildMode = false;
        goPressed = false;
        // A win is checked before the turn passes, so the enemy never moves on a finished board.
        if (boardFilled())
        {
            winPanel();
        }
        else
        {
            turn = 1;
        }
    }

    private bool boardFilled()
    {
        int count = 0;
        for (int i = 0; i < numTiles; i++)
        {
            if (players[i] != 0)
            {
                count++;
            }
        }
        // Every surviving tile must hold a player block: on a 5x5 board with 3 deleted tiles that
        // is 22.
        return count == numTiles - spawnManager.deleteTiles.GetLength(0);
    }

    //cancels the pending block, strengthen or attack
    public void undo()
    {
        if (newPlayer != null)
        {
            Destroy(newPlayer);
            newPlayer = null;
        }
        if (strengthenPlayer != null)
        {
            strengthenPlayer.SetActive(false);
            strengthenPlayer = null;
        }
        // Mounted strength is given back before clearAttack zeroes attackIntensity and
        // attackingNeighbors; reversed, nothing would be restored.
        for (int i = 0; i < numTiles; i++)
        {
            if (attackingNeighbors[i] != null)
            {
                players[i] += attackIntensity[i];
                refresh(i, true);
            }
        }
        clearAttack();
        buildMode = false;
    }

    private void clearAttack()
    {
        for (int i = 0; i < numTiles; i++)
        {
            attackingNeighbors[i] = null;
            attackIntensity[i] = 0;
            // Because of the else-if chain, enemy colours are reset only on tiles without a player
            // block.
            if (allPlayers[i] != null && allPlayers[i].GetComponent<PlayerGroup>() != null)
            {
                PlayerGroup p = allPlayers[i].GetComponent<PlayerGroup>();
                p.setDefaultState();
                p.attackEnable = p.disabled = p.playersSet = false;
            }
            else if (allPlayers[i] != null)
            {
                Player2 p = allPlayers[i].GetComponent<Player2>();
                p.setDefaultColors();
                p.attackEnable = p.disabled = p.playersSet = false;
            }
            else if (allEnemies[i] != null)
            {
                allEnemies[i].GetComponent<EnemyGroup>().setDefaultColors();
            }
        }
        if (attacked != null)
        {
            attacked.GetComponent<Animator>().SetBool("enemySelected", false);
        }
        if (attacking != null)
        {
            Destroy(attacking);
        }
        attacked = null;
        attacking = null;
        newAttackEnemy = false;
        attackMode = false;
        totalAttacks = 0;
        attackerAdded = false;
    }

    //the mounted blocks fight the selected enemy
    public void battling()
    {
        // The enemy's tile comes from its EnemyGroup. The player's attack level (default 1) meets
        // enemyDefenceLevel when strengths tie.
        int n = attacked.GetComponent<EnemyGroup>().enemyNum;
        playerTurnOver = true;
        if (wins(totalAttacks, enemies[n], PlayerPrefs.GetInt("aLevel", 1), enemyDefenceLevel))
        {
            // On a win, attackMode stays on and the mounted total is kept before the enemy block
            // is removed and a new player block is spawned half a unit above the tile.
            attackerStrength = totalAttacks;
            Destroy(attacking);
            totalAttacks = 0;
            attackerAdded = false;
            remove(n, false);
            //the new block finishes the capture in its Start while attackMode is on
            Transform tile = spawnManager.allTiles[n].transform;
            Instantiate(tile.GetComponent<tile2>().player, new Vector3(tile.position.x, tile.position.y + 0.5f, tile.position.z), Quaternion.identity);
        }
        else
        {
            // On a loss the attack is cleared and the turn goes to the enemy.
            clearAttack();
            turn = 1;
        }
    }

    /// <summary>
    /// Zeroes the strength, destroys the object and empties the slot for one side of tile n.
    /// </summary>
    private void remove(int n, bool isPlayer)
    {
        if (isPlayer)
        {
            players[n] = 0;
            Destroy(allPlayers[n]);
            allPlayers[n] = null;
        }
        else
        {
            enemies[n] = 0;
            Destroy(allEnemies[n]);
            allEnemies[n] = null;
        }
    }

    /* moves: 0 add, 1 strengthen, 2 attack; a random tile where the move is possible, preferred tiles first */
    private int pick(int move)
    {
        // Tier 0 gathers the possible tiles that are also preferred and tier 1 all possible tiles.
        // A random one is returned from the first tier that is not empty, else -1. Example: if no
        // empty tile avoids the player, any empty tile can get the new block.
        int[] options = new int[numTiles];
        int count = 0;
        for (int tier = 0; tier < 2; tier++)
        {
            for (int i = 0; i < numTiles; i++)
            {
                if (possible(move, i) && (tier == 1 || preferred(move, i)))
                {
                    options[count] = i;
                    count++;
                }
            }
            if (count > 0)
            {
                return options[Random.Range(0, count)];
            }
        }
        return -1;
    }

    private bool possible(int move, int i)
    {
        if (move == 0)
        {
            return isEmpty(i);
        }
        if (move == 1)
        {
            return enemies[i] > 0 && enemies[i] < maxHtEnemy[i];
        }
        // A capture needs a player block, spare neighbour strength, and a win of that strength
        // against the block, with the enemy attack level against the player's "dLevel" (default
        // 1).
        return players[i] > 0 && spareStrength(i) > 0 && wins(spareStrength(i), players[i], enemyAttackLevel, PlayerPrefs.GetInt("dLevel", 1));
    }

    private bool preferred(int move, int i)
    {
        // Adding prefers tiles touching no player block. Strengthening prefers blocks with a
        // neighbouring player at least as strong. Attacks have no preference.
        if (move == 0)
        {
            return !besidePlayer(i, 1);
        }
        if (move == 1)
        {
            return besidePlayer(i, enemies[i]);
        }
        return true;
    }

    /// <summary>
    /// Each enemy neighbour can give all but 1 of its strength, capped at eHt. Neighbours of 3, 2
    /// and 1 give 2 + 1 + 0 = 3.
    /// </summary>
    private int spareStrength(int n)
    {
        int spare = 0;
        for (int j = 0; j < 4 && neighborPositions[n, j] != -1; j++)
        {
            if (enemies[neighborPositions[n, j]] > 1)
            {
                spare += enemies[neighborPositions[n, j]] - 1;
            }
        }
        return Mathf.Min(spare, spawnManager.eHt);
    }

    /// <summary>
    /// The enemy adds a block if any tile is empty, else strengthens a block, else captures, and
    /// passes back when none is possible.
    /// </summary>
    private void enemyTurn()
    {
        int n = pick(0);
        if (n != -1)
        {
            addEnemyTo = n;
            addingEnemy = true;
            attackState = 2;
            StartCoroutine(endEnemyTurn(n));
            return;
        }
        n = pick(1);
        if (n != -1)
        {
            allEnemies[n].GetComponent<EnemyGroup>().strengthen();
            attackState = 2;
            StartCoroutine(endEnemyTurn(-1));
            return;
        }
        n = pick(2);
        if (n == -1)
        {
            startPlayerTurn();
            return;
        }
        attackerStrength = spareStrength(n);
        int left = attackerStrength;
        // Strength is taken in neighbour order, each left at 1 or more. Taking 3 from neighbours
        // of 3 and 2 leaves both at 1.
        for (int j = 0; j < 4 && neighborPositions[n, j] != -1; j++)
        {
            int e = neighborPositions[n, j];
            if (enemies[e] > 1 && left > 0)
            {
                int taken = Mathf.Min(enemies[e] - 1, left);
                enemies[e] -= taken;
                left -= taken;
                allEnemies[e].GetComponent<EnemyGroup>().resetHt();
            }
        }
        // The player block is removed and addEnemyTo points at its tile, so the enemy block is
        // placed on the captured tile.
        remove(n, true);
        enemyAttacking = true;
        addEnemyTo = n;
        addingEnemy = true;
        attackState = 2;
        StartCoroutine(endEnemyTurn(n));
    }

    private IEnumerator endEnemyTurn(int placed)
    {
        // Polls once a frame; the tile power applies only after placement, and the player turn
        // starts half a second later.
        while (addEnemyTo != -1)
        {
            yield return null;
        }
        if (placed != -1)
        {
            tilePower(placed, false);
        }
        yield return new WaitForSeconds(0.5f);
        startPlayerTurn();
    }

    //the player loses when no build, strengthen or attack is left
    private void startPlayerTurn()
    {
        // The board is checked for a win first. The player loses only when no tile is empty, no
        // player block is below its cap and no enemy sits beside a player block of strength 2 or
        // more.
        turn = 0;
        enemyTurnStarted = false;
        if (boardFilled())
        {
            winPanel();
            return;
        }
        for (int i = 0; i < numTiles; i++)
        {
            if (isEmpty(i) || (players[i] > 0 && players[i] < maxHtPlayer[i]) || (enemies[i] > 0 && besidePlayer(i, 2)))
            {
                return;
            }
        }
        gameOver = true;
        loseScreen.SetActive(true);
    }

    public void winPanel()
    {
        // Tutorials only end the game, with no screen and no saved progress.
        gameOver = true;
        if (level < 0)
        {
            return;
        }
        winScreen.SetActive(true);
        PlayerPrefs.SetInt("numWon", PlayerPrefs.GetInt("numWon") + 1);
        // Every power the enemy showed on this level becomes a player power.
        for (int i = 0; i < powerNames.Length; i++)
        {
            if (PlayerPrefs.GetInt("l" + level + "_" + i) == 1)
            {
                PlayerPrefs.SetInt(powerNames[i], 1);
            }
        }
        if (randomize)
        {
            // Random boards count toward score and highscore instead of level completion.
            PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 1);
            PlayerPrefs.SetInt("highscore", Mathf.Max(PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("highscore")));
            return;
        }
        PlayerPrefs.SetInt("completed" + level, 2);
        // All of levels 0 to 3 won saves height 3, all of 4 to 9 saves height 4, and the later
        // check overrides the earlier.
        if (stageCompleted(0, 4))
        {
            PlayerPrefs.SetInt("height", 3);
        }
        if (stageCompleted(4, 10))
        {
            PlayerPrefs.SetInt("height", 4);
        }
    }

    private bool stageCompleted(int first, int end)
    {
        // Covers levels first to end - 1, all of which must hold 2.
        for (int i = first; i < end; i++)
        {
            if (PlayerPrefs.GetInt("completed" + i) != 2)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Returns the live array, so writes through it change the board.
    /// </summary>
    private int[] sideOf(bool isPlayer)
    {
        if (isPlayer)
        {
            return players;
        }
        return enemies;
    }

    private void gain(int n, bool isPlayer)
    {
        // Raises one block by 1 up to its side's cap. At cap, e.g. 3 of 3, nothing changes and no
        // refresh happens.
        int[] side = sideOf(isPlayer);
        int max = maxHtEnemy[n];
        if (isPlayer)
        {
            max = maxHtPlayer[n];
        }
        if (side[n] < max)
        {
            side[n]++;
            refresh(n, isPlayer);
        }
    }

    private void refresh(int n, bool isPlayer)
    {
        // Player blocks are redrawn through either PlayerGroup or Player2, whichever the object
        // carries.
        if (!isPlayer)
        {
            allEnemies[n].GetComponent<EnemyGroup>().resetHt();
        }
        else if (allPlayers[n].GetComponent<PlayerGroup>() != null)
        {
            allPlayers[n].GetComponent<PlayerGroup>().resetHt();
        }
        else
        {
            allPlayers[n].GetComponent<Player2>().resetHt();
        }
    }

    public void checkHorizontal(int n, bool isPlayer)
    {
        // Same-side blocks left and right of n.
        boost(n, isPlayer, 0, new int[] { tileAt(n, 0, -1), tileAt(n, 0, 1) });
    }

    public void checkVertical(int n, bool isPlayer)
    {
        // Same-side blocks one row either side of n.
        boost(n, isPlayer, 1, new int[] { tileAt(n, -1, 0), tileAt(n, 1, 0) });
    }

    public void checkDiagonal(int n, bool isPlayer)
    {
        // A block on a restricted tile gets no diagonal boost.
        if (!restricted(n))
        {
            boost(n, isPlayer, 2, new int[] { tileAt(n, -1, -1), tileAt(n, -1, 1), tileAt(n, 1, -1), tileAt(n, 1, 1) });
        }
    }

    //the block and each same-side block on the given tiles gain 1
    private void boost(int n, bool isPlayer, int power, int[] tiles)
    {
        int[] side = sideOf(isPlayer);
        bool used = false;
        foreach (int t in tiles)
        {
            // Out-of-grid and empty tiles are skipped, and for the diagonal power so are
            // restricted ones.
            if (t != -1 && side[t] > 0 && (power != 2 || !restricted(t)))
            {
                gain(t, isPlayer);
                used = true;
            }
        }
        // n gains once however many tiles matched: with player blocks on 6 and 8, a block placed
        // on 7 raises 6, 8 and 7 by one each.
        if (used)
        {
            gain(n, isPlayer);
            powerUsed(power, isPlayer);
        }
    }

    /// <summary>
    /// Each 2x2 square fully held by one side raises all four blocks. A block in two full squares,
    /// n included, gains twice.
    /// </summary>
    public void checkSquare(int n, bool isPlayer)
    {
        int[] side = sideOf(isPlayer);
        bool used = false;
        foreach (int[] square in squares(n))
        {
            if (count(square, side) == 4)
            {
                foreach (int t in square)
                {
                    gain(t, isPlayer);
                }
                used = true;
            }
        }
        if (used)
        {
            powerUsed(3, isPlayer);
        }
    }

    /// <summary>
    /// A square with three blocks of this side and one of the other, and no restricted tile, loses
    /// the other side's block.
    /// </summary>
    public void lAttack(bool isPlayer, int n)
    {
        int[] side = sideOf(isPlayer);
        int[] other = sideOf(!isPlayer);
        bool used = false;
        foreach (int[] square in squares(n))
        {
            bool open = true;
            for (int k = 0; k < 4; k++)
            {
                if (restricted(square[k]))
                {
                    open = false;
                }
            }
            if (open && count(square, side) == 3 && count(square, other) == 1)
            {
                foreach (int t in square)
                {
                    if (other[t] > 0)
                    {
                        remove(t, !isPlayer);
                    }
                }
                used = true;
            }
        }
        if (used)
        {
            powerUsed(4, isPlayer);
        }
    }

    //the 2x2 squares that hold tile n
    private List<int[]> squares(int n)
    {
        List<int[]> found = new List<int[]>();
        for (int r = -1; r <= 0; r++)
        {
            for (int c = -1; c <= 0; c++)
            {
                // For corner tile 0 only the square {0, 1, numCols, numCols + 1} lies inside the
                // grid.
                int[] square = { tileAt(n, r, c), tileAt(n, r, c + 1), tileAt(n, r + 1, c), tileAt(n, r + 1, c + 1) };
                if (System.Array.IndexOf(square, -1) == -1)
                {
                    found.Add(square);
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Counts the given tiles with a block of that side.
    /// </summary>
    private int count(int[] tiles, int[] side)
    {
        int found = 0;
        foreach (int t in tiles)
        {
            if (side[t] > 0)
            {
                found++;
            }
        }
        return found;
    }

    /// <summary>
    /// Only enemy use is recorded; the first use on a level also marks the power as discovered.
    /// </summary>
    private void powerUsed(int power, bool isPlayer)
    {
        if (!isPlayer)
        {
            attackState = 4 + 2 * power;
            if (PlayerPrefs.GetInt("l" + level + "_" + power) != 1)
            {
                powerDiscovered(power);
            }
        }
    }

    //power 5: the enemy reached its maximum strength
    public void powerDiscovered(int power)
    {
        // Power 5 is stored under "s" + level, the others under "l" + level + "_" + power, and the
        // count is saved per level.
        PlayerPrefs.SetInt(power == 5 ? "s" + level : "l" + level + "_" + power, 1);
        numPowersDiscovered++;
        PlayerPrefs.SetInt("numDiscovered" + level, numPowersDiscovered);
        powerText.GetComponent<textAnimation>().reset();
        powerText.SetActive(true);
    }

    /// <summary>
    /// Returns the first list that holds n, in the order strengthen, neighbour, restrict, so the
    /// kind also indexes tileMats; -1 for a plain tile.
    /// </summary>
    private int tileKind(int n)
    {
        int[][] special = { spawnManager.strengthenTiles, spawnManager.sNeighborTiles, spawnManager.restrictTiles };
        for (int k = 0; k < special.Length; k++)
        {
            if (System.Array.IndexOf(special[k], n) != -1)
            {
                return k;
            }
        }
        return -1;
    }

    private bool restricted(int n)
    {
        return tileKind(n) == 2;
    }

    //a block placed on a special tile uses and discovers it
    private void tilePower(int n, bool isPlayer)
    {
        int kind = tileKind(n);
        if (kind == -1)
        {
            return;
        }
        // Strengthen raises the new block and neighbour raises each same-side orthogonal
        // neighbour. Restrict adds nothing here but is still coloured and saved.
        if (kind == 0)
        {
            gain(n, isPlayer);
        }
        if (kind == 1)
        {
            int[] side = sideOf(isPlayer);
            for (int j = 0; j < 4 && neighborPositions[n, j] != -1; j++)
            {
                if (side[neighborPositions[n, j]] > 0)
                {
                    gain(neighborPositions[n, j], isPlayer);
                }
            }
        }
        // Tile discovery is saved only on fixed levels.
        if (level >= 0 && !randomize)
        {
            PlayerPrefs.SetInt("t" + level + "_" + n, 1);
        }
        colorTile(n, kind);
    }

    private void colorTile(int n, int kind)
    {
        // defaultMat and the current material change together, and the kind is marked found for
        // tileInfo.
        tile2 t = spawnManager.allTiles[n].GetComponent<tile2>();
        t.defaultMat = tileMats[kind];
        t.GetComponent<MeshRenderer>().material = tileMats[kind];
        tileFound[kind] = true;
    }

    //colours the discovered special tiles once every tile is registered
    public bool updateTileMaterials()
    {
        if (!boardReady)
        {
            return false;
        }
        for (int i = 0; i < numTiles; i++)
        {
            // Reports false and colours nothing until the board is built and every tile not listed
            // for deletion has its object.
            if (spawnManager.allTiles[i] == null && System.Array.IndexOf(spawnManager.deleteTiles, i) == -1)
            {
                return false;
            }
        }
        for (int i = 0; i < numTiles; i++)
        {
            if (tileKind(i) != -1 && PlayerPrefs.GetInt("t" + level + "_" + i) == 1)
            {
                colorTile(i, tileKind(i));
            }
        }
        return true;
    }

    public void menu()
    {
        playSound(4);
        // Each call toggles the menu's state and visibility together.
        menuOpened = !menuOpened;
        menuPanel.SetActive(menuOpened);
    }

    public void resetLevel()
    {
        playSound(4);
        if (randomize)
        {
            // Flags the reload as a reset of a random board; Update clears it once the board is
            // rebuilt.
            PlayerPrefs.SetInt("Rnd_reset", 1);
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void levelsMenu()
    {
        playSound(4);
        SceneManager.LoadScene("Levels");
    }

    public void mainMenu()
    {
        playSound(4);
        SceneManager.LoadScene("MainMenu");
    }

    public void nextRandom()
    {
        playSound(4);
        // Loads one of Random1, Random2 or Random3, since the integer upper bound is exclusive.
        SceneManager.LoadScene("Random" + Random.Range(1, 4));
    }

    public void hideBlocks()
    {
        playSound(4);
        hidden = !hidden;
        for (int i = 0; i < numTiles; i++)
        {
            // A Player2 block is hidden through its parent, other blocks directly.
            if (allPlayers[i] != null && allPlayers[i].GetComponent<Player2>() != null)
            {
                allPlayers[i].transform.parent.gameObject.SetActive(!hidden);
            }
            else if (allPlayers[i] != null)
            {
                allPlayers[i].SetActive(!hidden);
            }
            if (allEnemies[i] != null)
            {
                allEnemies[i].SetActive(!hidden);
            }
        }
    }

    public void enemyInfo()
    {
        playSound(4);
        infoOpened = !infoOpened;
        infoPanel.SetActive(infoOpened);
        // The text is rebuilt from saved discoveries on every toggle.
        infoText.text = "Defence level: " + enemyDefenceLevel;
        for (int i = 0; i < powerNames.Length; i++)
        {
            if (PlayerPrefs.GetInt("l" + level + "_" + i) == 1)
            {
                infoText.text += "\n" + powerNames[i];
            }
        }
        if (strengthenMessage)
        {
            infoText.text += "\nmaximum strength " + spawnManager.eHt;
        }
    }

    public void playerInfo()
    {
        playSound(4);
        pInfoOpened = !pInfoOpened;
        pInfoPanel.SetActive(pInfoOpened);
        // Missing level keys show as 1.
        pInfoText.text = "Attack level: " + PlayerPrefs.GetInt("aLevel", 1) + "\nDefence level: " + PlayerPrefs.GetInt("dLevel", 1);
        for (int i = 0; i < powerNames.Length; i++)
        {
            if (playerPowers[i])
            {
                pInfoText.text += "\n" + powerNames[i];
            }
        }
    }

    public void tileInfo()
    {
        playSound(4);
        tileInfoPanel.SetActive(!tileInfoPanel.activeSelf);
        // Lists the name and material of each special tile kind found so far.
        tileInfoText.text = "Discovered tiles:";
        for (int k = 0; k < tileNames.Length; k++)
        {
            if (tileFound[k])
            {
                tileInfoText.text += "\n" + tileNames[k] + ": " + tileMats[k].name;
            }
        }
    }
}
