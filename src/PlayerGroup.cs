using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PlayerGroup : MonoBehaviour {
	
	private Text errorText;
	public GameObject attacker;
	public GameObject[] playerChildren;
	public int playerNum;
	private GM2 gameManager;
	private SpawnManager spawnManager;
	public bool disabled = false;
	public bool playersSet = false;
	public bool attackEnable = false;
	private float x;
	private float z;
	private float rowDiff;
	private float colDiff;
	private bool player1Active = false;
	
	//Finds the managers and activates the first level of a newly spawned building
	void Awake () {

		spawnManager = GameObject.FindGameObjectWithTag ("Spawner").GetComponent<SpawnManager> ();
		gameManager = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GM2> ();
		
		// Level -2 is excluded here. Start handles it separately.
		if(!gameManager.attackMode && gameManager.level > -2 ){
			GetComponent<Animator> ().SetTrigger ("Player1Active");
			GetComponent<Animator> ().SetBool ("confirm", false);

			player1Active = true;
		}
	}

	//sets the texts for players
	void Start(){
		errorText = GameObject.FindGameObjectWithTag ("Error").GetComponent <Text> ();

		if (gameManager.level > -2) {
			gameManager.newPlayer = this.gameObject;

			//the following logic identifies in which position is the building in the spawned tiles
			if (gameManager.attackMode) {
				gameManager.newPlayer = null;
				rowDiff = spawnManager.tileGap + spawnManager.tileLength;
				colDiff = spawnManager.tileGap + spawnManager.tileWidth;
				int count = -1;
				
				// Starts half a cell beyond the grid edge so the first decrement lands on the
				// first tile centre. With 3 rows, x starts at 2*rowDiff, and the rows are then
				// rowDiff, 0 and -rowDiff, centred on the origin.
				x = rowDiff * (spawnManager.numRows + 1) / 2.0f;
				z = colDiff * (spawnManager.numCols + 1) / 2.0f;
				
				for (int i = 0; i < spawnManager.numRows; i++) {
					x -= rowDiff;
					for (int j = 0; j < spawnManager.numCols; j++) {
						// count is the row-major tile index, i*numCols + j, which is the index
						// used for allPlayers and players.
						count++;
						z -= colDiff;
						
						if (this.transform.position.x == x) {
							if (this.transform.position.z == z) {
								playerNum = count;
								break;
							}
						}
					}
					// z is rewound after each row so the next row scans the columns from the same
					// start.
					z = colDiff * (spawnManager.numCols + 1) / 2.0f;
				}
				//update gameManager values
				gameManager.allPlayers [playerNum] = this.gameObject;
				gameManager.players [playerNum] = gameManager.attackerStrength;
				setDefaultState ();
				resetHt ();

				//reset all buildings to default
				for (int i = 0; i < spawnManager.numRows * spawnManager.numCols; i++) {
					gameManager.attackingNeighbors [i] = null;
					gameManager.attackIntensity [i] = 0;
					if (gameManager.allPlayers [i] != null) {
						PlayerGroup tempPlayer = gameManager.allPlayers [i].GetComponent<PlayerGroup> ();
						tempPlayer.setDefaultState ();
						tempPlayer.attackEnable = false;
						tempPlayer.disabled = false;
						tempPlayer.playersSet = false;
					} else if (gameManager.allEnemies [i] != null) {
						gameManager.allEnemies [i].GetComponent<EnemyGroup> ().setDefaultColors ();
					}
				}

				//Reset all values in gameManager
				gameManager.attacked = null;
				gameManager.attacking = null;
				gameManager.newAttackEnemy = false;

				int playerCount = 0;
				for (int i = 0; i < spawnManager.numRows * spawnManager.numCols; i++) {
					if (gameManager.players [i] != 0) {
						playerCount++;
					}
				}
				//if there are no buildings left (ie they have all been destroyed)
				//the player wins
				if (playerCount == spawnManager.numRows * spawnManager.numCols - spawnManager.deleteTiles.GetLength (0)) {
					gameManager.gameOver = true;
					gameManager.winPanel ();
				}

				// Turn 1 makes OnMouseDown reject taps with "Wait for your turn to begin".
				gameManager.turn = 1;
				gameManager.goPressed = false;
				gameManager.enemyTurnStarted = false;
				gameManager.attackMode = false;

				//check if powers are mimicked
				if (gameManager.playerPowers [0]) {
					gameManager.checkHorizontal (playerNum, true);
				}
				if (gameManager.playerPowers [1]) {
					gameManager.checkVertical (playerNum, true);
				}
				if (gameManager.playerPowers [2]) {
					gameManager.checkDiagonal (playerNum, true);
				}
				if (gameManager.playerPowers [3]) {
					gameManager.checkSquare (playerNum, true);
				}
				if (gameManager.playerPowers [4]) {
					gameManager.lAttack (true, playerNum);
				}
				
			}
		} else {      //if level is -2, then for attack levels, enemies spawn on buildings
			if (gameManager.attackMode) {
				// At level -2 in attack mode the building always takes tile index 1.
				playerNum = 1;
				gameManager.allPlayers [playerNum] = this.gameObject;
				gameManager.players [playerNum] = gameManager.attackerStrength;
				resetHt ();
			}
		}
	}

	void Update(){
		//if attack mode, disable player for strengthen mode and compute gray-value for health
		if (gameManager.attackMode) {
			// The disabled flag keeps the animator parameters from being set again every frame
			// while attack mode lasts.
			if (disabled == false) {
				GetComponent<Animator> ().SetBool ("DefaultState", false);
				GetComponent<Animator> ().SetBool ("PlayerDisable", true);
				disabled = true;
			}

			// Strength must be above 1 because each attack tap costs one unit and a building keeps
			// at least one. playersSet limits this check to once per new attacked enemy.
			if (gameManager.newAttackEnemy && playersSet == false && gameManager.players [playerNum] > 1) {
				//As the same enemy can be attacked by multiple buildings, it takes different attack values based on the gray-value
				if (CheckNeighbor (gameManager.attacked)) {
					if (GetComponent<Animator> ().GetBool ("PlayerDisable")) {
						GetComponent<Animator> ().SetBool ("PlayerDisable", false);
					}
					attackEnable = true;
				} else {
					attackEnable = false;
					if (GetComponent<Animator> ().GetBool ("PlayerDisable") == false) {
						GetComponent<Animator> ().SetBool ("PlayerDisable", true);
					}
				}
				playersSet = true;
			}
		}
	}
	
	//On clicking the player, only one building can spawn or strengthen at a time. 
	void OnMouseDown(){

		// Input guards run in this order, so a blocked-input tap only shows the continue prompt
		// and never reaches the turn or hidden-tile checks.
		if (gameManager.inputBlocked) {
			gameManager.playSound (8);
			errorText.text = "Tap continue";
			return;
		}

		//if the game menu is opened
		if (gameManager.menuOpened) {
			gameManager.playSound (8);
			return;
		}

		//if game menu is on or (spawned and confirmed)
		if (gameManager.menuOn || gameManager.goPressed) {
			return;
		}

		//if the game hasn't turned into player's turn
		if (gameManager.turn == 1) {
			errorText.text = "Wait for your turn to begin";
			gameManager.playSound (8);
			return;
		}
		
		//unhide tile before proceeding
		if (gameManager.hidden == true) {
			errorText.text = "Unhide blocks first";
			gameManager.playSound (8);
			return;
		}

		if (gameManager.turn == 0) { //if it is player's turn
			if (!gameManager.attackMode) {      //if the game isn't in attack mode
				//spawn/strengthen mode

				if (!gameManager.buildMode) {  // build mode not ON
					//this if condition applies, if the player touches a building which can still be strengthened.
					if (gameManager.players [playerNum] < gameManager.maxHtPlayer [playerNum]) {
						// if the player is not spawned or confirmed, this applies for the player1

						if (GetComponent<Animator> ().GetCurrentAnimatorStateInfo (0).IsName ("Default")) {
							gameManager.buildMode = true; // build mode?
							increaseHt ();        //the building grows on status = Default
							gameManager.playSound(1);
							//set the position of the building to "play turn" again
							gameManager.strengthenPlayerPosition = playerNum;
						} else {
							gameManager.playSound(8);
						}
					} else {
						errorText.text = "This block can only strengthen up to " + gameManager.maxHtPlayer [playerNum];                    //in case, the selected player's strength was increased to its max

						gameManager.playSound (8);
					}
				}
				
				else {  //if the build mode is on, meaning that a new player is spawned, but not yet confirmed 
					if (gameManager.newPlayer != null) {         //this should apply in case a player is spawned
						if (gameManager.newPlayer == this.gameObject) {
							// Tapping the building that was just spawned again confirms it.
							gameManager.goPressed = true;
							gameManager.go ();
							GetComponent<Animator> ().SetBool ("confirm", true);
							return;
						} else {
							if (gameManager.players [playerNum] < gameManager.maxHtPlayer [playerNum]) {
								// Tapping a different strengthenable building discards the
								// unconfirmed spawn, then strengthens this one below.
								Destroy (gameManager.newPlayer);
								gameManager.newPlayer = null;
							}else{
								return;
							}
						}
					}else if(gameManager.strengthenPlayer != null){			//this should apply in case this player is ought to be strengthened
						//The strengthend player's position should match with this player's position, if his strength is to be increased
						if(gameManager.strengthenPlayerPosition == playerNum){
							//if same player's strength is going to be increased
							gameManager.goPressed = true;
							gameManager.go ();
							GetComponent<Animator> ().SetBool ("confirm", true);
							return;
						}else{	//if some other player's strength is to be increased, before confirming
							//Similar logic as above is followed
							if (gameManager.players [playerNum] < gameManager.maxHtPlayer [playerNum]) {
								if(GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Default")){
									// Reverts the pending strengthen on the other building. Its
									// collider shrinks by the amounts increaseHt added, and the
									// level child it showed is hidden.
									gameManager.strengthenPlayer.transform.parent.GetComponent<Animator> ().SetBool ("confirm", true);
									gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().size -= new Vector3(0,0.51f, 0);
									gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().center -= new Vector3(0,0.25f, 0);
									gameManager.strengthenPlayer.SetActive(false);
								}else{
									gameManager.playSound (8);
									return;
								}
							}else{
								errorText.text = "This block can only strengthen up to " + gameManager.maxHtPlayer [playerNum];                    //in case, the selected player's strength was increased to its max
								
								gameManager.playSound (8);
								return;
							}
						}
					}

					//if the strength should be increased (after the above logic)
					increaseHt ();
					gameManager.playSound(1);
					gameManager.strengthenPlayerPosition = playerNum;
				}
			} else {          
				//attack mode
				//if attactEnable is enabled and the attackIntensity is not over the possible strength of the player
				if (attackEnable && gameManager.totalAttacks < spawnManager.pHt) {
					gameManager.attackingNeighbors [playerNum] = this.gameObject;			//assign player to this position
					gameManager.attackIntensity [playerNum]++;
					gameManager.totalAttacks++;

					gameManager.playSound(1);
					gameManager.players [playerNum]--;			//Attack the enemy - i.e. decrease the strength of the player by 1
					resetHt ();
					
					// Stops further taps once only one unit is left.
					if (gameManager.players [playerNum] == 1) {
						attackEnable = false;
					}

					// Later taps grow the existing attacker instead of spawning another.
					if (gameManager.attackerAdded) {
						gameManager.attacking.GetComponent <Attacker> ().increaseHt ();
					} else {

						// The attacker is placed above the attacked enemy, 0.5 units higher per
						// enemy strength level.
						Instantiate (attacker, new Vector3 (gameManager.attacked.transform.position.x, gameManager.attacked.transform.position.y + (0.5f * gameManager.enemies[gameManager.attacked.GetComponent <EnemyGroup>().enemyNum]), gameManager.attacked.transform.position.z), Quaternion.identity);
						gameManager.attackerAdded = true;
					}
				} else if(!attackEnable){

					if(gameManager.players[playerNum]<gameManager.maxHtPlayer[playerNum]){

						gameManager.undo();
					}
				}else if (attackEnable && gameManager.totalAttacks >= spawnManager.pHt){

					errorText.text = "You can't attack with a strength higher than your maximum possible strength (="+ spawnManager.pHt + ")";
					gameManager.playSound (8);
				}
			}
		}
	}

	//sets the default parameters
	public void setDefaultState(){
		GetComponent<Animator>().SetBool("DefaultState", true);
		GetComponent<Animator>().SetBool ("PlayerDisable", false);
	}
	
	//Checks neighbour of building positions
	public bool CheckNeighbor(GameObject attacked){
		for(int i = 0; i < 4; i++){
			// neighborPositions holds four neighbour tile indices per enemy.
			if(gameManager.neighborPositions[attacked.GetComponent <EnemyGroup> ().enemyNum, i] == playerNum){
				return true;
			}
		}
		return false;
	}

	//increase ht of the building: spawned on level up and strengthen
	public void increaseHt(){
		
		if(gameManager.players[playerNum] < gameManager.maxHtPlayer[playerNum]){
			GetComponent<BoxCollider>().size += new Vector3(0,0.51f, 0);
			GetComponent<BoxCollider>().center += new Vector3(0,0.25f, 0);
			// A building of strength n shows children 0..n-1, so index n is the next level. This
			// needs playerChildren to be longer than maxHtPlayer - 1.
			playerChildren[gameManager.players[playerNum]].SetActive(true);
			gameManager.strengthenPlayer = playerChildren[gameManager.players[playerNum]];
			// Trigger names are one-based. Going from strength 2 to 3 fires "Player3Active".
			string nextTriggerName = "Player" + (gameManager.players[playerNum] + 1) + "Active";
			GetComponent<Animator>().SetTrigger(nextTriggerName);
			GetComponent<Animator>().SetBool("confirm", false);
			errorText.text = string.Empty;
		}
	}

	//increases the height
	public void increaseHt2(){
		
		// Same growth as increaseHt, but already confirmed. It leaves strengthenPlayer and the
		// error text untouched.
		if(gameManager.players[playerNum] < gameManager.maxHtPlayer[playerNum]){
			GetComponent<BoxCollider>().size += new Vector3(0,0.51f, 0);
			GetComponent<BoxCollider>().center += new Vector3(0,0.25f, 0);
			playerChildren[gameManager.players[playerNum]].SetActive(true);
			string nextTriggerName = "Player" + (gameManager.players[playerNum] + 1) + "Active";
			GetComponent<Animator>().SetTrigger(nextTriggerName);
			GetComponent<Animator>().SetBool("confirm", true);
		}
	}

	//reset Height
	public void resetHt(){
		for(int i = 0; i < playerChildren.Length; i++){
			// Children up to index strength-1 are shown and the rest hidden. At strength 0 all are
			// hidden.
			if(i + 1 <= gameManager.players[playerNum]){
				playerChildren[i].SetActive(true);
			}else{
				playerChildren[i].SetActive(false);
			}
		}
		// Sized from the stored strength rather than adjusted step by step. At strength 3 the size
		// y is 1.51 and the centre y is 0.5.
		GetComponent<BoxCollider>().size = new Vector3(4.01f,0.5f*gameManager.players[playerNum] + 0.01f, 4.01f);
		GetComponent<BoxCollider>().center = new Vector3 (0, 0.25f * (gameManager.players [playerNum] - 1), 0);
	}
}
