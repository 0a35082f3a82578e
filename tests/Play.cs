using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/* starts the example host on a scene and plays typed commands, as a player would */
public static class Play
{
    public static void Start(string scene, params (string key, int value)[] prefs)
    {
        Start(1, false, scene, prefs);
    }

    public static void Start(int seed, bool player2, string scene, params (string key, int value)[] prefs)
    {
        // The host starts before the prefs are set, and the scene opens only after them, so the
        // scene reads them from its first frame.
        Host.Start(null, seed, null, player2);
        foreach ((string key, int value) in prefs)
        {
            PlayerPrefs.SetInt(key, value);
        }
        Host.Open(scene);
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Do(command);
        }
    }

    /* prefs of levels first..end-1 completed, with more prefs */
    public static (string, int)[] Completed(int first, int end, params (string, int)[] more)
    {
        List<(string, int)> prefs = new List<(string, int)>(more);
        for (int i = first; i < end; i++)
        {
            prefs.Add(("completed" + i, 2));
        }
        return prefs.ToArray();
    }

    /* runs frames until what is seen holds, for at most the given game time */
    public static bool Soon(System.Func<bool> seen, float seconds = 3)
    {
        // Time counts in host steps, and the final check lets a condition that first holds on the
        // last frame count.
        for (float t = 0; t < seconds && !seen(); t += Host.Step)
        {
            Engine.Frame(Host.Step);
        }
        return seen();
    }

    /// <summary>
    /// Throws when no object of the type exists.
    /// </summary>
    public static T Find<T>() => Engine.FindAll<T>()[0];

    /// <summary>
    /// Gives the first enabled GM2, or null when none is enabled.
    /// </summary>
    public static GM2 Game => Engine.FindAll<GM2>().Find(g => g.enabled);

    public static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// A panel inside a closed parent counts as closed.
    /// </summary>
    public static bool Open(string panel) => Scenes.panels.Exists(p => p.name == panel && p.activeInHierarchy);

    /// <summary>
    /// Null when no Text object has the name.
    /// </summary>
    public static string Text(string name) => Engine.FindAll<UnityEngine.UI.Text>().Find(t => t.gameObject.name == name)?.text;
}
