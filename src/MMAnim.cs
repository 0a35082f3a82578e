/*
 * Reveals child objects one at a time on a timer. Each step shows child 4 - ht and fires the
 * trigger "Player" + ht + "Active" as ht climbs to 4.
 */
using UnityEngine;
using System.Collections;

public class MMAnim : MonoBehaviour
{
	public int ht;

	Animator animator;
	// Use this for initialization
	void Start ()
	{
		animator = GetComponent<Animator> ();
		StartCoroutine ("anim");
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	IEnumerator anim ()
	{

		for (int i = 0; i < 100; i++) {

			if (i == 0) {
				// Integer Range excludes its upper bound, so the first wait is 1 to 49 whole
				// seconds and each later wait is 30 to 49.
				float randomTime = UnityEngine.Random.Range (1, 50);
				yield return new WaitForSeconds (randomTime);
			} else {
				if (ht < 4) {
					ht++;
					gameObject.transform.GetChild (4 - ht).gameObject.SetActive (true);
					if (animator != null) {
						string animName = "Player" + ht + "Active";
						GetComponent<Animator> ().SetTrigger (animName);
					}
				}
				else
					yield return null;
				float rt = UnityEngine.Random.Range (30, 50);
				yield return new WaitForSeconds (rt);
			}
		}
	}
}
