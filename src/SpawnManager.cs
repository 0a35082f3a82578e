/*
 * Builds a grid of tile objects when the scene starts, either from inspector settings or from a
 * randomly rolled layout, and saves a random layout to PlayerPrefs so it can be rebuilt later.
 * Start looks up the GM2 component on the GameController-tagged object, and its randomize flag
 * picks the path. A random board is either rolled and saved by setRandomBoard or replayed from the
 * saved keys by resetRandomBoard, depending on the Rnd_reset preference. Both random paths choose
 * a board shape, an optional set of removed tiles and the tile power lists, then call SetBoard and
 * set the GM2's boardSet flag. All of these lists are kept in public arrays of flat tile indices.
 * Update keeps asking the GM2 to refresh tile materials until it reports success.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every index array here uses the order in which SetBoard visits the grid, row by row: index =
/// row*numCols + column. On a 3x3 board, index 5 is row 1, column 2.
/// </summary>
public class SpawnManager : MonoBehaviour {

	/// <summary>
	/// Grid size. The random paths overwrite both with one of four fixed shapes before SetBoard
	/// runs, and the index ranges in setDeleteTiles and setPowers are written for exactly those
	/// shapes.
	/// </summary>
	public int numRows, numCols;
	/// <summary>
	/// Tile footprint and spacing in world units. Start turns these into the centre-to-centre steps
	/// used by SetBoard.
	/// </summary>
	public float tileWidth, tileLength, tileGap;
	/// <summary>
	/// Labels filled from the score and highscore preferences whenever a random board is built or
	/// restored.
	/// </summary>
	public Text scoreText, highscoreText;
	/// <summary>
	/// Prefab cloned once for every grid cell that is not removed.
	/// </summary>
	public GameObject tile;
	/// <summary>
	/// Sized to numRows*numCols once the grid size is known; the methods in this class only size it
	/// and do not store the spawned tiles in it.
	/// </summary>
	public GameObject[] allTiles;

	/// <summary>
	/// x and z hold the current spawn position while SetBoard walks the grid; rowDiff and colDiff
	/// are the per-row and per-column steps computed in Start.
	/// </summary>
	private float x, z, rowDiff, colDiff;
	/// <summary>
	/// Flat indices of removed tiles and of tiles that carry the strengthen, restrict and neighbor
	/// powers. The random paths replace these arrays with new ones; on the fixed board they keep
	/// whatever was assigned before Start.
	/// </summary>
	public int[] deleteTiles, strengthenTiles, restrictTiles, sNeighborTiles;
	/// <summary>
	/// Running flat index of the cell SetBoard is visiting. Nothing here resets it, so it matches
	/// row*numCols+column only if it starts from zero.
	/// </summary>
	private int tileCount;
	/// <summary>
	/// Scratch result of the deletion check for the current cell in SetBoard.
	/// </summary>
	private bool flag;
	/// <summary>
	/// Active powers: slot 0 is strengthen, 1 is neighbor and 2 is restrict, matching the arrays
	/// and preference keys that setPowers and resetPowers pair them with. The array must already
	/// have at least three slots, and this class only ever sets entries to true.
	/// </summary>
	public bool[] tilePowers;
	/// <summary>
	/// Heights for the player (pHt) and the other side (eHt). Random boards give each 3 or 4; the
	/// fixed board reads pHt from the height preference.
	/// </summary>
	public int pHt, eHt;
	/// <summary>
	/// When set, Start does not read the height preference and Update never asks for material
	/// updates.
	/// </summary>
	public bool testing;
	/// <summary>
	/// Latches to true once GM2.updateTileMaterials returns true, which ends the per-frame calls.
	/// </summary>
	private bool materialsChanged;
	/// <summary>
	/// Resolved in Start. Every board path reads randomize from it or sets boardSet on it, so it
	/// must exist before anything else in Start runs.
	/// </summary>
	private GM2 gameManager;
	/// <summary>
	/// If addBlocks is true while randomize is false, Start builds no board at all. deletedTiles
	/// records that the current random layout removed tiles.
	/// </summary>
	public bool addBlocks, deletedTiles;
	public int numTilesInitialized;
	
	/// <summary>
	/// Built only by the random deletion paths. Its keys run from 0 to numRows*numCols-1, and a key
	/// is true when that tile is removed, so code can look up an index without scanning
	/// deleteTiles.
	/// </summary>
	public Dictionary<int, bool> deleteDict;

	// Use this for initialization
	void Start () {
		// Makes sure the replay flag exists, starting at 0, which means roll a new board rather
		// than replay a saved one.
		if (!PlayerPrefs.HasKey("Rnd_reset")) {
            PlayerPrefs.SetInt("Rnd_reset", 0);
        } 
        // FindGameObjectWithTag returns null when no object has the tag, so this line throws if
        // the scene lacks a GameController-tagged object.
        gameManager = GameObject.FindGameObjectWithTag("GameController").GetComponent<GM2>();
        // Centre-to-centre distance between rows (stepped along x) and between columns (stepped
        // along z). These must be set before SetBoard runs, because it reads both.
        rowDiff = (tileGap + tileLength);
        colDiff = (tileGap + tileWidth);
		// Fixed board, sized by the inspector values. SetBoard runs before allTiles is allocated,
		// which works because SetBoard never touches allTiles.
		if (!addBlocks && !gameManager.randomize) {
			SetBoard();	
			allTiles = new GameObject[numCols*numRows];	
			if (!testing) {
				// The player height for a fixed board comes from preferences; eHt keeps its
				// inspector value on this path.
				pHt = PlayerPrefs.GetInt("height");
			}
		} else if (gameManager.randomize) {
			// A value of 1 rebuilds the layout saved by an earlier setRandomBoard; any other value
			// rolls and saves a new one. Nothing in this class sets Rnd_reset to 1.
			if (PlayerPrefs.GetInt("Rnd_reset") == 1) {
                resetRandomBoard();
            }
			else {
            	setRandomBoard();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Retries every frame until updateTileMaterials returns true, then stops calling it. In
		// testing mode it is never called.
		if (!materialsChanged && !testing) {
			materialsChanged = gameManager.updateTileMaterials();
		}
	}

	//Representation of initial board from PlayerPrefs
	private void SetBoard() {
		// Start positions sit half a grid plus one step past the centre, because each row and
		// column steps once before its tile spawns, so the grid ends up centred on the origin.
		// Example: 2 rows, 3 columns, both steps 1.2. x starts at 1.8, so the rows sit at 0.6 and
		// -0.6; z starts at 2.4, so the columns sit at 1.2, 0 and -1.2.
		x = rowDiff*(numRows + 1)/2f;
		z = colDiff*(numCols + 1)/2f;
		for (int i = 0; i < numRows; i++) {
			// Step first, then spawn the whole row at this x.
			x -= rowDiff;
			for (int j = 0; j < numCols; j++) {
				z -= colDiff;
				flag = true;
				// Linear scan of deleteTiles for the current index. The random paths store at most
				// three entries, so the scan stays short.
				for (int k = 0; k < deleteTiles.GetLength(0); k++) {
					if (tileCount == deleteTiles[k]) {
						flag = false;
						break;
					}
				}
				if (flag == true) {
					// Tiles spawn 0.5 units up with no rotation, and no reference to them is kept
					// here.
					Instantiate(tile, new Vector3(x, 0.5f, z), Quaternion.identity);
				}
				// Counted for removed cells too, so an index always refers to a grid position and
				// not to the n-th spawned tile.
				tileCount++;
			}
			// Rewind z so the next row starts again at the first column.
			z = colDiff*(numCols + 1)/2f;
		}
	}
	
	/// <summary>
	/// Rolls a whole new random layout, saves every choice under the Rnd_ preference keys that
	/// resetRandomBoard reads back, builds the board and then flags the GM2. Removed tiles are
	/// chosen before SetBoard so it can skip them. Powers are chosen after the board is built.
	/// </summary>
	public void setRandomBoard() {
        //reset player heights
        pHt = Random.Range(3, 5);
        eHt = Random.Range(3, 5);
        PlayerPrefs.SetInt("Rnd_pHt", pHt);
        PlayerPrefs.SetInt("Rnd_eHt", eHt);
        // One of four shapes, 1 to 4, saved so a replay builds the same grid.
        int boardType = Random.Range(1, 5);
        PlayerPrefs.SetInt("Rnd_boardType", boardType);
        scoreText.text = "Score: " + PlayerPrefs.GetInt("score");
        highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("highscore");

        // Shape table: type 1 is 2 rows by 3 columns and type 2 is 3 by 2, both six tiles. Type 3
        // is 3 by 3 with nine tiles, and type 4 is 4 by 4 with sixteen. The index ranges later in
        // this class assume these six, nine and sixteen tile counts.
        if (boardType == 1) {
            numRows = 2;
            numCols = 3;
        }
        if (boardType == 2) {
            numRows = 3;
            numCols = 2;
        }
        if (boardType == 3) {
            numRows = 3;
            numCols = 3;
        }
        if (boardType == 4) {
            numRows = 4;
            numCols = 4;
        }
        
        // 0 or 1, so about half of the boards lose tiles. On the other half, deleteTiles keeps its
        // earlier contents and deleteDict is not built.
        int d = Random.Range(0, 2);
        if (d == 1) {
            this.deletedTiles = true;
            setDeleteTiles(boardType);
            PlayerPrefs.SetInt("Rnd_deletedTiles", 1);
        }
        else {
            PlayerPrefs.SetInt("Rnd_deletedTiles", 0);
        }
        // Sized only now, because numRows and numCols were just set from the shape.
        allTiles = new GameObject[numCols*numRows];	
        SetBoard();
        setPowers(boardType);
        // Set last, so the GM2 sees boardSet only after the tiles and power lists exist.
        gameManager.boardSet = true;
    }

    /// <summary>
    /// Rebuilds the layout saved by setRandomBoard from the same keys, in the same order, and
    /// writes nothing back. A missing Rnd_boardType reads as 0, which matches no shape, so the grid
    /// keeps its inspector size.
    /// </summary>
    private void resetRandomBoard() {
        //reset player heights
        pHt = PlayerPrefs.GetInt("Rnd_pHt");
        eHt = PlayerPrefs.GetInt("Rnd_eHt");
        int boardType = PlayerPrefs.GetInt("Rnd_boardType");
        scoreText.text = "Score: " + PlayerPrefs.GetInt("score");
        highscoreText.text = "Highscore: " + PlayerPrefs.GetInt("highscore");

        if (boardType == 1) {
            numRows = 2;
            numCols = 3;
        }
        if (boardType == 2) {
            numRows = 3;
            numCols = 2;
        }
        if (boardType == 3) {
            numRows = 3;
            numCols = 3;
        }
        if (boardType == 4) {
            numRows = 4;
            numCols = 4;
        }
        
        // Removed tiles are restored only if the saved layout had them, which matches the 50/50
        // choice in setRandomBoard.
        if (PlayerPrefs.GetInt("Rnd_deletedTiles") == 1) {
            this.deletedTiles = true;
            resetDeleteTiles();
        }
        allTiles = new GameObject[numCols*numRows];	
        SetBoard();
        // Powers are restored after the grid is rebuilt, as in setRandomBoard.
        resetPowers();
        gameManager.boardSet = true;
    }

    //set deleteTiles: 1x2 board: one tile missing.
    private void setDeleteTiles(int boardType) {
        // Starts with every index present and false, so the assignments below only ever change
        // existing keys.
        deleteDict = new Dictionary<int, bool>();
        for (int i = 0; i < numCols*numRows; i++) {
            deleteDict.Add(i, false);
        }

        // Both six-tile shapes lose exactly one tile, anywhere from 0 to 5.
        if (boardType == 1 || boardType == 2) {
            deleteTiles = new int[1];
            deleteTiles[0] = Random.Range(0, 6);
            deleteDict[deleteTiles[0]] = true;
        }
        else if (boardType == 3) {
            // On 3x3, one or two tiles are removed, with equal chance.
            int e = Random.Range(1, 3);
            if (e == 1) {
                deleteTiles = new int[1];
                deleteTiles[0] = Random.Range(0, 9);
                deleteDict[deleteTiles[0]] = true;
            }
            else {
                deleteTiles = new int[2];
                // Ranges 0-4 and 5-8 do not overlap, so the two removed tiles are always different
                // cells.
                deleteTiles[0] = Random.Range(0, 5);
                deleteDict[deleteTiles[0]] = true;
                deleteTiles[1] = Random.Range(5, 9);
                deleteDict[deleteTiles[1]] = true;
            }
        }
        else if (boardType == 4) {
            // On 4x4, one, two or three tiles are removed, with equal chance.
            int f = Random.Range(1, 4);
            if (f == 1) {
                deleteTiles = new int[1];
                // The single removed tile on 4x4 is drawn from indices 0-8, so it always lies in
                // the first nine cells, rows 0 to 2.
                deleteTiles[0] = Random.Range(0, 9);
                deleteDict[deleteTiles[0]] = true;
            }
            else if (f == 2) {
                deleteTiles = new int[2];
                // Two tiles are drawn from separate halves of the board, 0-7 and 8-15, so they
                // cannot coincide.
                deleteTiles[0] = Random.Range(0, 8);
                deleteDict[deleteTiles[0]] = true;
                deleteTiles[1] = Random.Range(8, 16);
                deleteDict[deleteTiles[1]] = true;
            }
            else if (f == 3) {
                deleteTiles = new int[3];
                // Three disjoint bands, 0-4, 5-9 and 10-15, so the three removed tiles are
                // distinct.
                deleteTiles[0] = Random.Range(0, 5);
                deleteTiles[1] = Random.Range(5, 10);
                deleteTiles[2] = Random.Range(10, 16);
                deleteDict[deleteTiles[0]] = true;
                deleteDict[deleteTiles[1]] = true;
                deleteDict[deleteTiles[2]] = true;
            }
        }
        // Saved as a count plus one key per entry (Rnd_deleteTile0, Rnd_deleteTile1, ...), which
        // is the format resetDeleteTiles reads.
        PlayerPrefs.SetInt("Rnd_numTilesDeleted", deleteTiles.GetLength(0));
        for (int i = 0; i < deleteTiles.GetLength(0); i++) {
            PlayerPrefs.SetInt("Rnd_deleteTile" + i, deleteTiles[i]);
        }
    }

    /// <summary>
    /// Rebuilds deleteTiles and deleteDict from the saved count and entries. numRows and numCols
    /// must already be restored so the dictionary has the right key range.
    /// </summary>
    private void resetDeleteTiles() {
        deleteDict = new Dictionary<int, bool>();
        for (int i = 0; i < numCols*numRows; i++) {
            deleteDict.Add(i, false);
        }

        // A missing count reads as 0 and gives an empty list, so no tile is skipped.
        int numTilesDeleted = PlayerPrefs.GetInt("Rnd_numTilesDeleted");
        deleteTiles = new int[numTilesDeleted];
        
        for (int i = 0; i < numTilesDeleted; i++) {  
            deleteTiles[i] = PlayerPrefs.GetInt("Rnd_deleteTile" + i);
            deleteDict[deleteTiles[i]] = true;
        }
    }

    /// <summary>
    /// Picks how many powers the board has, which ones, and which tiles carry them, then saves the
    /// result. Each list is drawn from fixed, non-overlapping index bands, so a list never repeats
    /// a tile and, when several powers share a board, no tile gets two.
    /// </summary>
    private void setPowers(int boardType) {
        
        // a is 1, 2 or 3 powers.
        int a = Random.Range(1, 4);    //how many powers on this board
        
        //1 power on board
		if (a == 1) {
            
			// b is 1, 2 or 3 and selects strengthen, neighbor or restrict respectively.
			int b = Random.Range(1, 4);	//which power
            //1x2 and 2x1 boards
            if (boardType == 1 || boardType == 2) {
                //overwrite; hot potato for all tiles (multiple powers)
                if (b == 1) {
                    // On six-tile boards, c picks the strengthen coverage: one tile anywhere, one
                    // tile from each half (0-2 and 3-5), or all six tiles.
                    tilePowers[0] = true;
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 6);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 3);
                        strengthenTiles[1] = Random.Range(3, 6);
                    }
                    else {
                        strengthenTiles = new int[6];
                        for (int i = 0; i < 6; i++)
                            strengthenTiles[i] = i;
                    }
                        
                }
                //surrounding tiles for all tiles
                else if (b == 2) {
                    tilePowers[1] = true;
                    // Same three coverage choices as strengthen, applied to the neighbor list.
                    int d = Random.Range(1, 4);
                    if (d == 1) {
                        sNeighborTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 6);
                    }
                    else if (d == 2) {
                        sNeighborTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        sNeighborTiles[1] = Random.Range(3, 6);
                    }
                    else {
                        sNeighborTiles = new int[6];
                        for (int i = 0; i < 6; i++)
                            sNeighborTiles[i] = i;
                    }
                }
                //restrict jump power pairs
                else {
                    tilePowers[2] = true;
                    // Same three coverage choices, applied to the restrict list.
                    int e = Random.Range(1, 4);
                    if (e == 1) {
                        restrictTiles = new int[1];
                        restrictTiles[0] = Random.Range(0, 6);
                    }
                    else if (e == 2) {
                        restrictTiles = new int[2];
                        restrictTiles[0] = Random.Range(0, 3);
                        restrictTiles[1] = Random.Range(3, 6);
                    }
                    else {
                        restrictTiles = new int[6];
                        for (int i = 0; i < 6; i++)
                            restrictTiles[i] = i;
                    }
                }
            }
            //3x3 board
            else if (boardType == 3) {
                
                //2nd most complex: surrounding tiles
                if (b == 1) {
                    tilePowers[0] = true;
                    // On 3x3, d is 1 to 4: one tile, one tile in each of 0-3 and 4-8, one tile in
                    // each row band (0-2, 3-5, 6-8), or all nine tiles.
                    int d = Random.Range(1, 5);
                    if (d == 1) {
                        strengthenTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 9);
                    }
                    else if (d == 2) {
                        strengthenTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 4);
                        strengthenTiles[1] = Random.Range(4, 9);
                    }
                    else if (d == 3) {
                        strengthenTiles = new int[3];
                        strengthenTiles[0] = Random.Range(0, 3);
                        strengthenTiles[1] = Random.Range(3, 6);
                        strengthenTiles[2] = Random.Range(6, 9);
                    }
                    else {
                        strengthenTiles = new int[9];
                        for (int i = 0; i < 9; i++)
                            strengthenTiles[i] = i;
                    }
                }
                else if (b == 2) {
                    tilePowers[1] = true;
                    // Same four coverage choices as strengthen on 3x3, for the neighbor list.
                    int d = Random.Range(1, 5);
                    if (d == 1) {
                        sNeighborTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 9);
                    }
                    else if (d == 2) {
                        sNeighborTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 4);
                        sNeighborTiles[1] = Random.Range(4, 9);
                    }
                    else if (d == 3) {
                        sNeighborTiles = new int[3];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        sNeighborTiles[1] = Random.Range(3, 6);
                        sNeighborTiles[2] = Random.Range(6, 9);
                    }
                    else {
                        sNeighborTiles = new int[9];
                        for (int i = 0; i < 9; i++)
                            sNeighborTiles[i] = i;
                    }
                }
                else {
                    tilePowers[2] = true;
                    // Same four coverage choices, for the restrict list.
                    int d = Random.Range(1, 5);
                    if (d == 1) {
                        restrictTiles = new int[1];
                        restrictTiles[0] = Random.Range(0, 9);
                    }
                    else if (d == 2) {
                        restrictTiles = new int[2];
                        restrictTiles[0] = Random.Range(0, 4);
                        restrictTiles[1] = Random.Range(4, 9);
                    }
                    else if (d == 3) {
                        restrictTiles = new int[3];
                        restrictTiles[0] = Random.Range(0, 3); 
                        restrictTiles[1] = Random.Range(3, 6);
                        restrictTiles[2] = Random.Range(6, 9);
                    }
                    else {
                        restrictTiles = new int[9];
                        for (int i = 0; i < 9; i++)
                            restrictTiles[i] = i;
                    }
                }
                
            }
            //4x4 board
			else if (boardType == 4) { 

                if (b == 1) {
                    tilePowers[0] = true;
                    // On 4x4, c is 1 to 4: one tile, one tile per half, one tile per quarter
                    // (bands of four), or all sixteen tiles.
                    int c = Random.Range(1, 5);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 16);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 8);
                        strengthenTiles[1] = Random.Range(8, 16);
                    }
                    else if (c == 3) {
                        strengthenTiles = new int[4];
                        strengthenTiles[0] = Random.Range(0, 4);
                        strengthenTiles[1] = Random.Range(4, 8);
                        strengthenTiles[2] = Random.Range(8, 12);
                        strengthenTiles[3] = Random.Range(12, 16);
                    }
                    else {
                        strengthenTiles = new int[16];
                        for (int i = 0; i < 16; i++)
                            strengthenTiles[i] = i;
                    }
                }
				else if (b == 2) {
                    tilePowers[1] = true;
                    // Same four 4x4 coverage choices, for the neighbor list.
                    int d = Random.Range(1, 5);
                    if (d == 1) {
                        sNeighborTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 16);
                    }
                    else if (d == 2) {
                        sNeighborTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 8);
                        sNeighborTiles[1] = Random.Range(8, 16);
                    }
                    else if (d == 3) {
                        sNeighborTiles = new int[4];
                        sNeighborTiles[0] = Random.Range(0, 4);
                        sNeighborTiles[1] = Random.Range(4, 8);
                        sNeighborTiles[2] = Random.Range(8, 12);
                        sNeighborTiles[3] = Random.Range(12, 16);
                    }
                    else {
                        sNeighborTiles = new int[16];
                        for (int i = 0; i < 16; i++)
                            sNeighborTiles[i] = i;
                    }
                }
                else {
                    tilePowers[2] = true;
                    // Same four 4x4 coverage choices, for the restrict list.
                    int d = Random.Range(1, 5);
                    if (d == 1) {
                        restrictTiles = new int[1];
                        restrictTiles[0] = Random.Range(0, 16);
                    }
                    else if (d == 2) {
                        restrictTiles = new int[2];
                        restrictTiles[0] = Random.Range(0, 8);
                        restrictTiles[1] = Random.Range(8, 16);
                    }
                    else if (d == 3) {
                        restrictTiles = new int[4];
                        restrictTiles[0] = Random.Range(0, 4);
                        restrictTiles[1] = Random.Range(4, 8);
                        restrictTiles[2] = Random.Range(8, 12);
                        restrictTiles[3] = Random.Range(12, 16);
                    }
                    else {
                        restrictTiles = new int[16];
                        for (int i = 0; i < 16; i++)
                            restrictTiles[i] = i;
                    }
                }
			}	
		}
            
        //2 powers on board, usually one subset has some n and other group has different n
		else if (a == 2) {
            // Two powers: b selects the pair. The tile bands alternate between the two lists and
            // never overlap, so no tile carries both powers.
            int b = Random.Range(1, 4);
            if (boardType == 1 || boardType == 2) {
                //restrict, neighbor
                if (b == 1) {
                    tilePowers[1] = true;
                    tilePowers[2] = true;
                    // c picks the split. Example with c == 2: neighbor takes one tile from 0-1,
                    // restrict one from 2-3, and neighbor a second from 4-5, giving two neighbor
                    // tiles and one restrict tile.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        //1st tile in neighbor; 2nd tile in restrict
                        sNeighborTiles = new int[1];
                        restrictTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        restrictTiles[0] = Random.Range(3, 6);
                    }
                    else if (c == 2) {
                        //1st and 3rd tile in neighbor; 2nd tile in restrict
                        sNeighborTiles = new int[2];
                        restrictTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        sNeighborTiles[1] = Random.Range(4, 6);
                    }
                    else if (c == 3) {
                        //first tile in neighbor; 2nd and 3rd tile in restrict
                        sNeighborTiles = new int[1];
                        restrictTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        restrictTiles[1] = Random.Range(4, 6);
                    }
                }
                //strengthen, restrict
                else if (b == 2) {
                    tilePowers[0] = true;
                    tilePowers[2] = true;
                    // Same three splits as the neighbor-restrict pair, with strengthen in the
                    // place of neighbor.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        //1st tile in strengthen; 2nd tile in restrict
                        strengthenTiles = new int[1];
                        restrictTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 3);
                        restrictTiles[0] = Random.Range(3, 6);
                    }
                    else if (c == 2) {
                        //1st and 3rd tile in strengthen; 2nd tile in restrict
                        strengthenTiles = new int[2];
                        restrictTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        strengthenTiles[1] = Random.Range(4, 6);
                    }
                    else if (c == 3) {
                        //first tile in strengthen; 2nd and 3rd tile in restrict
                        strengthenTiles = new int[1];
                        restrictTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        restrictTiles[1] = Random.Range(4, 6);
                    }
                }                
                //strengthen, neighbor
                else if (b == 3) {
                    tilePowers[0] = true;
                    tilePowers[1] = true;
                    // Same three splits, with strengthen first and neighbor second.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        //1st tile in strengthen; 2nd tile in neighbor
                        strengthenTiles = new int[1];
                        sNeighborTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 3);
                        sNeighborTiles[0] = Random.Range(3, 6);
                    }
                    else if (c == 2) {
                        //1st and 3rd tile in strengthen; 2nd tile in neighbor
                        strengthenTiles = new int[2];
                        sNeighborTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 2);
                        sNeighborTiles[0] = Random.Range(2, 4);
                        strengthenTiles[1] = Random.Range(4, 6);
                    }
                    else if (c == 3) {
                        //first tile in strengthen; 2nd and 3rd tile in neighbor
                        strengthenTiles = new int[1];
                        sNeighborTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 2);
                        sNeighborTiles[0] = Random.Range(2, 4);
                        sNeighborTiles[1] = Random.Range(4, 6);
                    }
                }
            }
            //3x3
            else if (boardType == 3) {
                //neighbor, restrict
                if (b == 1) {
                    tilePowers[1] = true;
                    tilePowers[2] = true;
                    // Random.Range(1, 3) yields only 1 or 2, so the 3x3 pairs have two splits: one
                    // tile each (0-3 and 4-8) or two each in bands 0-1, 2-3, 4-5 and 6-8.
                    int c = Random.Range(1, 3);
                    if (c == 1) {
                        sNeighborTiles = new int[1];
                        restrictTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 4);
                        restrictTiles[0] = Random.Range(4, 9);
                    }
                    else if (c == 2) {
                        sNeighborTiles = new int[2];
                        restrictTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        sNeighborTiles[1] = Random.Range(4, 6);
                        restrictTiles[1] = Random.Range(6, 9);
                    }
                }
                //strengthen, restrict
                else if (b == 2) {
                    tilePowers[0] = true;
                    tilePowers[2] = true;
                    // Same two 3x3 splits, for strengthen with restrict.
                    int c = Random.Range(1, 3);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        restrictTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 4);
                        restrictTiles[0] = Random.Range(4, 9);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        restrictTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 2);
                        restrictTiles[0] = Random.Range(2, 4);
                        strengthenTiles[1] = Random.Range(4, 6);
                        restrictTiles[1] = Random.Range(6, 9);
                    }
                }                
                //strengthen, neighbor
                else if (b == 3) {
                    tilePowers[0] = true;
                    tilePowers[1] = true;
                    // Same two 3x3 splits, for strengthen with neighbor.
                    int c = Random.Range(1, 3);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        sNeighborTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 4);
                        sNeighborTiles[0] = Random.Range(4, 9);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        sNeighborTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 2);
                        sNeighborTiles[0] = Random.Range(2, 4);
                        strengthenTiles[1] = Random.Range(4, 6);
                        sNeighborTiles[1] = Random.Range(6, 9);
                    }
                }
            }
            //4x4
			else if (boardType == 4) {
                //neighbor, restrict
                if (b == 1) {
                    tilePowers[1] = true;
                    tilePowers[2] = true;
                    // On 4x4 there are three splits, giving one, two or three tiles per list,
                    // drawn from alternating bands that together cover 0-15.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        sNeighborTiles = new int[1];
                        restrictTiles = new int[1];
                        sNeighborTiles[0] = Random.Range(0, 8);
                        restrictTiles[0] = Random.Range(8, 16);
                    }
                    else if (c == 2) {
                        sNeighborTiles = new int[2];
                        restrictTiles = new int[2];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        restrictTiles[0] = Random.Range(3, 5);
                        sNeighborTiles[1] = Random.Range(5, 8);
                        restrictTiles[1] = Random.Range(8, 16);
                    }
                    else if (c == 3) {
                        sNeighborTiles = new int[3];
                        restrictTiles = new int[3];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        restrictTiles[0] = Random.Range(3, 5);
                        sNeighborTiles[1] = Random.Range(5, 8);
                        restrictTiles[1] = Random.Range(8, 11);
                        sNeighborTiles[2] = Random.Range(11, 13);
                        restrictTiles[2] = Random.Range(13, 16);
                    }
                }
                //strengthen, restrict
                else if (b == 2) {
                    tilePowers[0] = true;
                    tilePowers[2] = true;
                    // Same idea for strengthen with restrict, but the two-each split uses bands
                    // 0-4, 5-7, 8-12 and 13-15.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        restrictTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 8);
                        restrictTiles[0] = Random.Range(8, 16);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        restrictTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 5);
                        restrictTiles[0] = Random.Range(5, 8);
                        strengthenTiles[1] = Random.Range(8, 13);
                        restrictTiles[1] = Random.Range(13, 16);
                    }
                    else if (c == 3) {
                        strengthenTiles = new int[3];
                        restrictTiles = new int[3];
                        strengthenTiles[0] = Random.Range(0, 3);
                        restrictTiles[0] = Random.Range(3, 5);
                        strengthenTiles[1] = Random.Range(5, 8);
                        restrictTiles[1] = Random.Range(8, 11);
                        strengthenTiles[2] = Random.Range(11, 13);
                        restrictTiles[2] = Random.Range(13, 16);
                    }
                }                
                //strengthen, neighbor
                else if (b == 3) {
                    tilePowers[0] = true;
                    tilePowers[1] = true;
                    // For strengthen with neighbor, the two-each split uses bands 0-1, 2-5, 6-11
                    // and 12-15. The three-each split starts with neighbor rather than strengthen.
                    int c = Random.Range(1, 4);
                    if (c == 1) {
                        strengthenTiles = new int[1];
                        sNeighborTiles = new int[1];
                        strengthenTiles[0] = Random.Range(0, 8);
                        sNeighborTiles[0] = Random.Range(8, 16);
                    }
                    else if (c == 2) {
                        strengthenTiles = new int[2];
                        sNeighborTiles = new int[2];
                        strengthenTiles[0] = Random.Range(0, 2);
                        sNeighborTiles[0] = Random.Range(2, 6);
                        strengthenTiles[1] = Random.Range(6, 12);
                        sNeighborTiles[1] = Random.Range(12, 16);
                    }
                    else if (c == 3) {
                        sNeighborTiles = new int[3];
                        strengthenTiles = new int[3];
                        sNeighborTiles[0] = Random.Range(0, 3);
                        strengthenTiles[0] = Random.Range(3, 5);
                        sNeighborTiles[1] = Random.Range(5, 8);
                        strengthenTiles[1] = Random.Range(8, 11);
                        sNeighborTiles[2] = Random.Range(11, 13);
                        strengthenTiles[2] = Random.Range(13, 16);
                    }
                }    
            }
        }
        //all three powers with restrictions (perhaps)
		else {
            // All three powers are active. Their lists come from consecutive bands, so each tile
            // carries at most one power.
            tilePowers[0] = true;
            tilePowers[1] = true;
            tilePowers[2] = true;
            //1x2 or 2x1
            if (boardType == 1 || boardType == 2) {
                strengthenTiles = new int[1];
                restrictTiles = new int[1];
                sNeighborTiles = new int[1];
                // On six-tile boards, one tile each: strengthen from 0-1, restrict from 2-3,
                // neighbor from 4-5.
                strengthenTiles[0] = Random.Range(0, 2);
                restrictTiles[0] = Random.Range(2, 4);
                sNeighborTiles[0] = Random.Range(4, 6);
            }
            //3x3
            else if (boardType == 3) {
                strengthenTiles = new int[1];
                restrictTiles = new int[1];
                sNeighborTiles = new int[1];
                // On 3x3, one tile per row band: strengthen from row 0, restrict from row 1,
                // neighbor from row 2.
                strengthenTiles[0] = Random.Range(0, 3);
                restrictTiles[0] = Random.Range(3, 6);
                sNeighborTiles[0] = Random.Range(6, 9);
            }
            //4x4
            else if (boardType == 4) {
                // On 4x4, b is 1 or 2 and gives list sizes of 2/2/1 or 2/3/2
                // (strengthen/restrict/neighbor), spread over bands that run up to index 15.
                int b = Random.Range(1, 3);
                if (b == 1) {
                    strengthenTiles = new int[2];
                    restrictTiles = new int[2];
                    sNeighborTiles = new int[1];
                    strengthenTiles[0] = Random.Range(0, 3);
                    restrictTiles[0] = Random.Range(3, 6);
                    sNeighborTiles[0] = Random.Range(6, 9);
                    strengthenTiles[1] = Random.Range(9, 12);
                    restrictTiles[1] = Random.Range(12, 16);
                }
                else {
                    strengthenTiles = new int[2];
                    restrictTiles = new int[3];
                    sNeighborTiles = new int[2];
                    strengthenTiles[0] = Random.Range(0, 2);
                    restrictTiles[0] = Random.Range(2, 4);
                    sNeighborTiles[0] = Random.Range(4, 6);
                    strengthenTiles[1] = Random.Range(6, 8);
                    restrictTiles[1] = Random.Range(8, 10);
                    sNeighborTiles[1] = Random.Range(10, 12);
                    restrictTiles[2] = Random.Range(12, 16);
                }
            }
        }

        //save all to player prefs: first power all tiles, overwrite all others
        if (tilePowers[0] == true) {
            // Each power is saved as a 0/1 flag, a count, and one key per index (Rnd_str_i,
            // Rnd_nei_i, Rnd_res_i); resetPowers reads the same keys. The count is taken from the
            // array's current length, so a power is saved as active only when its array was
            // assigned.
            PlayerPrefs.SetInt("Rnd_strengthen", 1);
            PlayerPrefs.SetInt("Rnd_numStrengthen", strengthenTiles.GetLength(0));
            for (int i = 0; i < strengthenTiles.GetLength(0); i++) {
                PlayerPrefs.SetInt("Rnd_str_" + i, strengthenTiles[i]);
            }
        }
        else {
            PlayerPrefs.SetInt("Rnd_strengthen", 0);
        }

        if (tilePowers[1] == true) {
            PlayerPrefs.SetInt("Rnd_neighbor", 1);
            PlayerPrefs.SetInt("Rnd_numNeighbor", sNeighborTiles.GetLength(0));
            for (int i = 0; i < sNeighborTiles.GetLength(0); i++) {
                PlayerPrefs.SetInt("Rnd_nei_" + i, sNeighborTiles[i]);
            }
        }
        else {
            PlayerPrefs.SetInt("Rnd_neighbor", 0);
        }

        if (tilePowers[2] == true) {
            PlayerPrefs.SetInt("Rnd_restrict", 1);
            PlayerPrefs.SetInt("Rnd_numRestrict", restrictTiles.GetLength(0));
            for (int i = 0; i < restrictTiles.GetLength(0); i++) {
                PlayerPrefs.SetInt("Rnd_res_" + i, restrictTiles[i]);
            }
        }
        else {
            PlayerPrefs.SetInt("Rnd_restrict", 0);
        }

    }

    /// <summary>
    /// Restores the power flags and lists saved by setPowers. Only flags stored as 1 change
    /// anything: a 0 or missing flag leaves both the tilePowers slot and the matching array as they
    /// were.
    /// </summary>
    private void resetPowers() {
        int numTiles;
        if (PlayerPrefs.GetInt("Rnd_strengthen") == 1) {
            tilePowers[0] = true;
            // A count read back as 0 gives an empty list while the power still counts as active.
            numTiles = PlayerPrefs.GetInt("Rnd_numStrengthen");
            strengthenTiles = new int[numTiles];
            for (int i = 0; i < numTiles; i++) {
                strengthenTiles[i] = PlayerPrefs.GetInt("Rnd_str_" + i);
            }

        }

        if (PlayerPrefs.GetInt("Rnd_neighbor") == 1) {
            tilePowers[1] = true;
            numTiles = PlayerPrefs.GetInt("Rnd_numNeighbor");
            sNeighborTiles = new int[numTiles];
            for (int i = 0; i < numTiles; i++) {
                sNeighborTiles[i] = PlayerPrefs.GetInt("Rnd_nei_" + i);
            }
        }

        if (PlayerPrefs.GetInt("Rnd_restrict") == 1) {
            tilePowers[2] = true;
            numTiles = PlayerPrefs.GetInt("Rnd_numRestrict");
            restrictTiles = new int[numTiles];
            for (int i = 0; i < numTiles; i++) {
                restrictTiles[i] = PlayerPrefs.GetInt("Rnd_res_" + i);
            }
        }
    }
    
}
