/*
 * Plays a looping demonstration on a tip screen by turning scene objects on and off. Start picks
 * one coroutine by name from tipID. That coroutine steps through a small state machine kept in the
 * state field, waiting a fixed time after each step. close leaves the tip by loading the Levels
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TipManager : MonoBehaviour {

	public int tipID;

	public GameObject player1, player2, player3, player4, enemy;
	public GameObject[] playerChildren1, playerChildren2, playerChildren3, playerChildren4;

	/// <summary>
	/// Current step of the running anim coroutine. It starts at 0, and each step sets the next
	/// value before it waits.
	/// </summary>
	int state;
	
	// Use this for initialization
	void Start () {
		// Builds the coroutine name from tipID, so tipID 3 starts anim3. Only the values 1 to 4
		// match a method in this class.
		string coroutineName = "anim" + tipID;
		StartCoroutine(coroutineName);
	}

	/// <summary>
	/// Returns to level selection by loading the Levels scene.
	/// </summary>
	public void close() {
		SceneManager.LoadScene("Levels");
	}

	/// <summary>
	/// Four-step cycle: show player1, show player2, show both players' second children for one
	/// second, then hide them all. Each loop pass runs one step and waits, so 100 passes give 25
	/// cycles of 0.5+0.2+1+0.5 = 2.2 seconds before the coroutine ends.
	/// </summary>
	IEnumerator anim1() {
		for(int i = 0; i < 100; i++){
			if(state == 0){
				player1.SetActive(true);
				state = 1;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 1) {
				player2.SetActive(true);
				state = 2;
				yield return new WaitForSeconds(0.2f);
			}
			else if(state == 2) {
				// Index 1 of each child array is toggled, so each array needs at least two
				// entries.
				playerChildren1[1].SetActive(true);
				playerChildren2[1].SetActive(true);
				state = 3;
				yield return new WaitForSeconds(1f);
			}
			else if(state == 3) {
				playerChildren1[1].SetActive(false);
				playerChildren2[1].SetActive(false);
				player1.SetActive(false);
				player2.SetActive(false);
				state = 0;
				yield return new WaitForSeconds(0.5f);
			}			
		}
	}
	/// <summary>
	/// Five-step cycle that hides enemy for one second and shows it again on reset. 100 passes give
	/// 20 cycles of 2.7 seconds.
	/// </summary>
	IEnumerator anim2() {
		for(int i = 0; i < 100; i++){
			if(state == 0){
				player1.SetActive(true);
				state = 1;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 1) {
				player2.SetActive(true);
				state = 2;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 2) {
				player3.SetActive(true);
				state = 3;
				yield return new WaitForSeconds(0.2f);
			}
			else if(state == 3) {
				enemy.SetActive(false);
				state = 4;
				yield return new WaitForSeconds(1f);
			}
			else if(state == 4) {
				player1.SetActive(false);
				player2.SetActive(false);
				player3.SetActive(false);
				enemy.SetActive(true);
				state = 0;
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	/// <summary>
	/// Six-step cycle over four players. 100 is not a multiple of 6, so it stops after 16 full
	/// cycles and four more steps, with all four players left shown.
	/// </summary>
	IEnumerator anim3() {
		for(int i = 0; i < 100; i++) {
			if(state == 0){
				player1.SetActive(true);
				state = 1;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 1) {
				player2.SetActive(true);
				state = 2;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 2) {
				player3.SetActive(true);
				state = 3;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 3) {
				player4.SetActive(true);
				state = 4;
				yield return new WaitForSeconds(0.2f);
			}
			else if(state == 4) {
				playerChildren1[1].SetActive(true);
				playerChildren2[1].SetActive(true);
				playerChildren3[1].SetActive(true);
				playerChildren4[1].SetActive(true);
				state = 5;
				yield return new WaitForSeconds(1f);
			}
			else if(state == 5) {
				player1.SetActive(false);
				player2.SetActive(false);
				player3.SetActive(false);
				player4.SetActive(false);
				playerChildren1[1].SetActive(false);
				playerChildren2[1].SetActive(false);
				playerChildren3[1].SetActive(false);
				playerChildren4[1].SetActive(false);
				state = 0;
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	/// <summary>
	/// Goes from state 2 straight to state 4, so each cycle has five steps over three players. That
	/// is 0.5+0.5+0.5+1+0.5 = 3 seconds per cycle, and 20 cycles in 100 passes.
	/// </summary>
	IEnumerator anim4() {
		for(int i = 0; i < 100; i++) {
			if(state == 0){
				player1.SetActive(true);
				state = 1;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 1) {
				player2.SetActive(true);
				state = 2;
				yield return new WaitForSeconds(0.5f);
			}
			else if(state == 2) {
				player3.SetActive(true);
				state = 4;
				yield return new WaitForSeconds(0.5f);
			}			
			else if(state == 4) {
				playerChildren1[1].SetActive(true);
				playerChildren2[1].SetActive(true);
				playerChildren3[1].SetActive(true);
				state = 5;
				yield return new WaitForSeconds(1f);
			}
			else if(state == 5) {
				player1.SetActive(false);
				player2.SetActive(false);
				player3.SetActive(false);
				playerChildren1[1].SetActive(false);
				playerChildren2[1].SetActive(false);
				playerChildren3[1].SetActive(false);
				state = 0;
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
