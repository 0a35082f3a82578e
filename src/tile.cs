/*
 * Prototype board tile. On start, it finds its index by matching its x and z against the grid
 * SpawnManager lays out, and stores itself in allTiles. Each frame it places the enemy prefab on
 * itself when GameManager flags addingEnemy for its index. A click in the player's build mode
 * places a player block numbered with this tile.
 */
using UnityEngine;

public class tile : MonoBehaviour
{
    public GameObject player;
    public GameObject enemy;
    public int tileNum;

    private GameManager gameManager;

    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        SpawnManager spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        float rowDiff = spawnManager.tileGap + spawnManager.tileLength;
        float colDiff = spawnManager.tileGap + spawnManager.tileWidth;
        float x = rowDiff * (spawnManager.numRows + 1) / 2f;
        for (int i = 0; i < spawnManager.numRows; i++)
        {
            x -= rowDiff;
            float z = colDiff * (spawnManager.numCols + 1) / 2f;
            for (int k = 0; k < spawnManager.numCols; k++)
            {
                z -= colDiff;
                // Positions must match exactly; a tile off the grid keeps tileNum 0 and is not
                // stored. On 3 by 3 with 4.5 spacing, x runs 4.5, 0, -4.5 over the rows and z does
                // the same over the columns, so a tile at (0, 0) is row 1, column 1, index 4.
                if (transform.position.x == x && transform.position.z == z)
                {
                    tileNum = i * spawnManager.numCols + k;
                    spawnManager.allTiles[tileNum] = gameObject;
                }
            }
        }
    }

    void Update()
    {
        if (gameManager.addingEnemy && tileNum == gameManager.addEnemyTo)
        {
            Instantiate(enemy, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
            // Clearing the flag right after spawning keeps later frames, and other tiles, from
            // adding a second enemy for the same move.
            gameManager.addingEnemy = false;
        }
    }

    void OnMouseDown()
    {
        if (gameManager.turn == 0 && gameManager.buildMode && !gameManager.gameOver)
        {
            GameObject newPlayer = Instantiate(player, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
            newPlayer.GetComponent<Player>().playerNum = tileNum;
        }
    }
}
