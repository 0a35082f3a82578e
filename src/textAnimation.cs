/*
 * Pulses a UI Text: each fixed step grows its font by fontSpeed up to 50, shrinks it back to 40,
 * then fades its alpha and deactivates the object; reset() restarts this from size 16 at full
 * opacity.
 */
using UnityEngine;
using UnityEngine.UI;

public class textAnimation : MonoBehaviour {

	public float fadeOutSpeed;
	public int fontSpeed;
	bool sizeIncreased;
	
	void Start () {
		
	}
	
	void Update () {

	}

	void FixedUpdate() {
		if(GetComponent<Text>().fontSize < 50 && sizeIncreased == false) {
			GetComponent<Text>().fontSize += fontSpeed;
			if(GetComponent<Text>().fontSize >= 50) {
				sizeIncreased = true;
			}
		}
		else if(GetComponent<Text>().fontSize > 40 && sizeIncreased == true) {
			GetComponent<Text>().fontSize -= fontSpeed;
		}
		if(sizeIncreased == true && GetComponent<Text>().fontSize <= 40) {
			Color lerpColor = GetComponent<Text>().color;
			// At 0.5 alpha per second, a full fade from 1 takes about two seconds.
			lerpColor.a -= 0.5f * Time.deltaTime;
			GetComponent<Text>().color = lerpColor;
			if(lerpColor.a <= 0){
				gameObject.SetActive(false);
			}
		}
	}

	public void reset() {
		GetComponent<Text>().fontSize = 16;
		sizeIncreased = false;
		Color lerpColor = GetComponent<Text>().color;
		lerpColor.a = 1;
		GetComponent<Text>().color = lerpColor;
	}

}
