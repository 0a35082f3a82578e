/*
 * Drives a prototype block on tile playerNum, where GameManager's players array holds a count per
 * tile. On start it records count 1 and itself, applies playerMat, passes the turn, and on level 2
 * asks TTT whether it completed a line. On the player's turn, a click in build mode adds one to
 * the count and passes the turn; in attack mode it calls undo and becomes the highlighted
 * attacker.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public Material playerMat;
    public Material highlightMat;
    public int playerNum;

    private GameManager gameManager;

    void Start()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();
        gameManager.players[playerNum] = 1;
        gameManager.allPlayers[playerNum] = gameObject;
        setDefaultColors();
        endTurn();
        if (gameManager.level == 2)
        {
            gameManager.GetComponent<TTT>().checkTTT(playerNum, true);
        }
    }

    void OnMouseDown()
    {
        if (gameManager.turn != 0 || gameManager.gameOver)
        {
            return;
        }
        if (gameManager.buildMode)
        {
            // The count stops at 4; a click at 4 changes nothing and keeps the turn.
            if (gameManager.players[playerNum] < 4)
            {
                gameManager.players[playerNum]++;
                endTurn();
            }
        }
        else if (gameManager.attackMode)
        {
            gameManager.undo();
            gameManager.attackingPlayer = gameObject;
            gameManager.newAttackPlayer = true;
            GetComponent<MeshRenderer>().material = highlightMat;
        }
    }

    /// <summary>
    /// Placing a block and adding to one both end build mode and set turn to 1, which stops further
    /// player clicks until it returns to 0.
    /// </summary>
    private void endTurn()
    {
        gameManager.buildMode = false;
        gameManager.turn = 1;
    }

    public void setDefaultColors()
    {
        GetComponent<MeshRenderer>().material = playerMat;
    }
}
