// Builds in code the scenes that Unity would load from assets: only the objects the scripts look up or bind.
// Level data here is placeholder, standing in for what the real scenes hold.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Each registered builder starts by clearing panels. It then creates the scene's objects, adds the
/// components its scripts use and fills their public fields, so those scripts find what they look
/// up by tag.
/// </summary>
public static class Scenes
{
    /* game scenes use the older block script Player2 instead of PlayerGroup */
    public static bool player2;
    /// <summary>
    /// Every object made by Panel, Loading or Tip is added here; since each builder clears it
    /// first, it lists only the panels of the scene built last.
    /// </summary>
    public static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// Maps scene names to builders: Tutorial1-3 build game levels -1 to -3, level0-level18 build
    /// levels 0-18, Random1-3 build level 19 with random mode 1-3, and Prototype0-2 build the
    /// prototype board for levels 0-2.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("MainMenu", MainMenuScene);
        SceneManager.Register("Levels", LevelsScene);
        for (int i = 1; i <= 3; i++)
        {
            // The for counter is one variable shared by all iterations, so each lambda captures a
            // fresh local; capturing i would give every scene its final value, such as 4 for the
            // tutorials. Negating it makes Tutorial1 level -1.
            int level = -i;
            SceneManager.Register("Tutorial" + i, () => Game(level, 0));
        }
        for (int i = 0; i < 19; i++)
        {
            int level = i;
            SceneManager.Register("level" + i, () => Game(level, 0));
        }
        for (int i = 1; i <= 3; i++)
        {
            int random = i;
            SceneManager.Register("Random" + i, () => Game(19, random));
        }
        for (int i = 0; i < 3; i++)
        {
            int level = i;
            SceneManager.Register("Prototype" + i, () => Prototype(level));
        }
    }

    /// <summary>
    /// Makes a named object, hangs it under parent when one is given and deactivates it when active
    /// is false; the other helpers all build on this.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    static Text Label(string name, string text, GameObject parent = null, bool active = true)
    {
        // The Text goes on a new object, so callers that need the object itself use t.gameObject.
        Text t = Obj(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Panels start inactive unless asked otherwise, and each one is recorded in panels.
    /// </summary>
    static GameObject Panel(string name, GameObject parent = null, bool active = false)
    {
        GameObject panel = Obj(name, parent, active);
        panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// Adds a Button to an existing object and registers call for its clicks; this makes labels
    /// clickable and also backs Btn for new objects.
    /// </summary>
    static GameObject Bind(GameObject go, Action call)
    {
        go.AddComponent<Button>().onClick.AddListener(call);
        return go;
    }

    static GameObject Btn(string name, Action call, GameObject parent = null, bool active = true)
    {
        return Bind(Obj(name, parent, active), call);
    }

    static GameObject ToggleFor(string name, Action call, GameObject parent)
    {
        GameObject go = Obj(name, parent);
        go.AddComponent<Toggle>().onValueChanged.AddListener(call);
        return go;
    }

    /// <summary>
    /// A loading or ad screen: an inactive panel with a Slider child, handed back through slider so
    /// the caller can store it in its own field.
    /// </summary>
    static GameObject Loading(string name, out Slider slider)
    {
        GameObject screen = Panel(name);
        slider = Obj("slider", screen).AddComponent<Slider>();
        return screen;
    }

    /// <summary>
    /// Returns root unchanged after passing it to Engine.Prefab, so the call can wrap a builder
    /// expression inline.
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        Engine.Prefab(root);
        return root;
    }

    /// <summary>
    /// Creates count children named prefix1 to prefixN, of which only the first active stay active;
    /// count 4 with active 1 gives player1 active and player2-player4 inactive, while active 0
    /// leaves all of them inactive.
    /// </summary>
    static GameObject[] Children(GameObject parent, string prefix, int count, int active)
    {
        GameObject[] children = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            children[i] = Obj(prefix + (i + 1), parent, i < active);
        }
        return children;
    }

    /// <summary>
    /// Builds the main menu: a MainMenu script with its audio, three loading screens, the random
    /// and music panels, the clickable labels, the menu colours and three decorative block stacks.
    /// </summary>
    static void MainMenuScene()
    {
        panels.Clear();
        GameObject go = Obj("MainMenu");
        MainMenu menu = go.AddComponent<MainMenu>();
        go.AddComponent<AudioSource>();
        menu.buttonClip = new AudioClip("button");
        menu.loadingScreen1 = Loading("loadingScreen1", out menu.slider1);
        menu.loadingScreen2 = Loading("loadingScreen2", out menu.slider2);
        menu.loadingScreen3 = Loading("loadingScreen3", out menu.slider3);
        menu.randomPanel = Panel("randomPanel");
        Label("lockedText", "Complete all levels to unlock random mode", menu.randomPanel);
        Btn("close", menu.closeRandom, menu.randomPanel);
        menu.randomHelp = Panel("randomHelp");
        Label("helpText", "Every random board has its own size, tiles and enemy", menu.randomHelp);
        Btn("continue", menu.continueToRandom, menu.randomHelp);
        menu.musicPanel = Panel("musicPanel");
        menu.bgSoundToggle = ToggleFor("bgSoundToggle", menu.backgroundSound, menu.musicPanel);
        menu.fxToggle = ToggleFor("fxToggle", menu.soundEffects, menu.musicPanel);
        Btn("close", menu.closeMusicPanel, menu.musicPanel);
        menu.highscoreText = Label("highscoreText", "");
        menu.dirLight = Obj("Directional Light").AddComponent<Light>();
        menu.header = Label("header", "BLOCKS");
        menu.levels = Label("levels", "Levels");
        // These labels are themselves the buttons, so Bind adds a Button to the label's own object
        // instead of making a new one.
        Bind(menu.levels.gameObject, menu.loadLevels);
        menu.random = Label("random", "Random");
        Bind(menu.random.gameObject, menu.loadRandom);
        menu.sound = Label("sound", "Sound");
        Bind(menu.sound.gameObject, menu.openMusicPanel);
        Btn("tutorial", menu.loadTutorial);
        menu.hScore = Label("hScore", "");
        menu.privacyButton = Label("privacyButton", "Privacy policy");
        menu.ps = Obj("ps");
        menu.hCol = new Color(0.2f, 0.2f, 0.2f);
        menu.tCol = new Color(0.3f, 0.3f, 0.3f);
        menu.eveningHCol = new Color(0.9f, 0.8f, 0.4f);
        menu.pCol1 = new Color(0.2f, 0.3f, 0.6f);
        menu.pCol2 = new Color(0.6f, 0.7f, 0.9f);
        // Each stack gets four block children, all made active and then the first three hidden,
        // leaving only block4 visible; MMAnim starts at height 1.
        for (int i = 0; i < 3; i++)
        {
            GameObject blocks = Obj("blocks" + i);
            blocks.AddComponent<Animator>();
            blocks.AddComponent<MMAnim>().ht = 1;
            GameObject[] children = Children(blocks, "block", 4, 4);
            for (int j = 0; j < 3; j++)
            {
                children[j].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Builds the level select: a paged scroll view holding three progress labels and nineteen
    /// level buttons, loading and ad screens, and the reset, hint and random-mode panels.
    /// </summary>
    static void LevelsScene()
    {
        panels.Clear();
        GameObject go = Obj("Levels");
        Levels levels = go.AddComponent<Levels>();
        go.AddComponent<AudioSource>();
        levels.buttonClip = new AudioClip("button");
        levels.scrollView = Obj("scrollView");
        levels.scrollView.AddComponent<ScrollRect>();
        Scroller scroller = levels.scrollView.AddComponent<Scroller>();
        // Three pages with one x position each, so pageCount matches the length of pagePositionsX.
        scroller.pageCount = 3;
        scroller.pagePositionsX = new float[] { 0f, 0.5f, 1f };
        scroller.decelerationRate = 10;
        scroller.fastSwipeThresholdTime = 0.3f;
        scroller.fastSwipeThresholdDistance = 0.1f;
        scroller.indicator1 = Obj("indicator1");
        scroller.indicator2 = Obj("indicator2");
        scroller.indicator3 = Obj("indicator3");
        levels.levelProg1 = Label("levelProg1", "", levels.scrollView);
        levels.levelProg2 = Label("levelProg2", "", levels.scrollView);
        levels.levelProg3 = Label("levelProg3", "", levels.scrollView);
        levels.levelButtons = new GameObject[19];
        for (int i = 0; i < 19; i++)
        {
            // Binds to the Levels instance method named loadLevel plus the index, so Levels needs
            // loadLevel0 to loadLevel18; CreateDelegate throws ArgumentException when a name is
            // not found.
            levels.levelButtons[i] = Btn("level" + i, (Action)Delegate.CreateDelegate(typeof(Action), levels, "loadLevel" + i), levels.scrollView);
            levels.levelButtons[i].AddComponent<Image>();
        }
        levels.loadingScreen1 = Loading("loadingScreen1", out levels.slider1);
        levels.loadingScreen2 = Loading("loadingScreen2", out levels.slider2);
        levels.loadingScreen3 = Loading("loadingScreen3", out levels.slider3);
        levels.resetPanel = Panel("resetPanel");
        Label("question", "Reset all progress?", levels.resetPanel);
        Btn("yes", levels.resetPrefs, levels.resetPanel);
        Btn("no", levels.closeResetPanel, levels.resetPanel);
        levels.hintPanel1 = Panel("hintPanel1");
        Label("hint", "Start with level 0", levels.hintPanel1);
        Btn("ok", levels.closeHint1, levels.hintPanel1);
        levels.hintPanel2 = Panel("hintPanel2");
        Label("hint", "Complete level 0 first", levels.hintPanel2);
        Btn("ok", levels.closeHint2, levels.hintPanel2);
        levels.hintPanel3 = Panel("hintPanel3");
        Label("hint", "Complete the previous stage first", levels.hintPanel3);
        Btn("ok", levels.closeHint3, levels.hintPanel3);
        levels.randomMode = Panel("randomMode");
        Label("unlocked", "Random mode unlocked!", levels.randomMode);
        Btn("play", levels.playRandom, levels.randomMode);
        Btn("help", levels.openRandomHelp, levels.randomMode);
        levels.randomHelpPanel = Panel("randomHelpPanel");
        Label("help", "Every random board has its own size, tiles and enemy", levels.randomHelpPanel);
        Btn("play", levels.playRandom, levels.randomHelpPanel);
        // Ad screens are built the same way as loading screens, each with its own slider.
        levels.adScreen1 = Loading("adScreen1", out levels.adSlider1);
        levels.adScreen2 = Loading("adScreen2", out levels.adSlider2);
        levels.adScreen3 = Loading("adScreen3", out levels.adSlider3);
        Btn("reset", levels.openResetPanel);
        Btn("mainMenu", levels.mainMenu);
    }

    /// <summary>
    /// Creates the Spawner, tagged so TTT and tile can look it up, with 4 by 4 tiles 0.5 apart. The
    /// special tile lists start empty rather than null, and tilePowers has one flag per list that
    /// Game fills: strengthenTiles, sNeighborTiles, restrictTiles.
    /// </summary>
    static SpawnManager Spawner(int rows, int cols)
    {
        GameObject go = Obj("Spawner");
        go.tag = "Spawner";
        SpawnManager spawn = go.AddComponent<SpawnManager>();
        spawn.numRows = rows;
        spawn.numCols = cols;
        spawn.tileWidth = 4;
        spawn.tileLength = 4;
        spawn.tileGap = 0.5f;
        spawn.tilePowers = new bool[3];
        spawn.deleteTiles = new int[0];
        spawn.strengthenTiles = new int[0];
        spawn.sNeighborTiles = new int[0];
        spawn.restrictTiles = new int[0];
        return spawn;
    }

    /// <summary>
    /// Gives the position of tile n on the same grid tile.Start matches against. Row n / numCols
    /// moves x down by tileLength + tileGap, column n % numCols moves z down by tileWidth +
    /// tileGap, both centred on zero. On a 2 by 3 board n = 1 is row 0, column 1: x = 4.5 * 3 / 2 -
    /// 4.5 = 2.25, z = 4.5 * 4 / 2 - 9 = 0.
    /// </summary>
    static Vector3 TilePosition(SpawnManager spawn, int n)
    {
        float rowDiff = spawn.tileGap + spawn.tileLength;
        float colDiff = spawn.tileGap + spawn.tileWidth;
        return new Vector3(rowDiff * (spawn.numRows + 1) / 2f - rowDiff * (n / spawn.numCols + 1), 1f, colDiff * (spawn.numCols + 1) / 2f - colDiff * (n % spawn.numCols + 1));
    }

    /// <summary>
    /// A PlayerGroup block: the script sits on the root, and of its four level children only
    /// player1 starts active, giving strength 1.
    /// </summary>
    static GameObject Block(GameObject attacker)
    {
        GameObject root = Obj("player");
        root.AddComponent<Animator>();
        root.AddComponent<BoxCollider>();
        PlayerGroup block = root.AddComponent<PlayerGroup>();
        block.attacker = attacker;
        block.playerChildren = Children(root, "player", 4, 1);
        return root;
    }

    /// <summary>
    /// The same block for the older Player2 script, which goes on the first child rather than the
    /// root and gets its own materials; every child gets a MeshRenderer.
    /// </summary>
    static GameObject OldBlock(GameObject attacker)
    {
        GameObject root = Obj("player");
        root.AddComponent<Animator>();
        root.AddComponent<BoxCollider>();
        GameObject[] children = Children(root, "player", 4, 1);
        foreach (GameObject child in children)
        {
            child.AddComponent<MeshRenderer>();
        }
        Player2 block = children[0].AddComponent<Player2>();
        block.attacker = attacker;
        block.playerMat = new Material("player");
        block.attackHighlight = new Material("attack highlight");
        block.disableMat = new Material("disabled");
        return root;
    }

    /// <summary>
    /// An EnemyGroup block whose strength is the number of its four children left active, so
    /// EnemyBlock(2) shows enemy1 and enemy2.
    /// </summary>
    static GameObject EnemyBlock(int strength)
    {
        GameObject root = Obj("enemy");
        root.AddComponent<Animator>();
        root.AddComponent<BoxCollider>();
        EnemyGroup enemy = root.AddComponent<EnemyGroup>();
        enemy.highlightMat = new Material("highlight");
        enemy.enemyMats = new Material[0];
        enemy.enemyChildren = Children(root, "enemy", 4, strength);
        return root;
    }

    /// <summary>
    /// A tip panel run by TipManager: ok calls the given closeTip and levels calls the manager's
    /// close. It holds four hidden player groups of two blocks with the first block shown, plus an
    /// active enemy.
    /// </summary>
    static GameObject Tip(string name, Action closeTip, int tipID)
    {
        GameObject tip = Panel(name);
        TipManager manager = tip.AddComponent<TipManager>();
        manager.tipID = tipID;
        Label("tipText", "Tip " + tipID, tip);
        Btn("ok", closeTip, tip);
        Btn("levels", manager.close, tip);
        manager.player1 = Obj("player1", tip, false);
        manager.playerChildren1 = Children(manager.player1, "block", 2, 1);
        manager.player2 = Obj("player2", tip, false);
        manager.playerChildren2 = Children(manager.player2, "block", 2, 1);
        manager.player3 = Obj("player3", tip, false);
        manager.playerChildren3 = Children(manager.player3, "block", 2, 1);
        manager.player4 = Obj("player4", tip, false);
        manager.playerChildren4 = Children(manager.player4, "block", 2, 1);
        manager.enemy = Obj("enemy", tip);
        return tip;
    }

    /* level -1..-3: Tutorial1-3, 0..18: levels, 19: a random board (Random1-3) */
    static void Game(int level, int random)
    {
        panels.Clear();
        bool tutorial = level < 0;
        // Rows are 3 only for levels 10-18; columns are 2 for Tutorial1 and levels 0-3, else 3. So
        // level 2 is 2 by 2; level 5, Tutorial2 and random boards are 2 by 3; level 12 is 3 by 3.
        SpawnManager spawn = Spawner(level >= 10 && level < 19 ? 3 : 2, level == -1 || (level >= 0 && level < 4) ? 2 : 3);
        int numTiles = spawn.numRows * spawn.numCols;
        spawn.testing = tutorial;
        spawn.pHt = 2;
        // Enemy height is 1 for level 0, 2 for levels 1 and 2 and the tutorials, and 3 from level
        // 3 on, random boards included.
        spawn.eHt = level == 0 ? 1 : level < 3 ? 2 : 3;
        // Levels 4 and 10 lose their last tile: index 5 on level 4's 2 by 3 board, and 8 on level
        // 10's 3 by 3 board.
        if (level == 4 || level == 10)
        {
            spawn.deleteTiles = new int[] { numTiles - 1 };
        }
        if (level >= 4 && level < 19)
        {
            // From level 4 on, one tile power is switched on, cycling with the level. Kind 0
            // (levels 4, 7, 10, ...) fills strengthenTiles, kind 1 (5, 8, ...) fills
            // sNeighborTiles, and kind 2 (6, 9, ...) fills restrictTiles. The marked tile is level
            // % numTiles, so level 4 marks tile 4 and level 10 marks tile 1.
            int kind = (level + 2) % 3;
            int[] special = { level % numTiles };
            spawn.tilePowers[kind] = true;
            if (kind == 0)
            {
                spawn.strengthenTiles = special;
            }
            else if (kind == 1)
            {
                spawn.sNeighborTiles = special;
            }
            else
            {
                spawn.restrictTiles = special;
            }
        }
        spawn.scoreText = Label("scoreText", "");
        spawn.highscoreText = Label("highscoreText", "");
        // The attacker prefab's four children all start inactive; Attacker.Awake shows the first.
        GameObject attacker = Obj("attacker");
        attacker.AddComponent<Attacker>().attackerChildren = Children(attacker, "attacker", 4, 0);
        Prefab(attacker);
        // player2 picks the Player2 block over the PlayerGroup one; both point at the same
        // attacker prefab.
        GameObject player = Prefab(player2 ? OldBlock(attacker) : Block(attacker));
        GameObject enemy = Prefab(EnemyBlock(1));
        GameObject tile = Obj("tile");
        tile2 tileScript = tile.AddComponent<tile2>();
        // One Material serves as defaultMat and as the renderer's starting material.
        tileScript.defaultMat = new Material("tile");
        tile.AddComponent<MeshRenderer>().material = tileScript.defaultMat;
        tileScript.highlightMat = new Material("highlight");
        tileScript.player = player;
        tileScript.enemy = enemy;
        spawn.tile = Prefab(tile);

        GameObject controller = Obj("GameController");
        // Attacker finds GM2 through this tag.
        controller.tag = "GameController";
        GM2 gm = controller.AddComponent<GM2>();
        controller.AddComponent<AudioSource>();
        gm.level = level;
        gm.randomize = random > 0;
        gm.enemyPowers = new bool[5];
        // Random1 sets power 0 only, Random2 sets 1 and 3, and Random3 sets 2 and 4, since index
        // random + 1 is set only when random > 1. Level 2 gets powers 0 and 1, other levels get
        // level % 5 (level 7 gets 2), and tutorials get none.
        if (random > 0)
        {
            gm.enemyPowers[random - 1] = true;
            gm.enemyPowers[random + 1] = random > 1;
        }
        else if (level == 2)
        {
            gm.enemyPowers[0] = true;
            gm.enemyPowers[1] = true;
        }
        else if (!tutorial)
        {
            gm.enemyPowers[level % 5] = true;
        }
        gm.enemyAttackLevel = 1;
        // Only Tutorial3 starts the enemy with defence 0.
        gm.enemyDefenceLevel = level == -3 ? 0 : 1;
        // Nine sound slots, of which only 1, 2, 4 and 8 are filled; the rest stay null. Attacker
        // plays slot 8 when input is blocked.
        gm.sounds = new AudioClip[9];
        gm.sounds[1] = new AudioClip("place");
        gm.sounds[2] = new AudioClip("enemy");
        gm.sounds[4] = new AudioClip("button");
        gm.sounds[8] = new AudioClip("refusal");
        gm.tileMats = new Material[] { new Material("yellow"), new Material("green"), new Material("grey") };
        gm.winScreen = Panel("winPanel");
        Label("won", "You won!", gm.winScreen);
        // Random boards win into the next random board; all others go back to the level menu.
        if (random > 0)
        {
            Btn("next", gm.nextRandom, gm.winScreen);
        }
        else
        {
            Btn("levels", gm.levelsMenu, gm.winScreen);
        }
        gm.loseScreen = Panel("losePanel");
        Label("lost", "You lost", gm.loseScreen);
        Btn("retry", gm.resetLevel, gm.loseScreen);
        Btn("levels", gm.levelsMenu, gm.loseScreen);
        gm.menuPanel = Panel("menuPanel");
        Btn("reset", gm.resetLevel, gm.menuPanel);
        Btn("levels", gm.levelsMenu, gm.menuPanel);
        Btn("mainMenu", gm.mainMenu, gm.menuPanel);
        gm.infoPanel = Panel("enemyInfoPanel");
        gm.infoText = Label("enemyInfo", "", gm.infoPanel);
        gm.pInfoPanel = Panel("playerInfoPanel");
        gm.pInfoText = Label("playerInfo", "", gm.pInfoPanel);
        gm.tileInfoPanel = Panel("tileInfoPanel");
        gm.tileInfoText = Label("tileInfo", "", gm.tileInfoPanel);
        // Starts hidden and carries a textAnimation with font speed 2.
        gm.powerText = Label("powerText", "Power Discovered", null, false).gameObject;
        gm.powerText.AddComponent<textAnimation>().fontSpeed = 2;
        Btn("go", gm.go);
        Btn("menu", gm.menu);
        Btn("hide", gm.hideBlocks);
        Btn("enemyPowers", gm.enemyInfo);
        Btn("playerPowers", gm.playerInfo);
        Btn("tiles", gm.tileInfo);
        // Attacker finds this label by the Error tag and writes its messages into it.
        Label("Error", "").gameObject.tag = "Error";
        GameObject plane = Obj("Plane");
        // Clicks on the plane call undoMove on the Plane script added to that same object.
        Bind(plane, plane.AddComponent<Plane>().undoMove);
        GameObject camera = Obj("MainCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCamera>();

        // Tutorial UI is built only for the tutorials and levels 0-9.
        if (level < 10)
        {
            Tutorial t = Obj("Tutorial").AddComponent<Tutorial>();
            t.tutPanel = Panel("tutPanel", null, true);
            t.tutText = Label("tutText", "", t.tutPanel);
            t.tutTextObject = t.tutText.gameObject;
            // In the tutorials, skip calls skipTutorial and starts shown. In levels it calls skip4
            // and starts shown only on levels 7 and 9, the same levels where continue is shown.
            t.skipButton = Btn("skip", tutorial ? t.skipTutorial : t.skip4, t.tutPanel, tutorial || level == 7 || level == 9);
            // yes starts shown only in Tutorial1.
            t.yesButton = Btn("yes", tutorial ? t.continueTut : t.skip4, t.tutPanel, level == -1);
            t.continueButton = Btn("continue", t.continueTut, t.tutPanel, level == 7 || level == 9);
            t.winPanel = Panel("tutorialWinPanel");
            Label("won", "Well done!", t.winPanel);
            // Tutorial1 and Tutorial2 get their own next handler; every other level built here
            // gets winPanel3.
            Btn("next", level == -1 ? t.winPanel1 : level == -2 ? (Action)t.winPanel2 : t.winPanel3, t.winPanel);
            t.enemyArrow = Panel("enemyArrow");
            t.playerArrow = Panel("playerArrow");
            // Tip IDs fall in 1 to 4: level -2 gives tips 3 and 4, and level 3 gives tips 4 and 1.
            t.tip = Tip("tip", t.closeTip, Math.Abs(level) % 4 + 1);
            t.tip2 = Tip("tip2", t.closeTip2, (Math.Abs(level) + 1) % 4 + 1);
        }
        //Tutorial2 and Tutorial3: blocks of strength 2 around an enemy on tile 1
        if (level <= -2)
        {
            for (int n = 0; n < numTiles; n++)
            {
                // On the 2 by 3 tutorial board, tile 1 gets the enemy, with strength 1 in
                // Tutorial2 and 2 in Tutorial3; tiles 0 and 2-5 get player blocks numbered by
                // their tile.
                GameObject block = n == 1 ? EnemyBlock(-level - 1) : Block(attacker);
                block.transform.position = TilePosition(spawn, n);
                if (n == 1)
                {
                    block.GetComponent<EnemyGroup>().enemyNum = 1;
                }
                else
                {
                    block.GetComponent<PlayerGroup>().playerNum = n;
                    // Showing the second child raises each placed block to strength 2.
                    block.GetComponent<PlayerGroup>().playerChildren[1].SetActive(true);
                }
            }
        }
    }

    /* the first generation: GameManager with Enemy, Player, tile and TTT */
    static void Prototype(int level)
    {
        // Prototype board: 3 by 3 tiles in testing mode, Enemy, Player and tile prefabs with their
        // materials, and a GameController holding GameManager and TTT. A GM2 is also added but
        // disabled.
        panels.Clear();
        SpawnManager spawn = Spawner(3, 3);
        spawn.testing = true;
        GameObject enemy = Obj("enemy");
        Enemy enemyScript = enemy.AddComponent<Enemy>();
        enemy.AddComponent<MeshRenderer>();
        enemyScript.enemyDefault = new Material("enemy 1");
        enemyScript.enemyMat1 = new Material("enemy 2");
        enemyScript.enemyMat2 = new Material("enemy 3");
        enemyScript.enemyMat3 = new Material("enemy 4");
        enemyScript.disableMat = new Material("disabled");
        enemyScript.highlightMat = new Material("highlight");
        GameObject player = Obj("player");
        Player playerScript = player.AddComponent<Player>();
        player.AddComponent<MeshRenderer>();
        playerScript.playerMat = new Material("player");
        playerScript.highlightMat = new Material("highlight");
        GameObject tile = Obj("tile");
        tile.AddComponent<MeshRenderer>().material = new Material("tile");
        tile tileScript = tile.AddComponent<tile>();
        tileScript.player = Prefab(player);
        tileScript.enemy = Prefab(enemy);
        spawn.tile = Prefab(tile);

        GameObject controller = Obj("GameController");
        controller.tag = "GameController";
        GameManager gm = controller.AddComponent<GameManager>();
        controller.AddComponent<TTT>();
        controller.AddComponent<GM2>().enabled = false;
        gm.level = level;
        gm.defaultTile = new Material("tile");
        gm.modeText = Label("modeText", "");
        // GameManager keeps these four buttons, and TTT makes all of them non-interactable when a
        // game ends.
        gm.buildButton = Btn("build", gm.build);
        gm.attackButton = Btn("attack", gm.attack);
        gm.undoButton = Btn("undo", gm.undo);
        gm.startButton = Btn("start", gm.battling);
    }
}
