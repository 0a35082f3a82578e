/*
 * Undo button handler that acts only when the game manager's turn is 0. It plays sound 4, and in
 * build mode it first reverts the visible preview. A new piece's tile gets its default material
 * back, and a strengthened piece's parent gets the confirm flag plus a smaller collider. It then
 * calls the game manager's undo.
 */
using UnityEngine;

public class Plane : MonoBehaviour {

	GM2 gameManager;
	SpawnManager spawnManager;
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
		spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
	}

	public void undoMove(){
		if (gameManager.turn == 0){
			gameManager.playSound (4);

			if (gameManager.buildMode){
				if (gameManager.newPlayer != null){
					spawnManager.allTiles[gameManager.newPlayerPosition].GetComponent<tile2>().GetComponent<MeshRenderer>().material = spawnManager.allTiles[gameManager.newPlayerPosition].GetComponent<tile2>().defaultMat;
				}
				if (gameManager.strengthenPlayer != null){
					gameManager.strengthenPlayer.transform.parent.GetComponent<Animator>().SetBool("confirm", true);
					// Shrinks the parent collider's height by 0.51 and lowers its centre by 0.25.
					gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().size = gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().size - new Vector3(0, 0.51f, 0);
					gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().center = gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().center - new Vector3(0, 0.25f, 0);
				}
			}
			gameManager.undo();
		}
	}

}
