/*
 * Makes a board tile find its grid index from its world position, register itself in the spawn
 * manager's tile array, spawn an enemy on itself when the game manager targets that index, and
 * place a player piece when clicked. With a fixed layout the index is found in Start. With a
 * randomized layout, Update waits for GM2.boardSet, then runs initiateRandom once and counts the
 * tile in numTilesInitialized. A click must pass a chain of game-state checks before it builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class tile2 : MonoBehaviour {

	public Material defaultMat;
	public Material highlightMat;
	public GameObject player;
	public GameObject enemy;
	public int tileNum;

	GM2 gameManager;
	SpawnManager spawnManager;
	float x, z;
	float rowDiff, colDiff;
	bool isHighlighted;
	bool initiated;
	Text errorText;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
		spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
		rowDiff = spawnManager.tileGap  + spawnManager.tileLength;
		colDiff = spawnManager.tileGap + spawnManager.tileWidth;
		errorText = GameObject.FindGameObjectWithTag("Error").GetComponent<Text>();

		if(gameManager.randomize == false) {
			// Start half a step past the grid edge so the first subtraction lands on the first
			// row; for example, numRows 3 and rowDiff 2 give 4, then rows at x 2, 0 and -2.
			x = (rowDiff * (spawnManager.numRows + 1))/2;
			z = (colDiff * (spawnManager.numCols + 1))/2;
			int j = -1;
			for(int i = 0; i < spawnManager.numRows; i++) {
				x = x - rowDiff;
				for(int k = 0; k < spawnManager.numCols; k++) {
					// j counts every cell visited, so a match gives j = i * numCols + k in
					// row-major order.
					j++;
					z = z - colDiff;
					if(transform.position.x == x && transform.position.z == z) {
						tileNum = j;
						spawnManager.allTiles[j] = gameObject;
						break;
					}
				}
				z = (colDiff * (spawnManager.numCols + 1))/2;
			}
		}

	}
	
	// Update is called once per frame
	void Update () {
		if(gameManager.randomize == true) {
			if(gameManager.boardSet == false){
				return;
			}
			else if(initiated == false) {
				initiateRandom();
			}
		}

		if(gameManager.addingEnemy == true && tileNum == gameManager.addEnemyTo) {
			
			Instantiate(enemy, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
			// Clearing the flag means only the first matching tile spawns, giving one enemy per
			// request.
			gameManager.addingEnemy = false;
			gameManager.playSound(2);
		}
	}

	void initiateRandom() {
		// This guard makes the tile register and increment numTilesInitialized only once.
		if(initiated == false){
			initiated = true;
		}
		else{
			return;
		}
		x = (rowDiff * (spawnManager.numRows + 1))/2;
		z = (colDiff * (spawnManager.numCols + 1))/2;
		int j = -1;
		for(int i = 0; i < spawnManager.numRows; i++) {
			x = x - rowDiff;
			for(int k = 0; k < spawnManager.numCols; k++) {
				j++;
				z = z - colDiff;
				if(transform.position.x == x && transform.position.z == z) {
					tileNum = j;					
					spawnManager.allTiles[j] = gameObject;
					break;
				}
			}
			z = (colDiff * (spawnManager.numCols + 1))/2;
		}
		spawnManager.numTilesInitialized++;
	}

	void OnMouseDown() {
		if(gameManager.inputBlocked == true){
			gameManager.playSound(8);
			errorText.text = "Tap continue";
			return;
		}
		if(gameManager.menuOpened == true){
			gameManager.playSound(8);
			return;
		}
		// In menu or go states the click is ignored silently, with no sound or message.
		if(gameManager.menuOn == true || gameManager.goPressed == true){
			return;
		}
		else if(gameManager.turn == 1){
			errorText.text = "Wait for your turn to begin";
			gameManager.playSound(8);
			return;
		}
		if(gameManager.hidden == true){
			errorText.text = "Unhide blocks first";
			gameManager.playSound(8);
			return;
		}
		if(gameManager.turn == 0) {
			if(gameManager.attackMode == false) {
				if(gameManager.buildMode == true){
					// A pending placement moves here: the previous tile gets its default material
					// back and the earlier preview piece is destroyed.
					if(gameManager.newPlayer != null){
						spawnManager.allTiles[gameManager.newPlayerPosition].GetComponent<tile2>().GetComponent<MeshRenderer>().material = spawnManager.allTiles[gameManager.newPlayerPosition].GetComponent<tile2>().defaultMat;
						Destroy(gameManager.newPlayer);
					}

					if(gameManager.strengthenPlayer != null) {
						// Cancel a pending strengthen: confirm its animation, cut the parent
						// collider's height by 0.51, lower its centre by 0.25, then hide the
						// object and drop the reference.
						gameManager.strengthenPlayer.transform.parent.GetComponent<Animator>().SetBool("confirm", true);
						gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().size -= new Vector3(0f, 0.51f, 0f);
						gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().center -= new Vector3(0f, 0.25f, 0f);
						gameManager.strengthenPlayer.SetActive(false);
						gameManager.strengthenPlayer = null;
					}

					Instantiate(player, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
					// Stored so that a later click can restore this tile's default material.
					gameManager.newPlayerPosition = tileNum;
					errorText.text = string.Empty;
					gameManager.playSound(1);
				}

				else{
					gameManager.buildMode = true;
					Instantiate(player, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
					gameManager.newPlayerPosition = tileNum;
					errorText.text = string.Empty;
					gameManager.playSound(1);
				}
				
			}
			else{
				// In attack mode the click first calls GM2.undo and switches to build mode before
				// placing.
				gameManager.undo();
				gameManager.buildMode = true;
				Instantiate(player, new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), Quaternion.identity);
				gameManager.newPlayerPosition = tileNum;
				errorText.text = string.Empty;
				gameManager.playSound(1);
			}
		}
	}
}
