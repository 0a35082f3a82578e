// The example host plays Unity's part: it loads scenes, runs frames and delivers typed taps, clicks, toggles, drags and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Used as the step in every Engine.Run call here, while the first argument is the span in
    /// seconds.
    /// </summary>
    public const float Step = 0.02f;
    /// <summary>
    /// For each audio source, how many played clips Screen has already reported, so each report
    /// lists only newer clips. Reference equality keeps sources distinct.
    /// </summary>
    static readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// Sources already reported as playing, so "music started" appears once per source, even after
    /// a stop and restart.
    /// </summary>
    static readonly HashSet<AudioSource> music = new HashSet<AudioSource>(ReferenceEqualityComparer.Instance);
    /// <summary>
    /// Counts of shown ads and moves to the background at the last report, used like heard.
    /// </summary>
    static int adsSeen, backgroundSeen;

    public static void Start(string scene, int seed = -1, string prefsFile = null, bool player2 = false)
    {
        // The engine is reset before the prefs file, seed and scenes are applied. A negative seed
        // leaves the generator unseeded, and the bookkeeping is cleared so the first report lists
        // every sound, ad and move.
        Engine.Reset();
        if (prefsFile != null)
        {
            PlayerPrefs.UseFile(prefsFile);
        }
        if (seed >= 0)
        {
            UnityEngine.Random.InitState(seed);
        }
        Scenes.player2 = player2;
        Scenes.Register();
        heard.Clear();
        music.Clear();
        adsSeen = backgroundSeen = 0;
        Open(scene);
    }

    /* a level is reached through the levels menu, which saves the first-run progress */
    public static void Open(string scene)
    {
        // With no saved "height", a level or random scene is preceded by the Levels scene, run for
        // two steps.
        if (scene != null && !PlayerPrefs.HasKey("height") && (scene.StartsWith("level") || scene.StartsWith("Random")))
        {
            SceneManager.LoadScene("Levels");
            Engine.Run(2 * Step, Step);
        }
        SceneManager.LoadScene(scene);
        Engine.Run(2, Step);
    }

    public static string Do(string line)
    {
        // A bad or missing number throws FormatException and returns the command list instead,
        // e.g. "tap x" or a bare "wait".
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string said;
        try
        {
            said = words.Length == 0 ? "" : Execute(words);
        }
        catch (FormatException)
        {
            said = Execute(new[] { "help" });
        }
        // Every command but wait lets two seconds pass before the screen is read; wait has already
        // run its own time, and an empty line runs none.
        if (words.Length > 0 && words[0] != "wait")
        {
            Engine.Run(2, Step);
        }
        return said + Screen();
    }

    static string Execute(string[] words)
    {
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "tap":
                return Tap(int.Parse(arg));
            case "click":
                // Only interactable buttons with a listener of that name match, the same ones
                // Screen lists without parentheses.
                Button button = Engine.FindAll<Button>().Find(b => b.interactable && b.onClick.Methods().Contains(arg));
                if (button == null)
                {
                    return "no button for " + arg + "\n";
                }
                button.onClick.Invoke();
                return "";
            case "toggle":
                Toggle toggle = Engine.FindAll<Toggle>().Find(t => t.gameObject.name == arg);
                if (toggle == null)
                {
                    return "no toggle " + arg + "\n";
                }
                // Flips the toggle whatever its current state.
                toggle.isOn = !toggle.isOn;
                return "";
            case "drag":
                List<ScrollRect> views = Engine.FindAll<ScrollRect>();
                if (views.Count == 0)
                {
                    return "no pages to drag\n";
                }
                // Only the first scroll view is dragged; numbers use the invariant culture and
                // seconds default to 0.
                Drag(views[0], float.Parse(arg, CultureInfo.InvariantCulture), words.Length > 2 ? float.Parse(words[2], CultureInfo.InvariantCulture) : 0);
                return "";
            case "key":
                // Always Escape; the argument is not read.
                Input.Press(KeyCode.Escape);
                return "";
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture), Step);
                return "";
        }
        return "commands: tap N, click METHOD, toggle NAME, drag DX [SECONDS], key escape, wait SECONDS, quit\n";
    }

    /* taps the topmost piece on tile n: the attacker, else a block, else the tile */
    static string Tap(int n)
    {
        List<SpawnManager> spawners = Engine.FindAll<SpawnManager>();
        // A missing spawner, an index out of range or a deleted tile (null) all give the same
        // message.
        GameObject tile = spawners.Count > 0 && n >= 0 && n < spawners[0].allTiles.Length ? spawners[0].allTiles[n] : null;
        if (tile == null)
        {
            return "no tile " + n + "\n";
        }
        GameObject target = tile;
        foreach (MonoBehaviour b in Engine.FindAll<MonoBehaviour>())
        {
            bool piece = b is PlayerGroup || b is Player2 || b is EnemyGroup || b is Player || b is Enemy;
            if ((piece || b is Attacker) && Math.Abs(b.transform.position.x - tile.transform.position.x) < 0.01f
                && Math.Abs(b.transform.position.z - tile.transform.position.z) < 0.01f && (target == tile || b is Attacker))
            {
                target = b.gameObject;
            }
        }
        // Sent in this order so the hover state from OnMouseOver is left again by OnMouseExit.
        foreach (string message in new[] { "OnMouseOver", "OnMouseDown", "OnMouseExit" })
        {
            Engine.SendMessage(target, message);
        }
        return "";
    }

    /* moves the scroll view by dx of its normalized width over the given seconds */
    static void Drag(ScrollRect view, float dx, float seconds)
    {
        PointerEventData data = new PointerEventData();
        view.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
        view.GetComponent<IDragHandler>().OnDrag(data);
        // The shift happens between OnDrag and the time passing, with no clamp here: x 0.25 with
        // dx 0.5 becomes 0.75.
        view.normalizedPosition = new Vector2(view.normalizedPosition.x + dx, view.normalizedPosition.y);
        Engine.Run(seconds, Step);
        view.GetComponent<IEndDragHandler>().OnEndDrag(data);
    }

    public static string Screen()
    {
        StringBuilder s = new StringBuilder();
        s.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
        // An enabled GM2 board is shown first; the GameManager board only when no such board has
        // players.
        GM2 gm = Engine.FindAll<GM2>().Find(g => g.enabled);
        List<GameManager> prototype = Engine.FindAll<GameManager>();
        if (gm != null && gm.players != null && gm.players.Length > 0)
        {
            // The pending new block is marked "p", the pending strengthen "+", and the attacked
            // enemy "<" plus the total attack, checked in that order so a tile gets at most one
            // mark.
            Board(s, gm.players, gm.enemies, gm.turn, n => n == gm.newPlayerPosition && gm.newPlayer != null ? "p" : n == gm.strengthenPlayerPosition && gm.strengthenPlayer != null ? "+" : gm.attacked != null && gm.attacked.GetComponent<EnemyGroup>().enemyNum == n ? "<" + gm.totalAttacks : "");
            s.AppendLine("flags:" + (gm.buildMode ? " build" : "") + (gm.attackMode ? " attack" : "") + (gm.hidden ? " hidden" : "") + (gm.gameOver ? " game-over" : ""));
            s.AppendLine("camera size: " + Engine.FindAll<Camera>()[0].orthographicSize);
        }
        else if (prototype.Count > 0 && prototype[0].players != null)
        {
            Board(s, prototype[0].players, prototype[0].enemies, prototype[0].turn, n => "");
            s.AppendLine("flags:" + (prototype[0].buildMode ? " build" : "") + (prototype[0].attackMode ? " attack" : "") + (prototype[0].gameOver ? " game-over" : ""));
        }
        foreach (Scroller pages in Engine.FindAll<Scroller>())
        {
            GameObject[] indicators = { pages.indicator1, pages.indicator2, pages.indicator3 };
            // Pages print from 1, and the indicators print as the numbers 1 to 3 of those active.
            s.AppendLine("page: " + (pages.currentPage + 1) + " of " + pages.pageCount + ", indicators on: " + string.Join(" ", Array.FindAll(new[] { 1, 2, 3 }, i => indicators[i - 1].activeSelf)));
        }
        List<MMAnim> blocks = Engine.FindAll<MMAnim>();
        if (blocks.Count > 0)
        {
            s.AppendLine("menu blocks up: " + string.Join(" ", blocks.ConvertAll(b => b.ht)));
        }
        foreach (Text t in Engine.FindAll<Text>())
        {
            // Empty texts are skipped and newlines become " | " so each text stays on one line.
            if (t.text != "")
            {
                s.AppendLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " | "));
            }
        }
        s.AppendLine("open: " + string.Join(", ", Scenes.panels.FindAll(p => p.activeInHierarchy).ConvertAll(p => p.name)));
        List<string> buttons = new List<string>();
        foreach (Button b in Engine.FindAll<Button>())
        {
            foreach (string method in b.onClick.Methods())
            {
                buttons.Add(b.interactable ? method : "(" + method + ")");
            }
        }
        s.AppendLine("buttons: " + string.Join(" ", buttons));
        List<string> sounds = new List<string>();
        foreach (AudioSource source in Engine.FindAll<AudioSource>())
        {
            // A new source reads 0, so its whole list is reported once; with 5 played and 3 seen,
            // clips 3 and 4 are listed.
            heard.TryGetValue(source, out int seen);
            sounds.AddRange(source.played.GetRange(seen, source.played.Count - seen).ConvertAll(c => c.name));
            heard[source] = source.played.Count;
            if (source.isPlaying && music.Add(source))
            {
                sounds.Add("music started");
            }
        }
        if (sounds.Count > 0)
        {
            s.AppendLine("sounds: " + string.Join(", ", sounds));
        }
        if (Advertisement.shown.Count > adsSeen)
        {
            // Only the latest ad since the last report is printed, however many were shown.
            s.AppendLine("ad shown: " + Advertisement.shown[Advertisement.shown.Count - 1]);
            adsSeen = Advertisement.shown.Count;
        }
        if (AndroidJavaObject.movedToBack > backgroundSeen)
        {
            s.AppendLine("app moved to the background");
            backgroundSeen = AndroidJavaObject.movedToBack;
        }
        return s.ToString();
    }

    static void Board(StringBuilder s, int[] players, int[] enemies, int turn, Func<int, string> mark)
    {
        SpawnManager spawn = Engine.FindAll<SpawnManager>()[0];
        s.AppendLine("turn: " + (turn == 0 ? "player" : "enemy"));
        // Rows are printed in row-major order: with numCols 5, r 1 and c 2 is tile 7. A player
        // strength is shown before an enemy one, and cells are padded to 9 characters.
        for (int r = 0; r < spawn.numRows; r++)
        {
            StringBuilder row = new StringBuilder("  ");
            for (int c = 0; c < spawn.numCols; c++)
            {
                int n = r * spawn.numCols + c;
                string cell = spawn.allTiles[n] == null ? "xx" : players[n] > 0 ? "P" + players[n] : enemies[n] > 0 ? "E" + enemies[n] : "..";
                row.Append((n + ":" + cell + mark(n)).PadRight(9));
            }
            s.AppendLine(row.ToString().TrimEnd());
        }
        List<string> colours = new List<string>();
        // Lists each surviving tile whose material name is not "tile".
        for (int n = 0; n < spawn.allTiles.Length; n++)
        {
            MeshRenderer tile = spawn.allTiles[n] == null ? null : spawn.allTiles[n].GetComponent<MeshRenderer>();
            if (tile != null && tile.material.name != "tile")
            {
                colours.Add(n + " " + tile.material.name);
            }
        }
        if (colours.Count > 0)
        {
            s.AppendLine("tile colours: " + string.Join(", ", colours));
        }
    }
}
