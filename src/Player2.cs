/*
 * Player piece on a grid slot that shares GM2's arrays, indexed by playerNum. Started during
 * attack mode, it finds its slot from its position, takes attackerStrength units and clears every
 * slot's attack state. It then sets turn to 1 and ends attack mode. In build mode a click previews
 * strengthening by showing the next stacked child. In attack mode a click on an enabled neighbour
 * moves one unit into the attacker placed on the attacked enemy.
 */
using UnityEngine;

public class Player2 : MonoBehaviour {

	public GameObject attacker;

	public Material playerMat;
	public Material attackHighlight;
	public Material disableMat;
	public int playerNum;
	GM2 gameManager;
	SpawnManager spawnManager;
	TTT ttt;

	public bool disabled;
	public bool playersSet;
	public bool attackEnable;


	float x;
	float z;
	float rowDiff;
	float colDiff;
	// Use this for initialization
	void Start () {
		
		gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();

		// With no strengthen pending, this new object becomes newPlayer, so a later build-mode
		// click on another piece destroys it.
		if (gameManager.strengthenPlayer == null)
		{
			gameManager.newPlayer = this.gameObject;
		}
		if (gameManager.attackMode){
			gameManager.newPlayer = null;
			spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
			rowDiff = spawnManager.tileGap + spawnManager.tileLength;
			colDiff = spawnManager.tileGap + spawnManager.tileWidth;

			// Coordinates are centred on zero. With 3 rows and rowDiff 2, x starts at 4 and rows
			// sit at 2, 0 and -2. count runs row by row, giving playerNum = row * numCols + col.
			x = rowDiff * (spawnManager.numRows + 1) / 2;
			z = colDiff * (spawnManager.numCols + 1) / 2;

			int count = -1;

			for (int i = 0; i < spawnManager.numRows; i++) {
				x -= rowDiff;
				for (int j = 0; j < spawnManager.numCols; j++) {
					count++;
					z -= colDiff;

					if (this.transform.position.x == x && this.transform.position.z == z){
						playerNum = count;
						break;
					}
				}
				z = colDiff * (spawnManager.numCols + 1) / 2;
			}
				
			gameManager.allPlayers[playerNum] = this.gameObject;
			gameManager.players[playerNum] = gameManager.attackerStrength;
			setDefaultColors();
			resetHt();

			// Clears attackingNeighbors and attackIntensity for every slot. Each player gets
			// default colours and cleared flags; a slot holding only an enemy gets its default
			// colours.
			for (int i = 0; i < spawnManager.numRows * spawnManager.numCols; i++) {
				gameManager.attackingNeighbors[i] = null;
				gameManager.attackIntensity[i] = 0;
				if (gameManager.allPlayers[i] != null) {
					Player2 p = gameManager.allPlayers [i].GetComponent<Player2> ();
					p.setDefaultColors();
					p.attackEnable = false;
					p.disabled = false;
					p.playersSet = false;
				}
				else if (gameManager.allEnemies[i] != null){
					gameManager.allEnemies[i].GetComponent<EnemyGroup>().setDefaultColors();
				}
			}

			gameManager.attacked = null;
			gameManager.attacking = null;
			gameManager.newAttackEnemy = false;
			gameManager.turn = 1;
			gameManager.enemyTurnStarted = false;
			gameManager.attackMode = false;

		}
	}
	
	// Update is called once per frame
	void Update () {

		// In attack mode every piece is greyed out once. After an enemy is chosen, pieces with
		// more than one unit regain their colour only if adjacent to the attacked enemy.
		// playersSet stops this check from repeating each frame.
		if (gameManager.attackMode){
			if (!disabled) {
				
				this.gameObject.GetComponent<MeshRenderer> ().material = disableMat;
				disabled = true;
			}
			if (gameManager.newAttackEnemy && !playersSet && gameManager.players[playerNum] > 1){
				if (CheckNeighbor(gameManager.attacked)){
					setDefaultColors();
					attackEnable = true;
				}
				else {
					attackEnable = false;
					this.gameObject.GetComponent<MeshRenderer> ().material = disableMat;
				}
				playersSet = true;
			}
		}
	}

	void OnMouseDown ()
	{
		if (gameManager.buildMode) {
			// Only pieces below 4 units can be strengthened. Any earlier preview, a new piece or
			// another strengthen, is removed first, so one change is pending at a time.
			if (gameManager.players[playerNum] < 4) {
				if (gameManager.newPlayer != null) {
					Destroy (gameManager.newPlayer);
				}
				if (gameManager.strengthenPlayer != null) {
					gameManager.strengthenPlayer.SetActive (false);
				}
				increaseHt ();
				gameManager.strengthenPlayerPosition = playerNum;
			}
		} else if (gameManager.attackMode && attackEnable && gameManager.totalAttacks < 4) {
			gameManager.attackingNeighbors [playerNum] = this.gameObject;
			gameManager.attackIntensity [playerNum]++;
			gameManager.totalAttacks++;
			gameManager.players [playerNum]--;
			resetHt ();
			if (gameManager.players[playerNum] == 1){
				attackEnable = false;
			}
			
			// The first commit spawns the attacker half the enemy's height plus 0.25 above its
			// centre; later commits grow gameManager.attacking instead.
			if (gameManager.attackerAdded) {
				
				gameManager.attacking.GetComponent<Attacker> ().increaseHt ();
			} else {
				Instantiate (attacker, new Vector3 (gameManager.attacked.transform.position.x, gameManager.attacked.transform.position.y + (gameManager.attacked.transform.localScale.y / 2) + 0.25f, gameManager.attacked.transform.position.z), Quaternion.identity);
				gameManager.attackerAdded = true;
			}
		}
	}
	public void setDefaultColors(){
		this.gameObject.GetComponent<MeshRenderer>().material = playerMat;
	}

	public void setHighlightColor(){
	}

	/// <summary>
	/// Looks through the four neighbour slots stored for the attacked enemy's enemyNum for this
	/// playerNum.
	/// </summary>
	public bool CheckNeighbor(GameObject attacked){
		for (int i = 0; i < 4; i++){
			if (gameManager.neighborPositions[attacked.GetComponent<EnemyGroup>().enemyNum, i] == this.playerNum){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For a piece holding n units from 1 to 3, shows child player(n+1) and records it as
	/// strengthenPlayer. At 4 nothing changes, and the unit count itself is not changed here.
	/// </summary>
	public void increaseHt(){
		
			if (gameManager.players[playerNum] == 1){
				gameManager.strengthenPlayer = this.transform.parent.gameObject.transform.Find ("player2").gameObject;
				gameManager.strengthenPlayer.SetActive(true);
			} else if (gameManager.players[playerNum] == 2){
				gameManager.strengthenPlayer = this.transform.parent.gameObject.transform.Find ("player3").gameObject;
				gameManager.strengthenPlayer.SetActive(true);
			} else if (gameManager.players[playerNum] == 3){
				gameManager.strengthenPlayer = this.transform.parent.gameObject.transform.Find ("player4").gameObject;
				gameManager.strengthenPlayer.SetActive(true);
			}

	}

	/// <summary>
	/// Matches the visible stack to the unit count: player1 through playerN are active and the rest
	/// inactive. A count outside 1 to 4 leaves the children unchanged.
	/// </summary>
	public void resetHt(){
		
			if (gameManager.players[playerNum] == 1){
				this.transform.parent.gameObject.transform.Find ("player1").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player2").gameObject.SetActive(false);
				this.transform.parent.gameObject.transform.Find ("player3").gameObject.SetActive(false);
				this.transform.parent.gameObject.transform.Find ("player4").gameObject.SetActive(false);
			} else if (gameManager.players[playerNum] == 2){
				this.transform.parent.gameObject.transform.Find ("player1").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player2").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player3").gameObject.SetActive(false);
				this.transform.parent.gameObject.transform.Find ("player4").gameObject.SetActive(false);
			} else if (gameManager.players[playerNum] == 3){
				this.transform.parent.gameObject.transform.Find ("player1").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player2").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player3").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player4").gameObject.SetActive(false);
			} else if (gameManager.players[playerNum] == 4) {
				this.transform.parent.gameObject.transform.Find ("player1").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player2").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player3").gameObject.SetActive(true);
				this.transform.parent.gameObject.transform.Find ("player4").gameObject.SetActive(true);
			}

	}
}
