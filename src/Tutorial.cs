/*
 * Runs the tutorial text and tip popups by polling GM2 every frame. Update picks a sequence from
 * the current level. The tutorial levels -1 to -3 walk the state counter through scripted steps,
 * and normal levels show one-off tips and help text while their completedN PlayerPrefs value is
 * not 2. Each sequence reads GM2's board arrays and flags to decide when to advance. Some steps
 * set inputBlocked and wait for continueTut, a button handler, to add one to state. The
 * tutorialText methods write only the message for the current state, so they show the right text
 * only after state has been set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour {

	public int state1, totalPlayerStrength;
	public GameObject tutTextObject;
	/// <summary>
	/// eInfo and pInfo record that the enemy and player info panels were opened during tutorial 3.
	/// Once true, they stay true for the scene.
	/// </summary>
	public bool eInfo, pInfo, flag1, flag2;
	public Text tutText;

	GM2 gameManager;
	/// <summary>
	/// Step counter for whichever tutorial or help sequence is active. Start sets it to 1 and
	/// continueTut advances it by one.
	/// </summary>
	public int state;
	public GameObject skipButton, yesButton, continueButton, tutPanel, winPanel, enemyArrow, playerArrow;
	public Text errorText;
	public GameObject tip, tip2;


	/// <summary>
	/// Make each tip open once per scene load. On levels 0 and 2 they go from 0 (waiting) to 1
	/// (armed) to 2 (shown). On the other levels, 1 already means shown.
	/// </summary>
	int tipState, tipState2;
	
	// Use this for initialization
	void Start () {
		// Both lookups run once, so the GM2 component and the Error text must carry these tags
		// when the scene starts. Any errorText set in the inspector is replaced here.
		gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
		errorText = GameObject.FindGameObjectWithTag("Error").GetComponent<Text>();
		state = 1;
	}
	
	// Update is called once per frame
	void Update () {
		// Each frame takes exactly one branch by gameManager.level. Negative levels run the full
		// tutorials, and levels 0 to 9 add tips or help on top of normal play.
		if(gameManager.level == -1)
			tutorial1();

		else if(gameManager.level == -2)
			tutorial2();

		else if(gameManager.level == -3)
			tutorial3();

		//in level0, player starts with undiscovered power so tip appears when the enemy first plays a move (instead of when you get the option to discover a power)
		else if(gameManager.level == 0 && PlayerPrefs.GetInt("completed0") != 2){
			helpText0();
			// The tip is armed when attackState is 2 during turn 1. Resetting attackState to 0
			// stops it re-arming, and the tip opens on the first frame where turn is back to 0.
			if(gameManager.attackState == 2 && gameManager.turn == 1 && tipState == 0){
				tipState = 1;
				gameManager.attackState = 0;
			}
			if(tipState == 1 && gameManager.turn == 0){
				tipState = 2;
				openTip();
			}
		}

		else if(gameManager.level == 1 && PlayerPrefs.GetInt("completed1") != 2)
			helpText1();

		else if(gameManager.level == 2 && PlayerPrefs.GetInt("completed2") != 2){
			helpText2_3(2);

			//state for moveRight enemy
			if(gameManager.attackState == 4 && gameManager.turn == 1 && tipState == 0 && PlayerPrefs.GetInt("completed1") == 2){
				// Same arm-then-open pattern as level 0, but attackState 4 arms tip and
				// attackState 6 arms tip2, each with its own flag. Both need level 1 to be
				// completed first.
				tipState = 1;
				gameManager.attackState = 0;
			}
			if(tipState == 1 && gameManager.turn == 0){
				tipState = 2;
				openTip();
			}

			//state for moveUp enemy
			if(gameManager.attackState == 6 && gameManager.turn == 1 && tipState2 == 0 && PlayerPrefs.GetInt("completed1") == 2){
				tipState2 = 1;
				gameManager.attackState = 0;
			}
			if(tipState2 == 1 && gameManager.turn == 0){
				tipState2 = 2;
				openTip2();
			}
		}

		else if(gameManager.level == 3 && PlayerPrefs.GetInt("completed3") != 2)
			helpText2_3(3);

		else if(gameManager.level == 9){
			//tip for tile Bonus
			if(PlayerPrefs.GetInt("completed4") != 2 && PlayerPrefs.GetInt("completed9") != 2 && PlayerPrefs.GetInt("completed7") != 2 && tipState == 0){
				// The tile tip opens once, and only while levels 4, 9 and 7 are all not completed.
				openTip();
				tipState = 1;
			}
			//explanation for the no diagonal attack tile
			if(PlayerPrefs.GetInt("completed9") != 2 && PlayerPrefs.GetInt("completed7") != 2) 
				helpText4();		
			else
				tutPanel.SetActive(false);			
		}

		else if(gameManager.level == 7){
			//tip for fibrillation enemy
			if(tipState == 0){
				// Level 7 always opens its tip once per load, with no completion check.
				openTip();
				tipState = 1;
			}
			// Levels 7 and 9 share the tile help. Once either is completed, the panel is hidden
			// every frame instead.
			if(PlayerPrefs.GetInt("completed9") != 2 && PlayerPrefs.GetInt("completed7") != 2) 
				helpText4();		
			else
				tutPanel.SetActive(false);	
		}

		else if(gameManager.level == 4 || gameManager.level == 5 || gameManager.level == 8 || gameManager.level == 6){
			if(tipState == 0){
				openTip();
				tipState = 1;
			}
		}
	}

	public void openTip(){
		// menuOn stays set while a tip is open, and the matching close method clears it.
		gameManager.menuOn = true;
		tip.SetActive(true);
	}

	public void closeTip(){
		tip.SetActive(false);
		gameManager.menuOn = false;
	}

	public void openTip2(){
		gameManager.menuOn = true;
		tip2.SetActive(true);
	}

	public void closeTip2(){
		tip2.SetActive(false);
		gameManager.menuOn = false;
	}

	/// <summary>
	/// Checks tiles 0 to 3 every frame and shows the win panel as soon as every tile has a player,
	/// at any step. Steps 2, 3, 5, 6 and 7 advance on their own. The other steps wait for
	/// continueTut.
	/// </summary>
	void tutorial1() {
		bool allFilled = true;

		for(int i = 0; i < 4; i++){
			if(gameManager.players[i] == 0){
				allFilled = false;
				break;
			}
		}
		if(allFilled == true){
			tutPanel.SetActive(false);
			winPanel.SetActive(true);
		}
		if(state == 1){
			tutorialText1();
		}

		else if(state == 2){
			skipButton.SetActive(false);
			yesButton.SetActive(false);
			// Step 2 only hides the intro buttons and moves on, so its text is never written from
			// here.
			state = 3;
		}

		else if(state == 3){
			tutorialText1();
			if(gameManager.newPlayer != null){
				// Placing a block jumps to step 5, so step 4's branch is not reached from here.
				state = 5;
			}
		}

		else if(state == 4){
			tutorialText1();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 5){
			continueButton.SetActive(false);
			tutorialText1();	

			if(gameManager.playerTurnOver == true){
				state = 6;
				// playerTurnOver is cleared after it is read, so step 7 waits for a new turn end
				// rather than seeing this one.
				gameManager.playerTurnOver = false;
			}
		}

		else if(state == 6){
			tutorialText1();
			if(gameManager.strengthenPlayer != null){
				state = 7;
			}
		}

		else if(state == 7){
			tutorialText1();
			if(gameManager.playerTurnOver == true){
				state = 8;
				gameManager.playerTurnOver = false;
			}
		}
		else if(state == 8){	
			tutorialText1();	
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 9){
			gameManager.inputBlocked = true;
			tutorialText1();
		}

		else if(state == 10){
			continueButton.SetActive(false);
			tutorialText1();
			allFilled = true;
			for(int i = 0; i < 4; i++){
				if(gameManager.players[i] == 0){
					allFilled = false;
					break;
				}
			}
			if(allFilled == true){
				tutPanel.SetActive(false);
				winPanel.SetActive(true);
			}
		}
	}

	void tutorialText1(){
		if(state == 1){
			tutText.text = "Welcome to Blocks! Would you like me to teach you how to play? (Recommended)";
		}
		else if(state == 2){
			tutText.text = "In this turn-based game, you can do one of 3 moves each turn:";
		}
		else if(state == 3){
			tutText.text = "To add a new block, tap on a tile below";
		}

		else if(state == 4){
			tutText.text = "You can change the block's position by tapping a different tile.";
		}

		else if(state == 5){
			tutText.text = "Now, tap your block to confirm its position.";
		}

		else if(state == 6){
			tutText.text = "You can make your blocks stronger by tapping on them. Try it now...";
		}
		else if(state == 7){
			tutText.text = "Tap again to confirm.";
		}

		else if(state == 8){
			tutText.text = "In the beginning you can only strengthen your blocks to a maximum of 2.";
		}

		else if(state == 9){
			tutText.text = "You can change your move BEFORE confirming it by tapping one of the other tiles/blocks or the UNDO button.";
		}

		else if(state == 10){
			tutText.text = "The goal of each level is to add your blocks on all the tiles so go ahead and do that.";
		}
	}

	/// <summary>
	/// Same win check, but over six tiles. Steps 1, 4 and 6 wait on the GM2 flags newAttackEnemy,
	/// attackerAdded and totalAttacks. Steps 2, 3, 5 and 7 block input until continueTut, and step
	/// 8 waits for the board to fill.
	/// </summary>
	void tutorial2() {
		bool allFilled = true;

		for(int i = 0; i < 6; i++){
			if(gameManager.players[i] == 0){
				allFilled = false;
				break;
			}
		}
		if(allFilled == true){
			tutPanel.SetActive(false);
			winPanel.SetActive(true);
		}


		if(state == 1){
			tutorialText2();
			if(gameManager.newAttackEnemy == true){
				state = 2;
			}
				
		}

		else if(state == 2){
			tutorialText2();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 3){
			gameManager.inputBlocked = true;
			tutorialText2();
		}

		else if(state == 4){
			tutorialText2();
			continueButton.SetActive(false);

			if(gameManager.attackerAdded == true){
				state = 5;
			}
		}

		else if(state == 5){
			tutorialText2();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 6){
			tutorialText2();
			continueButton.SetActive(false);
			if(gameManager.totalAttacks == 2){
				state = 7;
			}
		}

		else if(state == 7){
			tutorialText2();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 8){
			tutorialText2();
			continueButton.SetActive(false);
			allFilled = true;
			for(int i = 0; i < 6; i++){
				if(gameManager.players[i] == 0){
					allFilled = false;
					break;
				}
			}
			if(allFilled == true){
				tutPanel.SetActive(false);
				winPanel.SetActive(true);
			}
		}
	}

	void tutorialText2(){
		if(state == 1){
			tutText.text = "The last kind of move is attacking. To attack an enemy, first select the red enemy block.";
		}

		else if(state == 2){
			tutText.text = "Notice that some of your tiles turned grey.";
		}

		else if(state == 3){
			tutText.text = "This is because you can only attack from vertically or horizontally adjacent blocks that have a strength of atleast 2.";
		}

		else if(state == 4){
			tutText.text = "Tap one of your non-grey blocks to mount it on the enemy.";
		}

		else if(state == 5){
			tutText.text = "The enemy has a strength of 1 so you need to mount atleast 2 blocks over it to win.";
		}

		else if(state == 6){
			tutText.text = "When attacking, you need to leave atleast 1 block behind. Tap a block of strength 2 to mount another block over the enemy.";
		}

		else if(state == 7){
			tutText.text = "Note that you are only allowed to attack with a strength less than or equal to your blocks' maximum possible strength (=2 for now)";
		}

		else if(state == 8){
			tutText.text = "Okay, now tap your mounted blinking blocks to start the attack.";
		}
	}

	/// <summary>
	/// Steps 1, 2 and 3 use separate if statements. When step 2 sets state to 3, the step 3 text
	/// and continue button therefore appear in the same frame.
	/// </summary>
	void tutorial3() {
		bool allFilled = true;

		for(int i = 0; i < 6; i++){
			if(gameManager.players[i] == 0){
				allFilled = false;
				break;
			}
		}
		if(allFilled == true){
			tutPanel.SetActive(false);
			winPanel.SetActive(true);
		}


		if(state == 1){
			tutorialText3();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		if(state == 2){
			
			tutorialText3();
			continueButton.SetActive(false);
			// Both arrows are turned on only while neither panel has been opened. Each panel hides
			// its own arrow, and the step ends once both flags are true.
			if(eInfo == false && pInfo == false){
				enemyArrow.SetActive(true);
				playerArrow.SetActive(true);
			}
			if(gameManager.infoOpened == true){
				enemyArrow.SetActive(false);
				eInfo = true;
			}
			if(gameManager.pInfoOpened == true){
				playerArrow.SetActive(false);
				pInfo = true;
			}

			if(eInfo == true && pInfo == true){
				state = 3;
			}			
		}

		if(state == 3){
			tutorialText3();
			gameManager.inputBlocked = true;
			continueButton.SetActive(true);
		}

		else if(state == 4){
			gameManager.inputBlocked = true;
			tutorialText3();
		}

		else if(state == 5){
			tutorialText3();
			continueButton.SetActive(false);
		}
	}

	void tutorialText3(){
		if(state == 1){
			tutText.text = "If you attack with greater strength, you win & if you attack with lower strength, you lose. What about attacking with equal strength?";
		}

		if(state == 2){
			tutText.text = "Then, to win you would need a higher attack level than the enemy's defence level. Tap the blue and red power buttons on the right to find out more.";
		}

		if(state == 3){
			tutText.text = "You have an attack level of 1 and the enemy has a defence level of 0, so you can defeat this enemy with 2 blocks.";
		}

		if(state == 4){
			tutText.text = "Note that if you and the enemy had the same attack and defence levels, the outcome would have been decided randomly.";
		}

		if(state == 5){
			tutText.text = "Go ahead and attack.";
		}
	}

	/// <summary>
	/// Plays sound 4 and returns to level selection without finishing the tutorial.
	/// </summary>
	public void skipTutorial() {
		gameManager.playSound(4);
		SceneManager.LoadScene("Levels");
	}

	/// <summary>
	/// Advances the active sequence by one step, clears any error message, and unblocks the input
	/// that the waiting step blocked. The next Update then shows the new step.
	/// </summary>
	public void continueTut() {
		gameManager.playSound(4);
		errorText.text = string.Empty;
		gameManager.inputBlocked = false;
		state++;
	}

	/// <summary>
	/// The win panels chain the tutorials: panel 1 loads Tutorial2, panel 2 loads Tutorial3, and
	/// panel 3 returns to Levels.
	/// </summary>
	public void winPanel1() {
		SceneManager.LoadScene("Tutorial2");
	}

	public void winPanel2() {
		SceneManager.LoadScene("Tutorial3");
	}

	public void winPanel3() {
		SceneManager.LoadScene("Levels");
	}

	/// <summary>
	/// Goes through step 2 only if no power is discovered yet, so the power text shows when the
	/// first one is found. Otherwise it skips to step 3. Each text step writes once and then
	/// advances, so the text is not rewritten every frame.
	/// </summary>
	void helpText0() {
		if(state == 1) {
			if(gameManager.numPowersDiscovered == 0)
				state = 2;
			else
				state = 3;
		}

		else if(state == 2) {
			if(gameManager.numPowersDiscovered == 1){
				tutorialText0();
				state = 3;
			}
		}
		else if(state == 3) {
			// Counts tiles holding an enemy, and tiles holding neither an enemy nor a player. It
			// moves on once at least 2 enemies are placed and no tile is empty.
			int numEnemiesAdded = 0;
			int remainingPlayers = 0;
			for(int i = 0; i < 4; i++){
				if(gameManager.enemies[i] > 0)
					numEnemiesAdded++;
				else if(gameManager.players[i] == 0)
					remainingPlayers++;
			}

			if(numEnemiesAdded >= 2 && remainingPlayers == 0)
				state = 4;
		}
		else if(state == 4) {
			tutorialText0();
			state = 5;
		}
		else if(state == 5){
			// Finds the first two enemy tiles in index order. It advances unless fewer than two
			// are found or the pair sums to 3 (0 and 3, or 1 and 2). For example, enemies on tiles
			// 0 and 1 give state 6, while enemies on 1 and 2 keep it waiting.
			int tilenum1 = -1;
			int tilenum2 = -1;
			for(int i = 0; i < 4; i++){
				if(gameManager.enemies[i] > 0){
					if(tilenum1 == -1)
						tilenum1 = i;
					else{
						tilenum2 = i;
						break;
					}
				}
			}

			if(tilenum1 == 0){
				if(tilenum2 != 3 && tilenum2 != -1)
					state = 6;
			}
			else if(tilenum1 == 1){
				if(tilenum2 != 2 && tilenum2 != -1)
					state = 6;
			}
			else if(tilenum1 == 2){
				if(tilenum2 != 1 && tilenum2 != -1)
					state = 6;
			}
			else if(tilenum1 == 3){
				if(tilenum2 != 0 && tilenum2 != -1)
					state = 6;
			}
		}
		else if(state == 6){

			tutorialText0();
			state = 7;
		}
	}

	void tutorialText0() {
		if(state == 2){
			tutText.text = "Every time the enemy uses an undiscovered power, you will see a 'Power Discovered' message. You can tap the red power button to find out more.";
		}
		else if(state == 4) {
			tutText.text = "The enemy has a maximum strength of 1 so it has no more moves left.";
		}
		else if(state == 6){
			tutText.text = "You can always reset the level from the menu if you get stuck";
		}
	}

	void helpText1() {

		if(state == 1) {
			// A tile passes if its player value is exactly 2, or if it has no player but holds an
			// enemy. Any other tile, including an empty one, keeps step 1 waiting.
			bool allPlayersCaptured = true;
			for(int i = 0; i < 4; i++){
				if(gameManager.players[i] > 0){
					if(gameManager.players[i] != 2){
						allPlayersCaptured = false;
						break;
					}
				}
				else if(gameManager.enemies[i] == 0){
					allPlayersCaptured = false;
					break;
				}
			}
			if(allPlayersCaptured == true){
				state = 2;
			}
		}

		else if(state == 2){
			tutorialText_level1();
		}
	}

	void tutorialText_level1() {

		tutText.text = "Sometimes you have to attack an enemy even if you know you'll lose because there are no other moves left.";
		// Setting state to 3 stops helpText1 from rewriting the text every frame.
		state = 3;
	
	}

	/// <summary>
	/// l is both the level number and the exact enemy value searched for. The first block runs
	/// while the previous level is not completed and uses the same pair test as helpText0. The
	/// second block runs only on level 3 after level 2 is completed, and shows the reset hint when
	/// 3 tiles hold enemies and 1 holds a player.
	/// </summary>
	void helpText2_3(int l) {
		if((l == 3 && PlayerPrefs.GetInt("completed2") != 2) || (l == 2 && PlayerPrefs.GetInt("completed1") != 2)) {
			if(state == 1) {
				int tilenum1 = -1;
				int tilenum2 = -1;
				for(int i = 0; i < 4; i++){
					if(gameManager.enemies[i] == l){
						if(tilenum1 == -1)
							tilenum1 = i;
						else{
							tilenum2 = i;
							break;
						}
					}
				}

				if(tilenum1 == 0){
					if(tilenum2 != 3 && tilenum2 != -1)
						state = 2;
				}
				else if(tilenum1 == 1){
					if(tilenum2 != 2 && tilenum2 != -1)
						state = 2;
				}
				else if(tilenum1 == 2){
					if(tilenum2 != 1 && tilenum2 != -1)
						state = 2;
				}
				else if(tilenum1 == 3){
					if(tilenum2 != 0 && tilenum2 != -1)
						state = 2;
				}
			}
			else if(state == 2) {

				tutorialText2_3();
				state = 3;
			}
		}
		if(l == 3 && PlayerPrefs.GetInt("completed2") == 2 && state == 1) {
			int enemyCount = 0;
			int playerCount = 0;

			for(int i = 0; i < 4; i++){
				if(gameManager.enemies[i] > 0)
					enemyCount++;
				else if(gameManager.players[i] > 0)
					playerCount++;
			}
			if(enemyCount == 3 && playerCount == 1){
				state = 4;
				tutorialText2_3();
			}
		}
	}

	void tutorialText2_3() {
		if(state == 2){
			tutText.text = "If you feel that an enemy is too strong, you can go back to the levels menu and try another level. Your discovered enemy powers will be saved for this level.";
		}
		else if(state == 4) {
			tutText.text = "If you get stuck, reset the board from the menu.";
		}
	}

	/// <summary>
	/// Steps 1 to 3 wait for continueTut. Step 4 writes its text, swaps the player arrow for the
	/// enemy arrow, replaces the continue button with the yes button, and moves to step 5 so it
	/// runs only once.
	/// </summary>
	void helpText4() {
		
		if(state == 1){
			tutorialText4();
		}

		else if(state == 2){
			skipButton.SetActive(false);
			tutorialText4();
		}

		else if(state == 3) {
			playerArrow.SetActive(true);
			tutorialText4();
		}
		else if(state == 4){
			playerArrow.SetActive(false);
			tutorialText4();
			enemyArrow.SetActive(true);
			continueButton.SetActive(false);
			yesButton.SetActive(true);
			state = 5;
		}
	}

	void tutorialText4(){
		if(state == 1){
			tutText.text = "Some tiles give you special powers...";
		}
		else if(state == 2){
			tutText.text = "Every time you discover a special tile, its color changes.";
		}
		else if(state == 3){
			tutText.text = "You can view what a tile color means by tapping on the tile button on the right.";
		}
		else if(state == 4){
			tutText.text = "To view tiles more clearly, you can hide/unhide some of the blocks by tapping the HIDE button on the bottom-right";
		}
	}

	/// <summary>
	/// Plays sound 4 like the other buttons, then hides the help panel and the enemy arrow. state
	/// is left unchanged.
	/// </summary>
	public void skip4() {
		gameManager.playSound(4);
		tutPanel.SetActive(false);
		enemyArrow.SetActive(false);
	}
}
