/*
 * Runs one enemy piece: its tile number, its strength colours and its click handling. On Start it
 * copies its tile from GameManager.addEnemyTo, registers itself in allEnemies and sets that tile's
 * strength to 1. Each frame it applies a strengthen request aimed at its tile. In attack mode it
 * dims itself once, then lights up only if it is next to the chosen attacker. A click hands it to
 * GameManager as attackedEnemy; undo and battling reset its flags.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public Material enemyMat1;
    public Material enemyMat2;
    public Material enemyMat3;
    public Material disableMat;
    public Material enemyDefault;
    public Material highlightMat;

    private GameManager gameManager;
    private SpawnManager spawnManager;
    private TTT ttt;
    public int enemyNum;
    private float rowDiff;
    private float colDiff;
    public bool attackEnable = false;
    public bool disabled;
    public bool enemiesSet = false;
    public bool enemyClicked = false;

    // Start is called before the first frame update
    void Start()
    {
        // addEnemyTo must already name this enemy's tile when Start runs, because the number is
        // copied once and then indexes every GameManager array.
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        enemyNum = gameManager.addEnemyTo;
        gameManager.allEnemies[enemyNum] = this.gameObject;
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        ttt = GameObject.FindGameObjectWithTag("GameController").GetComponent<TTT>();

        gameManager.enemies[enemyNum] = 1;
        rowDiff = spawnManager.tileGap + spawnManager.tileLength;
        colDiff = spawnManager.tileGap + spawnManager.tileWidth;
        if (gameManager.level == 2)
        {
            ttt.checkTTT(enemyNum, false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Only the enemy on strEnemyOn reacts, and it clears strengthening, so one request raises
        // strength by one step: 1 to 2, 2 to 3 or 3 to 4. At 4 nothing changes, but the request is
        // still cleared.
        if (gameManager.strengthening && gameManager.strEnemyOn == enemyNum)
        {
            if (gameManager.enemies[enemyNum] == 1)
            {
                GetComponent<MeshRenderer>().material = enemyMat1;
                gameManager.enemies[enemyNum] = 2;
            } else if (gameManager.enemies[enemyNum] == 2)
            {
                GetComponent<MeshRenderer>().material = enemyMat2;
                gameManager.enemies[enemyNum] = 3;
            } else if (gameManager.enemies[enemyNum] == 3)
            {
                GetComponent<MeshRenderer>().material = enemyMat3;
                gameManager.enemies[enemyNum] = 4;
            }
            gameManager.strengthening = false;
        }

        if (gameManager.attackMode)
        {
            // disabled makes the dimming happen once per attack mode, so it does not overwrite the
            // colour chosen below.
            if (!disabled)
            {
                GetComponent<MeshRenderer>().material = disableMat;
                disabled = true;
            }

            // enemiesSet limits the adjacency check to once per chosen attacker; undo and battling
            // clear it.
            if (gameManager.newAttackPlayer && !enemiesSet)
            { 
                if (CheckNeighbor(gameManager.attackingPlayer))
                {
                    setDefaultColors();
                    attackEnable = true;
                } else
                {
                    attackEnable = false;
                    GetComponent<MeshRenderer>().material = disableMat;
                }
                enemiesSet = true;
            }
        }
    }

    public bool CheckNeighbor(GameObject attacker)
    {
        // Unused neighbor slots hold -1 and never match a tile number. On a 3-column grid a player
        // on tile 4 has neighbors 5, 3, 7 and 1, so an enemy on tile 1 returns true.
        for (int i = 0; i < 4; i++)
        {
            if (gameManager.neighborPositions[attacker.GetComponent<Player>().playerNum, i] == enemyNum)
            {
                return true;
            }
        }

        return false;
    }

    public void setDefaultColors()
    {
        // Resting colours sit one step below the strengthen colours: 1 gives enemyDefault and 4
        // gives enemyMat3. Strength 0 leaves the material unchanged.
        if (gameManager.enemies[enemyNum] == 1)
        {
            GetComponent<MeshRenderer>().material = enemyDefault;
        } else if (gameManager.enemies[enemyNum] == 2)
        {
            GetComponent<MeshRenderer>().material = enemyMat1;
        } else if (gameManager.enemies[enemyNum] == 3)
        {
            GetComponent<MeshRenderer>().material = enemyMat2;
        } else if (gameManager.enemies[enemyNum] == 4)
        {
            GetComponent<MeshRenderer>().material = enemyMat3;
        }
    }

    private void OnMouseOver()
    {
        // enemyClicked keeps the selected enemy highlighted after the mouse leaves.
        if (attackEnable && !enemyClicked)
        {
            GetComponent<MeshRenderer>().material = highlightMat;
        }
    }

    private void OnMouseExit()
    {
        if (attackEnable && !enemyClicked)
        {
            setDefaultColors();
        }
    }

    private void OnMouseDown()
    {
        if (attackEnable)
        {
            gameManager.attackedEnemy = this.gameObject;
            GetComponent<MeshRenderer>().material = highlightMat;
            enemyClicked = true;
        }
    }
}
