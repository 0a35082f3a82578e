/*
 * Tic-tac-toe rules for the prototype GameManager, whose players and enemies arrays hold a
 * per-tile count, nonzero meaning occupied. checkTTT ends the game, disabling the four buttons,
 * when tile n completes a line for its side. enemyTurnTTT picks a tile and flags it through
 * addEnemyTo and addingEnemy, which tile.Update turns into an enemy, and then calls turnCompleted.
 * Lines are checked on a square grid with numCols per side.
 */
using UnityEngine;
using UnityEngine.UI;

public class TTT : MonoBehaviour
{
    private GameManager gameManager;
    private SpawnManager spawnManager;

    void Start()
    {
        gameManager = GetComponent<GameManager>();
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
    }

    //ends the game when the block on tile n completes a line of its side
    public void checkTTT(int n, bool isPlayer)
    {
        int[] side = gameManager.enemies;
        if (isPlayer)
        {
            side = gameManager.players;
        }
        if (completesLine(side, n))
        {
            gameManager.gameOver = true;
            gameManager.turn = 0;
            gameManager.modeText.text = isPlayer ? "YOU WIN!" : "YOU LOST";
            gameManager.buildButton.GetComponent<Button>().interactable = false;
            gameManager.attackButton.GetComponent<Button>().interactable = false;
            gameManager.undoButton.GetComponent<Button>().interactable = false;
            gameManager.startButton.GetComponent<Button>().interactable = false;
        }
    }

    //completes the enemy's line, else blocks the player's, else plays an empty tile
    public void enemyTurnTTT()
    {
        // Tries in order: a move that wins for the enemy, then one that blocks the player, then
        // any empty tile; if none exists, no enemy is added.
        int target = findMove(gameManager.enemies);
        if (target == -1)
        {
            target = findMove(gameManager.players);
        }
        if (target == -1)
        {
            target = findMove(null);
        }
        if (target != -1)
        {
            gameManager.addEnemyTo = target;
            gameManager.addingEnemy = true;
        }
        gameManager.turnCompleted();
    }

    private int findMove(int[] line)
    {
        int[] options = new int[gameManager.players.Length];
        int count = 0;
        for (int i = 0; i < options.Length; i++)
        {
            // A tile qualifies only if it is empty for both sides and, when a line array is given,
            // would complete a line for that side.
            if (gameManager.players[i] == 0 && gameManager.enemies[i] == 0 && (line == null || completesLine(line, i)))
            {
                options[count] = i;
                count++;
            }
        }
        // Picks one qualifying tile at random; -1 means there are none.
        return count > 0 ? options[Random.Range(0, count)] : -1;
    }

    private bool completesLine(int[] side, int n)
    {
        int size = spawnManager.numCols;
        int row = n / size;
        int col = n % size;
        // Tile n itself is never checked, so the test asks whether n completes a line once it is
        // filled. On 3 by 3, n = 2 is row 0, column 2: it lies on the anti-diagonal (0 + 2 = 2)
        // but not the diagonal, and the anti-diagonal needs side[4] and side[6] to be nonzero.
        bool inRow = true, inCol = true, inDiagonal = row == col, inAntiDiagonal = row + col == size - 1;
        for (int i = 0; i < size; i++)
        {
            if (i != col && side[row * size + i] == 0)
            {
                inRow = false;
            }
            if (i != row && side[i * size + col] == 0)
            {
                inCol = false;
            }
            // The i == row skip marks n's own cell on the diagonals; when n is off a diagonal,
            // that flag is already false.
            if (i != row && side[i * size + i] == 0)
            {
                inDiagonal = false;
            }
            if (i != row && side[i * size + size - 1 - i] == 0)
            {
                inAntiDiagonal = false;
            }
        }
        return inRow || inCol || inDiagonal || inAntiDiagonal;
    }
}
