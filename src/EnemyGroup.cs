/*
 * Represents one enemy stack on the board. Awake finds the GM2 game manager that every other
 * method reads, so it must run before Start. Start then registers this object and its height in
 * the manager's arrays, rebuilds its visuals, and runs whichever enemy power checks are enabled.
 * Later, strengthen and resetHt keep the visible child blocks and the collider matched to the
 * manager's height count for this enemy. Taps select the enemy as the attack target when a
 * neighbouring player block has strength above one, writing attackMode, attacked and
 * newAttackEnemy on the shared manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyGroup : MonoBehaviour
{
    public Material highlightMat;
    public Material[] enemyMats;

    /// <summary>
    /// One child per height level; child i is shown while the stored height for this enemy is at
    /// least i + 1.
    /// </summary>
    public GameObject[] enemyChildren;

    private GM2 gameManager;

    /// <summary>
    /// Index of this enemy in the manager's enemies, allEnemies, maxHtEnemy and neighborPositions
    /// arrays; Start overwrites it when the manager has a pending addEnemyTo slot.
    /// </summary>
    public int enemyNum;

    private float rowDiff, colDiff;
    /// <summary>
    /// While attack mode is on, disabled blocks tapping this enemy; doneDisabling makes that
    /// decision happen once per attack, and setDefaultColors clears both.
    /// </summary>
    private bool doneDisabling, disabled;

    /// <summary>
    /// Assigned in Start, so setDefaultColors relies on Start having run first.
    /// </summary>
    public Animator anim;

    private SpawnManager spawnManager;

    private Text errorText;

    // Use this for initialization
    private void Awake()
    {
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
        // The first-level trigger is skipped when the enemy appears through an attack, because
        // Start then sets a height other than one with resetHt; it is also skipped when level is
        // -2 or below.
        if (!gameManager.enemyAttacking && gameManager.level > -2)
        {
            GetComponent<Animator>().SetTrigger("enemy1Active");
        }
    }
    void Start()
    {
        spawnManager = GameObject.FindGameObjectWithTag("Spawner").GetComponent<SpawnManager>();
        anim = GetComponent<Animator>();
        errorText = GameObject.FindGameObjectWithTag("Error").GetComponent<Text>();
        // At level -2 or below the enemy is neither registered nor given any power checks.
        if (gameManager.level <= -2)
        {
            return;
        }
        // A value other than -1 is a slot waiting for a newly spawned enemy; taking it resets the
        // slot to -1 so only one enemy claims it, and starts the height at 1.
        if (gameManager.addEnemyTo != -1)
        {
            enemyNum = gameManager.addEnemyTo;
            gameManager.addEnemyTo = -1;
            gameManager.enemies[enemyNum] = 1;
        }
        gameManager.allEnemies[enemyNum] = gameObject;
        // The enemy was created by an enemy attack: it takes the attacker's strength as its height
        // and rebuilds its visuals, then the shared attack fields are cleared so the next turn
        // starts clean.
        if (gameManager.enemyAttacking)
        {
            gameManager.enemies[enemyNum] = gameManager.attackerStrength;
            resetHt();
            gameManager.addEnemyTo = -1;
            gameManager.attacked = null;
            gameManager.attacking = null;
            gameManager.enemyAttacking = false;
            // Each enabled enemy power is checked from this enemy's position; both branches run
            // the same checks in the same order, always passing false.
            if (gameManager.enemyPowers[0])
            {
                gameManager.checkHorizontal(enemyNum, false);
            }
            if (gameManager.enemyPowers[1])
            {
                gameManager.checkVertical(enemyNum, false);
            }
            if (gameManager.enemyPowers[2])
            {
                gameManager.checkDiagonal(enemyNum, false);
            }
            if (gameManager.enemyPowers[3])
            {
                gameManager.checkSquare(enemyNum, false);
            }
            if (gameManager.enemyPowers[4])
            {
                gameManager.lAttack(false, enemyNum);
            }
        }
        else
        {
            if (gameManager.enemyPowers[0])
            {
                gameManager.checkHorizontal(enemyNum, false);
            }
            if (gameManager.enemyPowers[1])
            {
                gameManager.checkVertical(enemyNum, false);
            }
            if (gameManager.enemyPowers[2])
            {
                gameManager.checkDiagonal(enemyNum, false);
            }
            if (gameManager.enemyPowers[3])
            {
                gameManager.checkSquare(enemyNum, false);
            }
            if (gameManager.enemyPowers[4])
            {
                gameManager.lAttack(false, enemyNum);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        // On the first frame attack mode is on, every enemy except the selected target marks
        // itself disabled; doneDisabling stops this from repeating until setDefaultColors runs.
        if (gameManager.attackMode)
        {
            if (!doneDisabling)
            {
                if (gameManager.attacked != gameObject)
                {
                    disabled = true;
                }
                doneDisabling = true;
            }
        }

    }
    /// <summary>
    /// Scans the attacker's four neighbour slots, using its playerNum as the row, for this
    /// enemyNum.
    /// </summary>
    public bool CheckNeighbor(GameObject attacker)
    {
        for (int i = 0; i < 4; i++)
        {
            if (gameManager.neighborPositions[attacker.GetComponent<Player>().playerNum, i] == enemyNum)
            {
                return true;
            }
        }
        return false;
    }
    public void setDefaultColors()
    {
        anim.SetBool("enemyDisable", false);
        disabled = false;
        doneDisabling = false;
    }

    /// <summary>
    /// Adds one level only while below maxHtEnemy. For example, at height 2 it shows
    /// enemyChildren[2], fires "enemy3Active", grows the collider by 0.51 and raises its centre by
    /// 0.25, then stores 3.
    /// </summary>
    public void strengthen()
    {
        if (gameManager.enemies[enemyNum] < gameManager.maxHtEnemy[enemyNum])
        {
            enemyChildren[gameManager.enemies[enemyNum]].SetActive(true);
            string enemyID = "enemy" + (gameManager.enemies[enemyNum] + 1) + "Active";
            GetComponent<Animator>().SetTrigger(enemyID);
            GetComponent<BoxCollider>().size += new Vector3(0, 0.51f, 0);
            GetComponent<BoxCollider>().center += new Vector3(0, 0.25f, 0);
            gameManager.playSound(2);
            gameManager.enemies[enemyNum] += 1;
            // The first enemy to reach spawnManager.eHt reports power 5 as discovered; the flag
            // keeps that from happening again.
            if (!gameManager.strengthenMessage && gameManager.enemies[enemyNum] == spawnManager.eHt)
            {
                gameManager.powerDiscovered(5);
                gameManager.strengthenMessage = true;
            }
        }

    }
    /// <summary>
    /// Rebuilds the enemy from the stored height alone. For example, height 3 shows children 0 to
    /// 2, hides the rest, and sets the collider height to 1.51 and its centre y to 0.5.
    /// </summary>
    public void resetHt()
    {
        for (int i = 0; i < enemyChildren.Length; i++)
        {
            if (i + 1 <= gameManager.enemies[enemyNum])
            {
                enemyChildren[i].SetActive(true);
            }
            else
            {
                enemyChildren[i].SetActive(false);
            }
        }
        GetComponent<BoxCollider>().size = new Vector3(4.01f, 0.5f * gameManager.enemies[enemyNum] + 0.01f, 4.01f);
        GetComponent<BoxCollider>().center = new Vector3(0, 0.25f * (gameManager.enemies[enemyNum] - 1), 0);
        // Repeats the discovery check from strengthen, because heights set here, such as an
        // attacker's strength, can also reach eHt.
        if (!gameManager.strengthenMessage && gameManager.enemies[enemyNum] == spawnManager.eHt)
        {
            gameManager.powerDiscovered(5);
            gameManager.strengthenMessage = true;
        }
    }

    /// <summary>
    /// Guards run in this order: blocked input, open menu, menu or go, hidden blocks, then the
    /// turn. Only turn 0 can select; other turn values do nothing.
    /// </summary>
    private void OnMouseDown()
    {
        if (gameManager.inputBlocked)
        {
            gameManager.playSound(8);
            errorText.text = "Tap continue";
            return;
        }
        if (gameManager.menuOpened)
        {
            gameManager.playSound(8);
            return;
        }
        if (gameManager.menuOn || gameManager.goPressed)
        {
            return;
        }
        if (gameManager.hidden)
        {
            errorText.text = "Unhide blocks first";
            gameManager.playSound(8);
            return;
        }
        if (gameManager.turn == 1)
        {
            errorText.text = "Wait for your turn to begin";
            gameManager.playSound(8);
            return;
        }
        if (gameManager.turn == 0)
        {
            if (!gameManager.buildMode)
            {
                if (!gameManager.attackMode)
                {
                    // neighborPositions holds up to four neighbour indices, ending early at -1;
                    // the first neighbouring player block with strength above one is enough to
                    // select this enemy.
                    if (!gameManager.newAttackEnemy && !(disabled))
                    {
                        bool foundPlayer = false;
                        for (int i = 0; i < 4; i++)
                        {
                            if (gameManager.neighborPositions[enemyNum, i] == -1)
                            {
                                break;
                            }
                            if (gameManager.players[gameManager.neighborPositions[enemyNum, i]] > 1)
                            {
                                errorText.text = string.Empty;
                                gameManager.attackMode = true;
                                gameManager.attacked = gameObject;
                                gameManager.newAttackEnemy = true;
                                gameManager.playSound(2);
                                GetComponent<Animator>().SetBool("enemySelected", true);
                                foundPlayer = true;
                                break;
                            }
                        }
                        if (!foundPlayer)
                        {
                            errorText.text = "You can only attack vertically or horizontally adjacent enemies from blocks of strength > 1";
                            gameManager.playSound(8);
                        }
                    }
                }
                else
                {
                    // Tapping while an attack is already set up calls undo first; selecting this
                    // enemy afterwards still needs newAttackEnemy to be false and this enemy not
                    // to be disabled.
                    gameManager.undo();
                    if (!gameManager.newAttackEnemy && !(disabled))
                    {
                        bool foundPlayer = false;
                        for (int i = 0; i < 4; i++)
                        {
                            if (gameManager.neighborPositions[enemyNum, i] == -1)
                            {
                                break;
                            }
                            if (gameManager.players[gameManager.neighborPositions[enemyNum, i]] > 1)
                            {
                                errorText.text = string.Empty;
                                gameManager.buildMode = false;
                                gameManager.attackMode = true;
                                gameManager.attacked = gameObject;
                                gameManager.newAttackEnemy = true;
                                gameManager.playSound(2);
                                GetComponent<Animator>().SetBool("enemySelected", true);
                                foundPlayer = true;
                                break;
                            }
                        }
                        if (!foundPlayer)
                        {
                            errorText.text = "You can only attack vertically or horizontally adjacent enemies from blocks of strength > 1";
                            gameManager.playSound(8);
                        }
                    }
                }
            }
            else
            {
                // In build mode, selecting a target discards any pending build first.
                if (!gameManager.attackMode && !gameManager.newAttackEnemy && !(disabled))
                {
                    bool foundPlayer = false;
                    for (int i = 0; i < 4; i++)
                    {
                        if (gameManager.neighborPositions[enemyNum, i] == -1)
                        {
                            break;
                        }
                        if (gameManager.players[gameManager.neighborPositions[enemyNum, i]] > 1)
                        {
                            // A newly placed player block that has not been confirmed is removed.
                            if (gameManager.newPlayer != null)
                            {
                                Destroy(gameManager.newPlayer);
                            }
                            // A pending strengthen is reversed: the collider shrinks by the same
                            // 0.51 and 0.25 that strengthening adds, and the extra child is
                            // hidden.
                            if (gameManager.strengthenPlayer != null)
                            {
                                gameManager.strengthenPlayer.transform.parent.GetComponent<Animator>().SetBool("confirm", true);
                                gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().size -= new Vector3(0, 0.51f, 0);
                                gameManager.strengthenPlayer.transform.parent.GetComponent<BoxCollider>().center -= new Vector3(0, 0.25f, 0);
                                gameManager.strengthenPlayer.SetActive(false);
                                gameManager.strengthenPlayer = null;
                            }
                            gameManager.buildMode = false;
                            gameManager.attackMode = true;
                            gameManager.attacked = gameObject;
                            gameManager.newAttackEnemy = true;
                            errorText.text = string.Empty;
                            gameManager.playSound(2);
                            GetComponent<Animator>().SetBool("enemySelected", true);
                            foundPlayer = true;
                            break;
                        }
                    }
                    // Reached only when no neighbour qualified, including when the list ends at -1
                    // straight away.
                    if (!foundPlayer)
                    {
                        errorText.text = "You can only attack vertically or horizontally adjacent enemies from blocks of strength > 1";
                        gameManager.playSound(8);
                    }
                }
            }
        }
    }
}
