/*
 * Holds the board state and runs the turn loop for a grid game of players against enemies. Each
 * tile has one index shared by players, enemies, allPlayers, allEnemies and neighborPositions.
 * Neighbors are one apart along a row and numCols apart between rows. The player picks build or
 * attack mode, then battling resolves the chosen fight and sets turn to 1. Update then starts the
 * enemy turn by level: level 0 chains addEnemy, strengthenEnemy and enemyAttack through retry
 * flags, level 1 runs enemyTurn2's ranked tries, and level 2 hands off to the TTT component. Enemy
 * spawning and strengthening are requested through addEnemyTo/addingEnemy and
 * strEnemyOn/strengthening. The fields i, j, index and index2 are shared scratch counters, so a
 * loop using them must not call another method that also uses them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public Material defaultTile;

    public bool buildMode;
    public bool attackMode;
    public bool addingEnemy;
    public bool strengthening;
    public bool newAttackPlayer;
    public bool gameOver;

    /* 0: player, 1: enemy */
    public int turn;

    /// <summary>
    /// The player chosen to attack and the enemy clicked as its target; battling needs both to be
    /// set, and undo clears them.
    /// </summary>
    public GameObject attackingPlayer;
    public GameObject attackedEnemy;

    /* 
     * Enemy vals
     * 0: not there, 
     * 1: weak, 
     * 2: normal, 
     * 3: strong, 
     * 4: elite 
     */
    public int[] enemies;

    /* 
     * Player vals
     * 0: not there, 
     * >0: Can attack
     */
    public int[] players;

    public bool enemyTurnStarted;
    public bool tryAgain = false;
    private bool enemyAdded = false;
    private bool cantAddEnemy = false;
    private bool cantStrengthenEnemy = false;
    private bool attackStronger = false;
    private bool cantAttack = false;

    public GameObject buildButton;
    public GameObject attackButton;
    public GameObject undoButton;
    public GameObject startButton;
    /// <summary>
    /// Target tile for the next enemy spawn. It starts at -1, and Enemy.Start reads it when the new
    /// enemy begins.
    /// </summary>
    public int addEnemyTo = -1;
    /// <summary>
    /// Tile of the enemy to strengthen; Enemy.Update compares it with its own tile while
    /// strengthening is true.
    /// </summary>
    public int strEnemyOn = -1;
    /// <summary>
    /// Scratch list of candidate tiles, sized numTiles so a full board fits. Each chooser fills it
    /// from slot 0 and picks a random entry below index.
    /// </summary>
    public int[] possibleEnemies;
    private int i;
    private int index;
    private int j;
    private int index2;
    /// <summary>
    /// outcome holds each battle round's coin flip. winner is 0 when the enemy side reaches 0
    /// strength and 1 when the player side does.
    /// </summary>
    private int outcome;
    private int winner;
    private SpawnManager spawnManager;
    private int numTiles;
    public GameObject[] allEnemies;
    public GameObject[] allPlayers;
    /// <summary>
    /// possiblePlayers rows are numbered by candidate, matching possibleEnemies, not by tile. Each
    /// row holds up to four target player tiles, with -1 in unused slots. neighborPositions rows
    /// are numbered by tile.
    /// </summary>
    public int[,] possiblePlayers;
    public int[,] neighborPositions;
    public Text modeText;
    public int level;
    /// <summary>
    /// playerBlock is the tile a player was just removed from; the level 1 chooser skips it until
    /// the next enemy turn starts. enemyBlock is the tile of an enemy the player just beat; it is
    /// barred from spawns until turnCompleted.
    /// </summary>
    public int playerBlock = -1;
    public int enemyBlock = -1;
    public int playerCount;
    public int enemyCount;
    public int emptyCount;

    // Start is called before the first frame update
    void Start()
    {
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        // Every per-tile array has this length, so tile indices run from 0 to numCols*numRows-1.
        numTiles = spawnManager.numCols * spawnManager.numRows;
        possibleEnemies = new int[numTiles];
        possiblePlayers = new int[numTiles, 4];
        neighborPositions = new int[numTiles, 4];
        players = new int[numTiles];
        enemies = new int[numTiles];

        // Neighbor slots start at -1 because every scan stops at the first -1;
        // getNeighborPositions fills only real neighbors.
        for (i = 0; i < numTiles; i++)
        {
            players[i] = 0;
            enemies[i] = 0;
            for (j = 0; j < 4; j++)
            {
                possiblePlayers[i, j] = -1;
                neighborPositions[i, j] = -1;
            }
        }

        allEnemies = new GameObject[numTiles];
        allPlayers = new GameObject[numTiles];

        getNeighborPositions();
    }

    // Update is called once per frame
    void Update()
    {
        // enemyTurnStarted stops the turn from starting again on later frames while an Invoke
        // delay is pending. A failed level 0 step leaves it false, so the next frame calls
        // enemyTurn again with updated flags.
        if (turn == 1 && !enemyTurnStarted)
        {
            modeText.GetComponent<Text>().text = "ENEMY'S TURN";
            playerBlock = -1;
            buildButton.GetComponent<Button>().interactable = false;
            attackButton.GetComponent<Button>().interactable = false;
            undoButton.GetComponent<Button>().interactable = false;
            startButton.GetComponent<Button>().interactable = false;
            if (level == 0)
            {
                enemyTurn();
            } else if (level == 1)
            {
                enemyTurnStarted = true;
                Invoke("enemyTurn2", 1f);
            } else if (level == 2)
            {
                enemyTurnStarted = true;
                GetComponent<TTT>().Invoke("enemyTurnTTT", 1f);
            }
        }

        // The player loses at the start of their turn only when no tile is free of enemies; on a 3
        // by 3 board all nine tiles must hold one.
        if (turn == 0 && !buildMode && !attackMode && !gameOver)
        {
            bool canAttack = true;
            for (i = 0; i < numTiles; i++)
            {
                if (enemies[i] == 0)
                {
                    canAttack = false;
                }
            }
            if (!canAttack)
            {
                modeText.text = "YOUR TURN";
            } else
            {
                gameOver = true;
                modeText.text = "YOU LOST";
                buildButton.GetComponent<Button>().interactable = false;
                attackButton.GetComponent<Button>().interactable = false;
                undoButton.GetComponent<Button>().interactable = false;
                startButton.GetComponent<Button>().interactable = false;
            }
        }
    }

    private void getNeighborPositions()
    {
        // Packs each tile's neighbors into the front of its row in the order right, left, up
        // (+numCols), down (-numCols), with -1 after them. With numCols 3 and 9 tiles, tile 4 gets
        // 5, 3, 7, 1 and tile 2 gets 1, 5, -1, -1.
        for (i = 0; i < numTiles; i++)
        {
            index = 0;
            //Check right
            if ((i + 1) % spawnManager.numCols != 0)
            {
                neighborPositions[i, index] = i + 1;
                index++;
            }
            //Check left
            if ((i - 1) >= 0 && (i % spawnManager.numCols) != 0)
            {
                neighborPositions[i, index] = i - 1;
                index++;
            }
            //Check up
            if ((i + spawnManager.numCols) < numTiles)
            {
                neighborPositions[i, index] = i + spawnManager.numCols;
                index++;
            }
            //Check down
            if ((i - spawnManager.numCols) >= 0)
            {
                neighborPositions[i, index] = i - spawnManager.numCols;
            }
        }
    }

    private void enemyTurn2()
    {
        // Tries actions in a fixed priority: place an enemy (tries 1 to 3), else strengthen one (1
        // to 3), else attack (1 to 4). Each higher try number loosens the rule, and a counter
        // reaching 4 marks that action as impossible.
        int tryNum = 1;
        int attackTry = 1;

        int triedAdd = 1;

        while (!addEnemyTry(triedAdd))
        {
            triedAdd++;
            if (triedAdd == 4)
            {
                break;
            }
        }
        if (triedAdd == 4)
        {
            while (!strengthEnemyTry(tryNum))
            {
                tryNum++;
                if (tryNum == 4)
                {
                    break;
                }
            }
            if (tryNum == 4)
            {
                // enemyAttackTry has no branch for tryNum 4, so it returns false there and
                // gameOver is set; below, that case declares the player the winner.
                while (!enemyAttackTry(attackTry))
                {
                    if (attackTry < 4)
                    {
                        attackTry++;
                    } else
                    {
                        gameOver = true;
                        break;
                    }
                }
            }
        }

        if (!gameOver)
        {
            // The player loses if no player pieces remain and no free tile is left to build on.
            // The tile a player just lost (playerBlock) does not count as free.
            playerCount = 0;
            emptyCount = 0;
            for (i = 0; i < numTiles; i++)
            {
                if (players[i] != 0)
                {
                    playerCount++;
                } else if (enemies[i] == 0)
                {
                    if (i != playerBlock)
                    {
                        emptyCount++;
                    }
                }
            }
            if (playerCount == 0 && emptyCount == 0)
            {
                gameOver = true;
                modeText.text = "YOU LOST";
                Debug.Log("You lost-----------------------------------");
                turn = 0;
            } else
            {
                turnCompleted();
            }
        } else
        {
            turn = 0;
            modeText.text = "YOU WIN!";
            Debug.Log("You won!-----------------------------------");
        }
    }

    public void turnCompleted()
    {
        // Done with turn
        turn = 0;
        buildButton.GetComponent<Button>().interactable = true;
        attackButton.GetComponent<Button>().interactable = true;
        enemyTurnStarted = false;
        enemyBlock = -1;
        Debug.Log("Enemy Turn Over-----------------------------------");
    }

    private bool strengthEnemyTry(int tryNum)
    {
        index = 0;
        // Collects enemies below strength 4. Try 1 takes those next to a player at least as
        // strong, try 2 those next to a weaker nonzero player, and try 3 those with any neighbor
        // holding no player. The break after a match adds each enemy at most once.
        for (i = 0; i < numTiles; i++)
        {
            if (enemies[i] != 0)
            {
                if (enemies[i] != 4)
                {
                    for (j = 0; j < 4; j++)
                    {
                        int neighborTile = neighborPositions[i, j];
                        if (neighborTile == -1)
                        {
                            break;
                        }
                        if (tryNum == 1)
                        {
                            if (players[neighborTile] >= enemies[i])
                            {
                                possibleEnemies[index] = i;
                                index++;
                                break;
                            }
                        } else if (tryNum == 2)
                        {
                            if (players[neighborTile] < enemies[i])
                            {
                                if (players[neighborTile] != 0)
                                {
                                    possibleEnemies[index] = i;
                                    index++;
                                    break;
                                }
                            }
                        } else if (tryNum == 3)
                        {
                            if (players[neighborTile] == 0)
                            {
                                possibleEnemies[index] = i;
                                index++;
                                break;
                            }
                        }
                    }
                }
            }
        }
        if (index > 0)
        {
            i = Random.Range(0, index);
            // This only raises the request; the matching Enemy applies the new strength and
            // material on its next Update.
            strengthening = true;
            strEnemyOn = possibleEnemies[i];
            return true;
        }
        return false;
    }

    private bool addEnemyTry(int tryNum)
    {
        index = 0;
        // Candidates are tiles with no piece that are not enemyBlock. Try 1 rejects a tile with
        // any player next to it. Try 2 rejects it if any neighbor's player value is above that
        // neighbor's enemy value. Try 3 accepts any such tile except playerBlock.
        for (i = 0; i < numTiles; i++)
        {
            if (enemies[i] == 0 && players[i] == 0)
            {
                if (i != enemyBlock)
                {
                    bool possible = true;
                    if (tryNum != 3)
                    {
                        for (j = 0; j < 4; j++)
                        {
                            int neighborTile = neighborPositions[i, j];
                            if (neighborTile == -1)
                            {
                                break;
                            }
                            if (tryNum == 1)
                            {
                                if (players[neighborTile] != 0)
                                {
                                    possible = false;
                                    break;
                                }
                            } else if (tryNum == 2)
                            {
                                if (players[neighborTile] > enemies[neighborTile])
                                {
                                    possible = false;
                                    break;
                                }
                            }
                        }
                        if (possible)
                        {
                            possibleEnemies[index] = i;
                            index++;
                        }
                    } else if (i != playerBlock)
                    {
                        possibleEnemies[index] = i;
                        index++;
                    }
                }
            }
        }
        if (index > 0)
        {
            i = Random.Range(0, index);
            // addingEnemy plus addEnemyTo requests the spawn; the new Enemy reads addEnemyTo in
            // its Start.
            addEnemyTo = possibleEnemies[i];
            addingEnemy = true;
            return true;
        }

        return false;
    }

    private bool enemyAttackTry(int tryNum)
    {
        // Rows are reused by position and the count below tallies every slot not equal to -1, so
        // stale targets must be cleared first.
        for (i = 0; i < numTiles; i++)
        {
            for (j = 0; j < 4; j++)
            {
                possiblePlayers[i, j] = -1;
            }
        }

        index = 0;
        int neighborTile = 0;
        // Builds one row per enemy that has a matching adjacent player: try 1 takes weaker
        // players, try 2 equal ones and try 3 stronger ones. possibleEnemies[index] gets the enemy
        // tile at its first target, and index advances only if one was found.
        for (i = 0; i < numTiles; i++)
        {
            if (enemies[i] != 0)
            {
                index2 = 0;
                for (j = 0; j < 4; j++)
                {
                    neighborTile = neighborPositions[i, j];
                    if (neighborTile == -1)
                    {
                        break;
                    }
                    if (players[neighborTile] == 0)
                    {
                        continue;
                    }
                    if (tryNum == 1)
                    {
                        if (players[neighborTile] < enemies[i])
                        {
                            possiblePlayers[index, index2] = neighborTile;
                            Debug.Log(index + "," + index2 + ": " + possiblePlayers[index, index2]);
                            index2++;
                            if (index2 == 1)
                            {
                                possibleEnemies[index] = i;
                            }
                        }
                    } else if (tryNum == 2)
                    {
                        if (players[neighborTile] == enemies[i])
                        {                        
                            possiblePlayers[index, index2] = neighborTile;
                            Debug.Log(index + "," + index2 + ": " + possiblePlayers[index, index2]);
                            index2++;
                            if (index2 == 1)
                            {
                                possibleEnemies[index] = i;
                            }
                        }
                    } else if (tryNum == 3)
                    {
                        if (players[neighborTile] > enemies[i])
                        {
                            possiblePlayers[index, index2] = neighborTile;
                            Debug.Log(index + "," + index2 + ": " + possiblePlayers[index, index2]);
                            index2++;
                            if (index2 == 1)
                            {
                                possibleEnemies[index] = i;
                            }
                        }
                    }
                }
                if (index2 > 0)
                {
                    index++;
                }
            }
        }

        if (index > 0)
        {
            // Row i picks both the enemy and its list of targets, since possiblePlayers and
            // possibleEnemies share row numbers.
            i = Random.Range(0, index);
            int enemyToAttack = possibleEnemies[i];
            int enemyStrength = enemies[enemyToAttack];
            index2 = 0;
            for (j = 0; j < 4; j++)
            {
                if (possiblePlayers[i, j] != -1)
                {
                    index2++;
                }
            }
            j = Random.Range(0, index2);
            int neighborToAttack = possiblePlayers[i, j];
            int playerStrength = players[neighborToAttack];
            Debug.Log(neighborToAttack);
            Debug.Log(enemyToAttack);

            // Each round a fair coin takes one point from one side until a side reaches 0. Enemy 2
            // against player 1 with flips 0 then 1 goes to 1 and 0, so winner is 1 and the enemy
            // keeps strength 1.
            while (enemyStrength > 0 && playerStrength > 0)
            {
                outcome = Random.Range(0, 2);
                if (outcome == 0)
                {
                    enemyStrength--;
                } else if (outcome == 1)
                {
                    playerStrength--;
                }
                if (enemyStrength == 0)
                {
                    winner = 0;
                }
                if (playerStrength == 0)
                {
                    winner = 1;
                }
            }
            // When winner is 0 the enemy dies and the player keeps its reduced strength. Otherwise
            // the player is removed and its tile becomes playerBlock.
            if (winner == 0)
            {
                players[neighborToAttack] = playerStrength;
                allPlayers[neighborToAttack].GetComponent<Player>().setDefaultColors();
                spawnManager.allTiles[enemyToAttack].GetComponent<MeshRenderer>().material = defaultTile;
                enemies[enemyToAttack] = 0;
                Destroy(allEnemies[enemyToAttack]);
                allEnemies[enemyToAttack] = null;
            } else
            {
                playerBlock = neighborToAttack;
                enemies[enemyToAttack] = enemyStrength;
                allEnemies[enemyToAttack].GetComponent<Enemy>().setDefaultColors();
                spawnManager.allTiles[neighborToAttack].GetComponent<MeshRenderer>().material = defaultTile;
                players[neighborToAttack] = 0;
                Destroy(allPlayers[neighborToAttack]);
                allPlayers[neighborToAttack] = null;
            }
            return true;
        }

        return false;
    }

    // Level 0
    private void enemyTurn()
    {
        // The first enemy turn only adds an enemy after half a second. enemyAdded is never
        // cleared, so every later turn uses the branches below.
        if (!enemyAdded)
        {
            Invoke("addEnemy", 0.5f);
            enemyAdded = true;
            enemyTurnStarted = true;
        }
        else if (!cantAttack)
        {
            Debug.Log("Enemy can attack");
            // The cant flags mark actions that already failed this turn. With all open: 1 in 5
            // attack, 16 in 25 add and 4 in 25 strengthen.
            if (!cantStrengthenEnemy && !cantAddEnemy)
            {
                i = Random.Range(0, 5);
                if (i == 0)
                {
                    Debug.Log("Attack 1");
                    attackStronger = false;
                    Invoke("enemyAttack", 0.5f);
                    // Invoked actions set enemyTurnStarted so Update waits for them. Direct calls
                    // leave it false, and any failed action clears it, so the next frame picks
                    // again with the new cant flag.
                    enemyTurnStarted = true;
                }
                else
                {
                    i = Random.Range(0, 5);
                    if (i != 0)
                    {
                        Debug.Log("Add enemy 1");
                        Invoke("addEnemy", 1f);
                        enemyTurnStarted = true;
                    }
                    else
                    {
                        Debug.Log("Strengthen enemy 1");
                        Invoke("strengthenEnemy", 1f);
                        enemyTurnStarted = true;
                    }
                }
            }
            else if (!cantStrengthenEnemy && cantAddEnemy)
            {
                i = Random.Range(0, 2);
                if (i == 0)
                {
                    attackStronger = false;
                    Debug.Log("Attack 2");
                    Invoke("enemyAttack", 0.5f);
                    enemyTurnStarted = true;
                }
                else
                {
                    Debug.Log("Strengthen enemy 2");
                    strengthenEnemy();
                }
            }
            else if (cantStrengthenEnemy && !cantAddEnemy)
            {
                i = Random.Range(0, 2);
                if (i == 0)
                {
                    Debug.Log("Attack 3");
                    attackStronger = false;
                    Invoke("enemyAttack", 0.5f);
                    enemyTurnStarted = true;
                } else
                {
                    Debug.Log("Add enemy 3");
                    addEnemy();
                }
            } else
            {
                Debug.Log("Attack 4");
                attackStronger = false;
                Invoke("enemyAttack", 0.5f);
                enemyTurnStarted = true;
            }
        }
        else
        {
            // After an attack finds no target, attacking is dropped until some action succeeds and
            // clears the flags.
            Debug.Log("Enemy can't attack");
            if (!cantStrengthenEnemy && !cantAddEnemy)
            {
                i = Random.Range(0, 5);
                if (i != 0)
                {
                    Debug.Log("Add enemy 1");
                    addEnemy();
                } else
                {
                    Debug.Log("Strengthen enemy 1");
                    strengthenEnemy();
                }
            } else if (!cantStrengthenEnemy && cantAddEnemy)
            {
                Debug.Log("Strengthen enemy 2");
                strengthenEnemy();
            } else if (cantStrengthenEnemy && !cantAddEnemy)
            {
                Debug.Log("Add enemy 2");
                addEnemy();
            } else
            {
                // With nothing else possible, attackStronger lets enemyAttack target players
                // stronger than the enemy; if none exist, enemyAttack ends the game as a player
                // win.
                Debug.Log("Attack stronger");
                attackStronger = true;
                enemyAttack();
            }
        }
    }

    public void build()
    {
        if (turn == 0)
        {
            // undo() clears any half-made attack selection before building.
            modeText.GetComponent<Text>().text = "BUILD MODE ON";
            buildMode = true;
            attackMode = false;
            undo();
            undoButton.GetComponent<Button>().interactable = false;
            startButton.GetComponent<Button>().interactable = false;
        }
    }

    public void attack()
    {
        if (turn == 0)
        {
            modeText.GetComponent<Text>().text = "ATTACK MODE ON";
            attackMode = true;
            buildMode = false;
            undoButton.GetComponent<Button>().interactable = true;
            startButton.GetComponent<Button>().interactable = true;
        }
    }

    public void undo()
    {
        // Clearing newAttackPlayer and each enemy's flags makes Enemy.Update redo its dimming and
        // adjacency checks for the next chosen attacker.
        newAttackPlayer = false;
        if (attackingPlayer != null)
        {
            attackingPlayer.GetComponent<Player>().setDefaultColors();
            attackingPlayer = null;
        }

        for (i = 0; i < numTiles; i++)
        {
            if (allEnemies[i] != null)
            {
                Enemy temp = allEnemies[i].GetComponent<Enemy>();
                temp.setDefaultColors();
                temp.attackEnable = false;
                temp.disabled = false;
                temp.enemiesSet = false;
                temp.enemyClicked = false;
            }
        }
        attackedEnemy = null;
    }

    public void battling()
    {
        Debug.Log("Started!------------------------------------------------");
        // Strengths come from the attacker's and target's tile entries in players and enemies.
        int playerStrength = players[attackingPlayer.GetComponent<Player>().playerNum];
        int enemyStrength = enemies[attackedEnemy.GetComponent<Enemy>().enemyNum];
        Debug.Log("Player: " + playerStrength);
        Debug.Log("Enemy: " + enemyStrength);

        while (enemyStrength > 0 && playerStrength > 0)
        {
            outcome = Random.Range(0, 2);
            if (outcome == 0)
            {
                enemyStrength--;
                Debug.Log("Enemy strength: " + enemyStrength);
            } else if (outcome == 1)
            {
                playerStrength--;
                Debug.Log("Player strength: " + playerStrength);
            }
            if (enemyStrength == 0)
            {
                winner = 0;
            }
            if (playerStrength == 0)
            {
                winner = 1;
            }
        }

        if (winner == 0)
        {
            Debug.Log("Player won");
            // Only levels 1 and 2 store the player's reduced strength and bar the freed tile from
            // an immediate enemy spawn.
            if (level == 1 || level == 2)
            {
                players[attackingPlayer.GetComponent<Player>().playerNum] = playerStrength;
                attackingPlayer.GetComponent<Player>().setDefaultColors();
                enemyBlock = attackedEnemy.GetComponent<Enemy>().enemyNum;
            }
            attackingPlayer.GetComponent<Player>().setDefaultColors();
            enemies[attackedEnemy.GetComponent<Enemy>().enemyNum] = 0;
            spawnManager.allTiles[attackedEnemy.GetComponent<Enemy>().enemyNum].GetComponent<MeshRenderer>().material = defaultTile;
            // The entry is cleared before the reset loop so the dying enemy is skipped. Destroy
            // comes last because the object is read above.
            allEnemies[attackedEnemy.GetComponent<Enemy>().enemyNum] = null;
            for (i = 0; i < numTiles; i++)
            {
                if (allEnemies[i] != null)
                {
                    Enemy temp = allEnemies[i].GetComponent<Enemy>();
                    temp.setDefaultColors();
                    temp.attackEnable = false;
                    temp.disabled = false;
                    temp.enemiesSet = false;
                    temp.enemyClicked = false;
                }
            }
            Destroy(attackedEnemy);
        } else
        {
            Debug.Log("Enemy won");

            // Only level 1 stores the enemy's reduced strength; other levels keep its earlier
            // value.
            if (level == 1)
            {
                enemies[attackedEnemy.GetComponent<Enemy>().enemyNum] = enemyStrength;
                attackedEnemy.GetComponent<Enemy>().setDefaultColors();
            }
            attackedEnemy.GetComponent<Enemy>().setDefaultColors();
            players[attackingPlayer.GetComponent<Player>().playerNum] = 0;
            spawnManager.allTiles[attackingPlayer.GetComponent<Player>().playerNum].GetComponent<MeshRenderer>().material = defaultTile;
            for (i = 0; i < numTiles; i++)
            {
                if (allEnemies[i] != null)
                {
                    Enemy temp = allEnemies[i].GetComponent<Enemy>();
                    temp.setDefaultColors();
                    temp.attackEnable = false;
                    temp.disabled = false;
                    temp.enemiesSet = false;
                    temp.enemyClicked = false;
                }
            }
            Destroy(attackingPlayer);
        }
        newAttackPlayer = false;
        // turn 1 with enemyTurnStarted false makes the next Update start the enemy turn.
        turn = 1;
        enemyTurnStarted = false;
        attackMode = false;
    }

    // Level 0
    private void addEnemy()
    {
        // Any tile without a player or enemy qualifies. Success ends the enemy turn and clears all
        // cant flags. Failure sets cantAddEnemy and clears enemyTurnStarted so enemyTurn picks
        // again next frame.
        index = 0;
        for (i = 0; i < numTiles; i++)
        {
            if (players[i] == 0 && enemies[i] == 0)
            {
                possibleEnemies[index] = i;
                index++;
            }
        }

        if (index > 0)
        {
            i = Random.Range(0, index);
            addEnemyTo = possibleEnemies[i];
            addingEnemy = true;
            turn = 0;
            buildButton.GetComponent<Button>().interactable = true;
            attackButton.GetComponent<Button>().interactable = true;
            cantAttack = false;
            cantAddEnemy = false;
            cantStrengthenEnemy = false;
            enemyTurnStarted = false;
            Debug.Log("Enemy Turn Over-----------------------------------");
        } else
        {
            enemyTurnStarted = false;
            cantAddEnemy = true;
        }
    }

    // Level 0
    private void strengthenEnemy()
    {
        // Same pattern as addEnemy for enemies of strength 1 to 3, since 4 is the top.
        index = 0;
        for (i = 0; i < numTiles; i++)
        {
            if (enemies[i] > 0)
            {
                if (enemies[i] != 4)
                {
                    possibleEnemies[index] = i;
                    index++;
                }
            }
        }
        if (index > 0)
        {
            i = Random.Range(0, index);
            strengthening = true;
            strEnemyOn = possibleEnemies[i];
            turn = 0;
            buildButton.GetComponent<Button>().interactable = true;
            attackButton.GetComponent<Button>().interactable = true;
            cantAttack = false;
            cantAddEnemy = false;
            cantStrengthenEnemy = false;
            enemyTurnStarted = false;
            Debug.Log("Enemy Turn Over-----------------------------------");
        } else
        {
            enemyTurnStarted = false;
            cantStrengthenEnemy = true;
        }
    }

    // Level 0
    private void enemyAttack()
    {
        float rowDiff = spawnManager.tileGap + spawnManager.tileLength;
        float colDiff = spawnManager.tileGap + spawnManager.tileWidth;
        for (i = 0; i < numTiles; i++)
        {
            for (j = 0; j < 4; j++)
            {
                possiblePlayers[i, j] = -1;
            }
        }
        index = 0;
        // With attackStronger false, targets are adjacent players at most as strong as the enemy;
        // with it true, only stronger ones.
        for (i = 0; i < numTiles; i++)
        {
            if (enemies[i] > 0)
            {
                index2 = 0;
                for (int k = 0; k < 4; k++)
                {
                        j = neighborPositions[i, k];
                        if (j == -1)
                        {
                            break;
                        }
                        if (players[j] == 0)
                        {
                            continue;
                        }
                        if (players[j] > enemies[i] && !attackStronger)
                        {
                            continue;
                        }
                        if ((players[j] > enemies[i] && attackStronger) || (players[j] <= enemies[i] && !attackStronger))
                        {
                            possiblePlayers[index, index2] = j;
                            if (index2 == 0)
                            {
                                possibleEnemies[index] = i;
                            }
                            index2++;
                        }

                }
                if (index2 > 0)
                {
                    index++;
                }
            }
        }

        if (index > 0)
        {
            i = Random.Range(0, index);
            int enemyToAttack = possibleEnemies[i];
            int enemyStrength = enemies[enemyToAttack];
            index2 = 0;
            for (j = 0; j < 4; j++)
            {
                if (possiblePlayers[i, j] != -1)
                {
                    index2++;
                }
            }
            j = Random.Range(0, index2);
            int neighborToAttack = possiblePlayers[i, j];
            int playerStrength = players[neighborToAttack];

            while (enemyStrength > 0 && playerStrength > 0)
            {
                outcome = Random.Range(0, 2);
                if (outcome == 0)
                {
                    enemyStrength--;
                } else if (outcome == 1)
                {
                    playerStrength--;
                }
                if (enemyStrength == 0)
                {
                    winner = 0;
                }
                if (playerStrength == 0)
                {
                    winner = 1;
                }
            }
            // The survivor's reduced strength is written back only when level is 1; otherwise the
            // survivor keeps its earlier stored strength.
            if (winner == 0)
            {
                int playerHit = possiblePlayers[i, j];
                int enemyHit = possibleEnemies[i];
                if (level == 1)
                {
                    players[playerHit] = playerStrength;
                    allPlayers[playerHit].GetComponent<Player>().setDefaultColors();
                }
                spawnManager.allTiles[enemyHit].GetComponent<MeshRenderer>().material = defaultTile;
                enemies[enemyHit] = 0;
                Destroy(allEnemies[enemyHit]);

                allEnemies[enemyHit] = null;
            } else
            {
                int playerHit = possiblePlayers[i, j];
                int enemyHit = possibleEnemies[i];
                if (level == 1)
                {
                    enemies[enemyHit] = enemyStrength;
                    allEnemies[enemyHit].GetComponent<Enemy>().setDefaultColors();
                }
                spawnManager.allTiles[playerHit].GetComponent<MeshRenderer>().material = defaultTile;
                players[playerHit] = 0;
                
                Destroy(allPlayers[playerHit]);
                allPlayers[playerHit] = null;
            }
            turn = 0;
            buildButton.GetComponent<Button>().interactable = true;
            attackButton.GetComponent<Button>().interactable = true;
            cantAttack = false;
            cantAddEnemy = false;
            cantStrengthenEnemy = false;
            enemyTurnStarted = false;
            Debug.Log("Enemy Turn Over-----------------------------------");
        } else
        {
            // The first miss sets cantAttack so enemyTurn tries other actions. A miss while it is
            // already set can only follow the attackStronger fallback, and it ends the game as a
            // player win.
            if (!cantAttack)
            {
                enemyTurnStarted = false;
                cantAttack = true;
            } else
            {
                turn = 0;
                modeText.text = "YOU WIN!";
                gameOver = true;
                Debug.Log("You won!-----------------------------------");
            }
        }
    }
}
