/*
 * Builds and runs one level of a tile-matching board. createPuzzleFromFile reads a text resource
 * of "tile=row|column|depth|face" lines in two passes: the first finds the grid extents, the
 * second creates and places each tile. Every tile is recorded in the shared static
 * arrayTilesInPuzzle. The tiles are then swapped at random, and for boards of more than eight
 * tiles reshuffleTilePositions keeps reshuffling until no tile rests on an identical face and an
 * open pair exists, or 50 tries pass. Play-state flags and scores are static fields reset on each
 * load, and checkPuzzleTilesWon ends the level once every tile is inactive.
 */
using UnityEngine;
using System;

public class GameGUI : MonoBehaviour 
{
    public GUISkin guiskin;
    public GUISkin guiskinIpad3;
    public GameObject[] tiles;

	/// <summary>
	/// Every tile of the loaded level, in a fixed 500-slot array. Only the first puzzletiles slots
	/// are valid, so a level may contain at most 500 tile lines.
	/// </summary>
	public static GameObject[] arrayTilesInPuzzle = new GameObject[500];
	public static int puzzletiles = 0;
    /// <summary>
    /// Scratch list of the tiles that are active when reshuffleTilePositions starts. It is filled
    /// there and emptied at the end of that call, so the helpers that read it only see data during
    /// that call.
    /// </summary>
    private int activetiles = 0;
    private GameObject[] arrayActiveTilesInPuzzle = new GameObject[500];
    private int opentiles = 0;
    /// <summary>
    /// Tiles that isTileOpen accepts. setupOpenTilesArray rebuilds this list from scratch whenever
    /// the layout changes.
    /// </summary>
    private GameObject[] arrayOpenTilesInPuzzle = new GameObject[500];
    /// <summary>
    /// Largest row, column and depth from the preprocessing pass. Their integer halves offset every
    /// tile position so the board is centred on x = 0.
    /// </summary>
    private int maxTileRow = 0, maxTileColumn = 0, maxTileDepth = 0;
	public static GameObject selectedtile = null;
	public static GameObject selectedeffect = null;
	public static GameObject selectedeffect2 = null;
	public static GameObject endofgameeffect = null;
    public static GameObject foundeffect = null;
    /// <summary>
    /// Level number that forms the resource path Puzzles/Level{n}.
    /// </summary>
    public static int globalLevel = 0;
	/// <summary>
	/// Must already be true when this scene's Awake runs, or the start scene is loaded instead.
	/// </summary>
	public static bool started = false;
	public static bool isFree = false;
	
	public static bool playedTimeOutSound = false;
	public static bool timedOut = false;
	public static bool gamePlaying = false;
	public static bool gameFinished = false;
	public static bool gamePaused = false;
	public static bool escPaused = false;
	public static bool bestScore = false;
	public static bool showWin = false;
	public static bool showLose = false;
	
	public static int totalPoints = 0;
	public static int startingPoints = 9000;
	/// <summary>
	/// Remaining score for the level; every load restarts it at startingPoints.
	/// </summary>
	public static int counter = 9000;
	public static int starsWon = 0;
	public static float showAdsTime = -1;
	public static int star1Points = 0;
	public static int star2Points = 0;
	public static int star3Points = 0;
	
    public static float originalFOV = 85;
    public static int winningNumber = 9;
    public static int turnsLeft = 10;
    // Singleton 
    public static GameGUI gameGui;

    private float adjustGX = 0f, adjustGY = 0f, adjustGZ = 0f;
	private float adjustX = 0f, adjustY = 0f, adjustZ = 0f;

    public GameObject crystalCollectEffect;

    public GameObject bambooEffect;
    public GameObject circleEffect;
    public GameObject characterEffect;
    public GameObject dragonEffect;
    public GameObject sleepEffect;
    public GameObject vanishEffect;

    /// <summary>
    /// Without the started flag, the start scene is loaded and this object is never registered as
    /// gameGui. Otherwise the two selection highlights are looked up by name and hidden, so objects
    /// named SelectedEffect and SelectedEffect2 must exist in the scene.
    /// </summary>
    public void Awake()
    {
		if (!started)
		{
			Application.LoadLevel("startGame");
			return;
		}
		selectedeffect = GameObject.Find("SelectedEffect");
		selectedeffect.transform.active = false;
		selectedeffect2 = GameObject.Find("SelectedEffect2");
		selectedeffect2.transform.active = false;

        // Singleton
        gameGui = this;

        startingPoints = 9000;
        timedOut = false;
    }

    /// <summary>
    /// Resets the per-level flags and score, then builds the board. counter begins at
    /// startingPoints, which Awake has just set to 9000.
    /// </summary>
    public void Start()
    {
		playedTimeOutSound = false;
		timedOut = false;
        gamePlaying = true;
        gameFinished = false;
		gamePaused = false;
		escPaused = false;
        bestScore = false;
        showWin = false;
        showLose = false;
        totalPoints = 0;
        counter = startingPoints;
        starsWon = 0;
        createPuzzleFromFile();
    }

    /// <summary>
    /// Raises escPaused on either value of paused, but only while a game is playing and not already
    /// paused.
    /// </summary>
    public void OnApplicationPause(bool paused)
    {
        if (gamePlaying == true && gamePaused == false)
        {
            escPaused = true;
        }
    }

    /// <summary>
    /// Spawns crystalCollectEffect at the crystal's position and rotation, then hides the crystal
    /// rather than destroying it.
    /// </summary>
    public void collectCrystal(GameObject crystal)
    {
        Instantiate(crystalCollectEffect, crystal.transform.position, crystal.transform.rotation);
        crystal.SetActive(false);
    }

	/// <summary>
	/// Linear search over the valid part of arrayTilesInPuzzle. go must not be null, since Equals
	/// is called on it.
	/// </summary>
	public bool puzzleHasGameObject(GameObject go)
	{
		for (int i = 0; i < puzzletiles; i++)
		{
			if (go.Equals(arrayTilesInPuzzle[i]))
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Activates every tile of the level. createPuzzleFromFile calls this after shuffling, because
    /// processPuzzleLine creates each tile inactive.
    /// </summary>
    public void removeCloneAndShowAllPuzzleTiles()
    {
        for (int i = 0; i < puzzletiles; i++)
        {
			GameObject tileGameObject = arrayTilesInPuzzle[i];
			tileGameObject.SetActive(true);
		}
	}
	
    /// <summary>
    /// Destroys all tiles and declares a win with 1 to 3 stars; the int overload of Random.Range
    /// excludes the upper bound 4.
    /// </summary>
    public void destroyPuzzleWithoutPlaying()
    {
		for (int i = 0; i < puzzletiles; i++)
		{
			GameObject tileGameObject = arrayTilesInPuzzle[i];
			Destroy(tileGameObject);
		}
		starsWon = UnityEngine.Random.Range(1, 4);
		showWin = true;
    }
    
    /// <summary>
    /// A win needs every tile inactive. The first loop returns as soon as it finds an active tile,
    /// and only after that are the tiles destroyed and 1 to 3 stars drawn.
    /// </summary>
    public void checkPuzzleTilesWon()
    {
		for (int i = 0; i < puzzletiles; i++)
		{
			GameObject tileGameObject = arrayTilesInPuzzle[i];
			if (tileGameObject.active) return;
		}
		for (int i = 0; i < puzzletiles; i++)
		{
			GameObject tileGameObject = arrayTilesInPuzzle[i];
			Destroy(tileGameObject);
		}
		starsWon = UnityEngine.Random.Range(1, 4);
		showWin = true;
	}

    /// <summary>
    /// Makes activetiles random pairwise swaps among the active tiles. Each swap exchanges
    /// position, rotation and the stored row, column and depth. The set of occupied slots stays the
    /// same while the faces move between slots.
    /// </summary>
    private void randomlyReshuffleAllPuzzleTiles()
    {
        for (int i = 0; i < activetiles; i++)
        {
            int tileToMove = UnityEngine.Random.Range(0, activetiles);
            int destination = UnityEngine.Random.Range(0, activetiles);
            // Indices are redrawn until they differ only when more than two tiles are active. With
            // one or two tiles a draw may pick the same index, and that swap changes nothing.
            while (tileToMove == destination && activetiles > 2)
            {
                tileToMove = UnityEngine.Random.Range(0, activetiles);
                destination = UnityEngine.Random.Range(0, activetiles);
            }

            GameObject cg1 = arrayActiveTilesInPuzzle[tileToMove];
            GameObject cg2 = arrayActiveTilesInPuzzle[destination];
            Vector3 temppos;
            Quaternion temprot;
            temppos = cg1.transform.position;
            temprot = cg1.transform.rotation;
            cg1.transform.position = cg2.transform.position;
            cg1.transform.rotation = cg2.transform.rotation;
            cg2.transform.position = temppos;
            cg2.transform.rotation = temprot;

            // Grid coordinates travel with the transform so that isTileOpen and isTileAboveItself
            // see the new layout.
            TilesScript ordering1 = cg1.GetComponent<TilesScript>();
            TilesScript ordering2 = cg2.GetComponent<TilesScript>();
            int newrow1 = ordering1.row;
            int newcolumn1 = ordering1.column;
            int newdepth1 = ordering1.depth;
            ordering1.row = ordering2.row;
            ordering1.column = ordering2.column;
            ordering1.depth = ordering2.depth;
            ordering2.row = newrow1;
            ordering2.column = newcolumn1;
            ordering2.depth = newdepth1;

        }
    }

    /// <summary>
    /// Replaces the level layout with a flat one at depth 0. Tiles go into columns 0 and 3, and
    /// each pair starts a new row three units higher. Columns three apart exceed the two-column
    /// neighbour distance, and rows three apart fall outside the one-row overlap band, so no tile
    /// blocks another.
    /// </summary>
    private void rearrangeToCenter()
    {
        int row = 0;
        int column = 0;
        // Overwrites the extents used for centring. Example with 4 tiles: maxTileRow = 6 - 2 = 4
        // and the halves are 2 and 2, so x is -0.392 or 0.196 and y is -0.592 or -0.004.
        maxTileRow = (int)(activetiles * 1.5);
        maxTileColumn = 5;
        maxTileRow = maxTileRow - 2;
        for (int i = 0; i < activetiles; i++)
        {
            GameObject cg1 = arrayActiveTilesInPuzzle[i];
            TilesScript ordering1 = cg1.GetComponent<TilesScript>();
            ordering1.row = row;
            ordering1.column = column;
            ordering1.depth = 0;
            cg1.transform.position = new Vector3(
               0f + -0.196f * (maxTileColumn / 2) + 0.196f * column,
               -0.2f + -0.196f * (maxTileRow / 2) + 0.196f * row,
               -15f);
            // Alternates between columns 0 and 3, moving up three rows after the second tile of
            // each pair.
            if (column == 0)
            {
                column += 3;
            }
            else
            {
                column = 0;
                row += 3;
            }
        }
    }

    /// <summary>
    /// True when the tile sits one layer above an active tile of the same face that lies within one
    /// row and one column either way; depth-0 tiles never qualify. It searches
    /// arrayActiveTilesInPuzzle, so its result means something only while reshuffleTilePositions
    /// has filled that list.
    /// </summary>
    public bool isTileAboveItself(GameObject checkTile)
    {
        TilesScript checkTileOrdering = checkTile.GetComponent<TilesScript>();
        if (checkTileOrdering.depth == 0) return false;
        for (int i = 0; i < activetiles; i++)
        {
            GameObject checkGameObject = arrayActiveTilesInPuzzle[i];
            if (checkGameObject.active)
            {
                TilesScript checkGameObjectOrdering = checkGameObject.GetComponent<TilesScript>();
                if (checkTileOrdering.tile == checkGameObjectOrdering.tile &&
                    checkGameObjectOrdering.depth == checkTileOrdering.depth - 1 &&
                    checkGameObjectOrdering.row >= checkTileOrdering.row - 1 &&
                    checkGameObjectOrdering.row <= checkTileOrdering.row + 1 &&
                    checkGameObjectOrdering.column >= checkTileOrdering.column - 1 &&
                    checkGameObjectOrdering.column <= checkTileOrdering.column + 1)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True when no active tile rests on its own face; the reshuffle loop treats any such stacking
    /// as a layout to redo.
    /// </summary>
    private bool checkNoTileIsDirectlyAboveItself()
    {
        for (int i = 0; i < activetiles; i++)
        {
            GameObject checkGameObject = arrayActiveTilesInPuzzle[i];
            if (checkGameObject.active)
            {
                if (isTileAboveItself(checkGameObject))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A tile is open unless it is covered from above or flanked on both sides in its own layer. A
    /// same-layer tile counts as a neighbour when it is exactly two columns away and within one
    /// row, and openLeft or openRight is set by such a neighbour on that side. Example: for a tile
    /// at row 4, column 6, depth 0, active tiles at (5, 4, 0) and (3, 8, 0) set both flags, so the
    /// result is false.
    /// </summary>
    public bool isTileOpen(GameObject checkTile)
    {
        bool openLeft = false;
        bool openRight = false;
        TilesScript checkTileOrdering = checkTile.GetComponent<TilesScript>();
        for (int i = 0; i < puzzletiles; i++)
        {
            GameObject checkGameObject = arrayTilesInPuzzle[i];
            if (checkGameObject.active)
            {
                TilesScript checkGameObjectOrdering = checkGameObject.GetComponent<TilesScript>();
                // The checked tile is in this list too, but it never matches: its own column is
                // not two away and its depth is not one higher.
                if (checkGameObjectOrdering.depth == checkTileOrdering.depth)
                {
                    if (checkGameObjectOrdering.row >= checkTileOrdering.row - 1 &&
                        checkGameObjectOrdering.row <= checkTileOrdering.row + 1)
                    {
                        if (checkGameObjectOrdering.column == checkTileOrdering.column - 2)
                        {
							openLeft = true;
                        }
                        if (checkGameObjectOrdering.column == checkTileOrdering.column + 2)
                        {
							openRight = true;
                        }
                    }
                    if (openLeft == true && openRight == true)
                    {
                        return false;
                    }
                }
                // Any active tile one layer up and within one row and column covers this tile. For
                // the example above, a tile at (4, 7, 1) would do so.
                if (checkGameObjectOrdering.depth == checkTileOrdering.depth +1 &&
                    checkGameObjectOrdering.row >= checkTileOrdering.row - 1 &&
                    checkGameObjectOrdering.row <= checkTileOrdering.row + 1 &&
                    checkGameObjectOrdering.column >= checkTileOrdering.column - 1 &&
                    checkGameObjectOrdering.column <= checkTileOrdering.column + 1)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Looks for another open tile with the same face; the position comparison skips the tile
    /// itself, which is normally in the open list as well. setupOpenTilesArray must already have
    /// run for the current layout.
    /// </summary>
    private bool tileHasOpenMatch(GameObject checkTile)
    {
        TilesScript checkTileOrdering = checkTile.GetComponent<TilesScript>();
        for (int i = 0; i < opentiles; i++)
        {
            GameObject checkGameObject = arrayOpenTilesInPuzzle[i];
            TilesScript checkGameObjectOrdering = checkGameObject.GetComponent<TilesScript>();
            if (checkGameObjectOrdering.column != checkTileOrdering.column ||
                checkGameObjectOrdering.row != checkTileOrdering.row ||
                checkGameObjectOrdering.depth != checkTileOrdering.depth)
            {
                if (checkGameObjectOrdering.tile == checkTileOrdering.tile)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// True as soon as one open pair exists. An empty open list gives false.
    /// </summary>
    private bool anyOpenTileHasAnOpenMatch()
    {
        for (int i = 0; i < opentiles; i++)
        {
            GameObject checkGameObject = arrayOpenTilesInPuzzle[i];
            if (tileHasOpenMatch(checkGameObject))
            {
                return true;
            }
        }
        Debug.Log("No open tiles have a match!");
        return false;
    }

    /// <summary>
    /// Rebuilds the open list from the active tiles of arrayTilesInPuzzle, starting from a new
    /// empty array and a count of zero.
    /// </summary>
    private void setupOpenTilesArray()
    {
        arrayOpenTilesInPuzzle = new GameObject[500];
        opentiles = 0;
        for (int i = 0; i < puzzletiles; i++)
        {
            GameObject tempGameObject = arrayTilesInPuzzle[i];
            if (tempGameObject.active && isTileOpen(tempGameObject))
            {
                arrayOpenTilesInPuzzle[opentiles] = tempGameObject;
                opentiles++;
            }
        }
    }

    /// <summary>
    /// Swaps one active tile with a randomly chosen different one, exchanging transform and grid
    /// coordinates. The redraw loop only ends when a different index comes up, so at least two
    /// active tiles are needed; its only caller runs with more than eight.
    /// </summary>
    private void reshuffleActiveTile(int tileToMove)
    {
        int destination = UnityEngine.Random.Range(0, activetiles);
        while (tileToMove == destination)
        {
            destination = UnityEngine.Random.Range(0, activetiles);
        }

        GameObject cg1 = arrayActiveTilesInPuzzle[tileToMove];
        GameObject cg2 = arrayActiveTilesInPuzzle[destination];
        Vector3 temppos;
        Quaternion temprot;
        temppos = cg1.transform.position;
        temprot = cg1.transform.rotation;
        cg1.transform.position = cg2.transform.position;
        cg1.transform.rotation = cg2.transform.rotation;
        cg2.transform.position = temppos;
        cg2.transform.rotation = temprot;

        TilesScript ordering1 = cg1.GetComponent<TilesScript>();
        TilesScript ordering2 = cg2.GetComponent<TilesScript>();
        int newrow1 = ordering1.row;
        int newcolumn1 = ordering1.column;
        int newdepth1 = ordering1.depth;
        ordering1.row = ordering2.row;
        ordering1.column = ordering2.column;
        ordering1.depth = ordering2.depth;
        ordering2.row = newrow1;
        ordering2.column = newcolumn1;
        ordering2.depth = newdepth1;
    }

    /// <summary>
    /// Sends each tile that rests on its own face to a random other slot. A tile swapped into an
    /// index the scan has passed is not rechecked here; the caller re-evaluates the whole layout.
    /// </summary>
    private void reshuffleBadTopTiles()
    {
        for (int i = 0; i < activetiles; i++)
        {
            GameObject checkGameObject = arrayActiveTilesInPuzzle[i];
            if (checkGameObject.active)
            {
                if (isTileAboveItself(checkGameObject))
                {
                    reshuffleActiveTile(i);
                }
            }
        }
    }

    /// <summary>
    /// Clears the current selection, collects the active tiles and reshuffles them. activetiles
    /// must be 0 on entry, which holds because the list is reset at the end of every call.
    /// </summary>
    public void reshuffleTilePositions()
    {
        int maxTries = 0;
        selectedtile = null;
        selectedeffect.transform.active = false;
        selectedeffect2.transform.active = false;

        for (int i = 0; i < puzzletiles; i++)
        {
            GameObject tempGameObject = arrayTilesInPuzzle[i];
            if (tempGameObject.active)
            {
                arrayActiveTilesInPuzzle[activetiles] = tempGameObject;
                activetiles++;
            }
        }

        // Boards of fewer than nine tiles are laid out afresh so that no tile blocks another, and
        // the validity loop below is skipped for them.
        if (activetiles < 9)
        {
            rearrangeToCenter();
        }
        randomlyReshuffleAllPuzzleTiles();
        setupOpenTilesArray();
        if (activetiles > 8)
        {
            // Retries up to 50 times while some tile rests on its own face or no open pair exists.
            // Each pass reshuffles everything, moves any remaining bad top tiles, and rebuilds the
            // open list that the next check reads.
            while (maxTries < 50 &&
                  (checkNoTileIsDirectlyAboveItself() == false ||
                   anyOpenTileHasAnOpenMatch() == false))
            {
                maxTries++;
                randomlyReshuffleAllPuzzleTiles();
                if (checkNoTileIsDirectlyAboveItself() == false)
                {
                    reshuffleBadTopTiles();
				}
				setupOpenTilesArray();
			}
			// After 50 tries the last layout is kept; the call below only evaluates the check.
			if (maxTries == 50)
			{
				Debug.Log("Exceeded max reshuffle tries!");
                checkNoTileIsDirectlyAboveItself();
            }
        }
        // Empties the scratch list so the next call starts from zero.
        arrayActiveTilesInPuzzle = new GameObject[500];
        activetiles = 0;
	}

    /// <summary>
    /// Makes puzzletiles random swaps across every tile of the level, active or not, exchanging
    /// transforms and grid coordinates. Indices are redrawn until they differ, so once the loop
    /// runs it needs at least two tiles; with zero tiles nothing happens.
    /// </summary>
    public void randomlyRearrangeAllPuzzleTiles()
    {
        for (int i = 0; i < puzzletiles; i++)
        {
            int tileToMove = UnityEngine.Random.Range (0, puzzletiles);
			int destination = UnityEngine.Random.Range (0, puzzletiles);
			while (tileToMove == destination)
			{
				tileToMove = UnityEngine.Random.Range (0, puzzletiles);
				destination = UnityEngine.Random.Range (0, puzzletiles);
			}
			
			GameObject cg1 = arrayTilesInPuzzle [tileToMove];
			GameObject cg2 = arrayTilesInPuzzle [destination];
			Vector3 temppos;
			Quaternion temprot;
			temppos = cg1.transform.position;
			temprot = cg1.transform.rotation;
			cg1.transform.position = cg2.transform.position;
			cg1.transform.rotation = cg2.transform.rotation;
			cg2.transform.position = temppos;
			cg2.transform.rotation = temprot;
				
			TilesScript ordering1 = cg1.GetComponent<TilesScript> ();
			TilesScript ordering2 = cg2.GetComponent<TilesScript> ();
			int newrow1 = ordering1.row;
			int newcolumn1 = ordering1.column;
			int newdepth1 = ordering1.depth;
			ordering1.row = ordering2.row;
			ordering1.column = ordering2.column;
			ordering1.depth = ordering2.depth;
			ordering2.row = newrow1;
			ordering2.column = newcolumn1;
			ordering2.depth = newdepth1;

        }
    }

    /// <summary>
    /// First pass. For a line such as "tile=3|6|1|12" it raises the running maxima to at least row
    /// 3, column 6, depth 1, and it ignores the face field. Lines with no '=' after the first
    /// character, and other commands, are skipped; int.Parse throws on a non-numeric field.
    /// </summary>
    public void preProcessPuzzleLine(string puzzleLine)
    {
		if (puzzleLine.IndexOf("=") > 0)
		{
			string command = puzzleLine.Substring(0,puzzleLine.IndexOf("=")).Trim();
			string commandline = puzzleLine.Substring(puzzleLine.IndexOf("=")+1).Trim();

			switch (command)
			{
			    case "tile":
					string[] rcd; // row & column & depth & tile
					rcd = commandline.Split('|');
					int row = int.Parse(rcd[0]);
					int column = int.Parse(rcd[1]);
					int depth = int.Parse(rcd[2]);

					if (maxTileRow < row) maxTileRow = row;
					if (maxTileColumn < column) maxTileColumn = column;
					if (maxTileDepth < depth) maxTileDepth = depth;
          			break;
			}
		}
    }

    /// <summary>
    /// Second pass. It instantiates tiles[face] for each tile line and records the new tile. The
    /// maxima from the first pass must already be set, because they fix the centring offset.
    /// </summary>
    public void processPuzzleLine(string puzzleLine)
    {
		if (puzzleLine.IndexOf("=") > 0)
		{
		  string command = puzzleLine.Substring(0,puzzleLine.IndexOf("=")).Trim();
		  string commandline = puzzleLine.Substring(puzzleLine.IndexOf("=")+1).Trim();

		  switch (command)
		  {
		     case "tile":
			    string[] rcd; // row & column & depth & tile
			    rcd = commandline.Split('|');
				int row = int.Parse(rcd[0]);
				int column = int.Parse(rcd[1]); 
				int depth = int.Parse(rcd[2]);
    			int tile = int.Parse(rcd[3]);
				// With maxTileColumn 10 and maxTileRow 8, a tile at row 2, column 4, depth 1 lands
				// at x = -0.98 + 0.784 = -0.196, y = -0.2 - 0.784 + 0.392 + 0.005 = -0.587, z =
				// -15.115. Each layer rises 0.005 and moves 0.115 toward negative z.
				GameObject nt = (GameObject)Instantiate(tiles[tile], new Vector3 (
					0f + -0.196f*(maxTileColumn / 2) + 0.196f*column, 
					-0.2f + -0.196f*(maxTileRow / 2) + 0.196f*row + 0.005f *depth,
					-15f + -0.115f*depth), Quaternion.Euler(0,180f,0));
				// Stays inactive until removeCloneAndShowAllPuzzleTiles runs after the shuffle.
				nt.SetActive(false);
				// Cuts the name at the first '(', dropping the "(Clone)" suffix that Unity appends
				// to instantiated objects.
				nt.name = nt.name.Substring(0, nt.name.IndexOf("("));
				nt.AddComponent("TilesScript");
				TilesScript ordering = nt.GetComponent<TilesScript> ();
				ordering.row = row;
				ordering.column = column;
				ordering.depth = depth;
				ordering.tile = tile;
				arrayTilesInPuzzle[puzzletiles] = nt;
         		puzzletiles++;
          		break;
		  }
		}
    }

    /// <summary>
    /// Loads the level text from Resources, resets the play-state flags and counters, builds the
    /// tiles and then shuffles them. If the resource is not found, puzzletiles stays 0 and the
    /// later steps run over no tiles.
    /// </summary>
    public void createPuzzleFromFile()
    {
		string filename = "Puzzles/Level" + globalLevel;
		TextAsset puzzlefile = Resources.Load(filename) as TextAsset;

		playedTimeOutSound = false;
		timedOut = false;
		gamePlaying = true;
		gameFinished = false;
		gamePaused = false;
		escPaused = false;
		bestScore = false;
		showWin = false;
		showLose = false;
		totalPoints = 0;
		counter = startingPoints;
		starsWon = 0;

		maxTileRow = 0; maxTileColumn = 0; maxTileDepth = 0;
		puzzletiles=0;

		if (puzzlefile != null)
		{
            // Lines that end in a carriage return keep it, but the Trim calls in both passes strip
            // it from the command and its arguments.
            string[] puzzlelines = puzzlefile.text.Split ('\n'); // preprocess to determine maximum width, height and depth
            for (int i = 0; i < (puzzlelines.Length); i++)
            {
                preProcessPuzzleLine(puzzlelines[i]);
            }
            // Level-specific row offsets. Lowering maxTileRow by 2 lowers its half by 1, moving
            // every tile up 0.196. Lowering it by 1 does the same from an even value (8 becomes 7,
            // half 4 becomes 3) but changes nothing from an odd one (9 becomes 8, half stays 4).
            if (globalLevel == 45 || globalLevel == 60 || globalLevel == 63 || globalLevel == 64 || globalLevel == 67)
            {
                maxTileRow = maxTileRow - 2;
            }
            if (globalLevel == 47 || globalLevel == 61 || globalLevel == 62 || globalLevel == 73)
            {
                maxTileRow = maxTileRow - 1;
            }

			for (int i = 0; i < (puzzlelines.Length); i++)
			{
				processPuzzleLine(puzzlelines[i]);
			}
		}

		// The order matters: faces are shuffled while all tiles are inactive, then every tile is
		// activated, and only then does reshuffleTilePositions run, which considers active tiles
		// only.
		randomlyRearrangeAllPuzzleTiles();
		removeCloneAndShowAllPuzzleTiles();
		reshuffleTilePositions();
    }

    /// <summary>
    /// Switches to another level number and rebuilds the board in place.
    /// </summary>
    public void loadPuzzle(int puzzle)
    {
        globalLevel = puzzle;
        createPuzzleFromFile();
	}
}
