/*
 * Seeds score and high score when no score key is stored, and sets the orthographic camera size
 * for a 4 by 4 board.
 */
using UnityEngine;

public class MainCamera : MonoBehaviour
{

    SpawnManager spawnManager;
    GM2 gameManager;

    // Start is called before the first frame update
    void Start()
    {
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
        if (!PlayerPrefs.HasKey("score"))
        {
            PlayerPrefs.SetInt("score", 0);
            PlayerPrefs.SetInt("highscore", 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Assigns size 8 every frame while the board is set and the grid is 4 by 4; other grid
        // sizes leave the camera as it is.
        if(gameManager.boardSet && spawnManager.numRows == 4 && spawnManager.numCols == 4)
        {
            GetComponent<Camera>().orthographicSize = 8.0f;
        }
    }
}
