/*
 * On waking, it finds GM2 through the GameController tag, registers its object as GM2's attacking
 * object and shows its first child; each increaseHt call shows the next one. A click starts GM2's
 * battle unless input is blocked, which plays refusal sound 8 and writes to the Error label, or a
 * menu is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class Attacker : MonoBehaviour
{
    public GameObject[] attackerChildren;

    private GM2 gameManager;
    private int ht;

    //the first mounted block makes the attacker over the selected enemy
    void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
        gameManager.attacking = gameObject;
        increaseHt();
    }

    public void increaseHt()
    {
        attackerChildren[ht].SetActive(true);
        ht++;
    }

    void OnMouseDown()
    {
        if (gameManager.inputBlocked)
        {
            gameManager.playSound(8);
            GameObject.FindGameObjectWithTag("Error").GetComponent<Text>().text = "Tap continue";
            return;
        }
        if (gameManager.menuOpened || gameManager.menuOn)
        {
            return;
        }
        gameManager.battling();
    }
}
