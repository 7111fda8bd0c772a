/*
 * Runs a text-driven session over the game scenes: each line from standard input is split into
 * words and dispatched on its first word. "tap" calls a public method on a component of a named
 * object through reflection. "hold" sets an input axis, "aim" turns the main camera toward an
 * object, "wait" advances the engine, and "screen" prints the tree of active objects. Before the
 * loop starts, the registry server's Url is handed to Scenes so the menu built by scene 0 can use
 * it. When input ends, the engine is reset and PlayerPrefs are saved while the registry is still
 * open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The host: loads the menu, then reads one command a line from standard input (see README).
/// </summary>
public static class Program
{
    public static void Main()
    {
        // The numbers in commands and the fill values printed by Print all use a dot as the
        // decimal separator, whatever the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // Scenes points the hunt's ScreenShot at this folder. CreateDirectory does nothing if the
        // folder already exists.
        Directory.CreateDirectory(Application.dataPath + "/screenshots");
        using (var registry = new Registry.RegistryServer())
        {
            // This must come before scene 0 is built. BuildMenu copies the value into AppUsers
            // only when it is not null.
            Scenes.registryUrl = registry.Url;
            Scenes.Register();
            Engine.LoadScene(0);
            Engine.RunFrame(0.02f);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Splitting with RemoveEmptyEntries means repeated spaces add no empty words, and
                // a blank line gives an empty array, which Run ignores.
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            // A player that quits unloads every object and writes PlayerPrefs.
            Engine.Reset();
            PlayerPrefs.Save();
        }
    }

    static void Run(string[] words)
    {
        // Every break below falls through to the "?" echo at the end.
        if (words.Length == 0) return;
        switch (words[0])
        {
            // The words are: tap, the object name, the method, then any argument text.
            case "tap":
                // An object's name may hold spaces ("Main Camera"): the shortest name that is found.
                for (int k = 2; k < words.Length; k++)
                {
                    var name = string.Join(" ", words, 1, k - 1);
                    // The loop moves on while the name is not found and a later word could still
                    // be the method. For "tap Main Camera LookAt Deer", k=2 tries "Main" and
                    // continues, then k=3 finds "Main Camera", with "LookAt" as the method and
                    // "Deer" as the argument. On the last possible k the name is used even if it
                    // is missing, so Tap reports it.
                    if (!FindAny(name) && k < words.Length - 1) continue;
                    // When nothing follows the method word, the argument is null and the method
                    // gets its default values.
                    Tap(FindAny(name), name, words[k], k + 1 < words.Length ? string.Join(" ", words, k + 1, words.Length - k - 1) : null);
                    Engine.RunFrame(0.02f);
                    return;
                }
                break;
            case "hold":
                if (words.Length < 3) break;
                Input.SetAxis(words[1], float.Parse(words[2]));
                return;
            case "aim":
                // With no name, the search uses "". If no object is found, the command echoes "?".
                var target = GameObject.Find(words.Length > 1 ? words[1] : "");
                if (!target) break;
                Camera.main.transform.LookAt(target.transform);
                Engine.RunFrame(0.02f);
                return;
            case "wait":
                // Without an argument, this waits 0.02 seconds, one step.
                Engine.Run(words.Length > 1 ? float.Parse(words[1]) : 0.02f);
                return;
            case "screen":
                foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
                {
                    if (root.activeSelf) Print(root, "");
                }
                return;
        }
        // Reached by any unknown word and by any command that broke out of its case.
        Console.WriteLine("? " + string.Join(" ", words));
    }

    /// <summary>
    /// Calls the method as a UI control wired to it would: the argument is the object of that
    /// name where there is one, else the text.
    /// </summary>
    static void Tap(GameObject go, string name, string methodName, string arg)
    {
        if (!go)
        {
            Console.WriteLine("no object " + name);
            return;
        }
        // Components are tried in order; the first one with a public instance method of this name
        // taking at most three parameters is called, and the search stops there.
        foreach (var component in go.GetComponents<Component>())
        {
            var method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 3);
            if (method == null) continue;
            var parameters = method.GetParameters();
            // Parameters start at their declared default, or null when they have none, and the
            // words given then replace them from the left.
            var args = parameters.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            // A one-parameter method gets the whole text, spaces included. Otherwise the text is
            // split on spaces, and words beyond the parameter count are ignored.
            var texts = arg == null ? new string[0] : parameters.Length == 1 ? new[] { arg } : arg.Split(' ');
            for (int i = 0; i < texts.Length && i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                // A GameObject parameter is looked up by name and may come out null. A string is
                // passed as it is. Any other type is converted with the invariant culture, so "1"
                // becomes the int 1 for OnBtnClickSetWeapon.
                args[i] = type == typeof(GameObject) ? FindAny(texts[i])
                    : type == typeof(string) ? texts[i] : Convert.ChangeType(texts[i], type, CultureInfo.InvariantCulture);
            }
            try
            {
                var result = method.Invoke(component, args);
                if (method.ReturnType != typeof(void)) Console.WriteLine(methodName + ": " + result);
            }
            catch (TargetInvocationException e)
            {
                // An exception thrown inside the called method is unwrapped and logged, and the
                // command still ends with this component.
                Debug.LogException(e.InnerException);
            }
            return;
        }
        Console.WriteLine("no method " + methodName + " on " + name);
    }

    static GameObject FindAny(string name)
    {
        // Searches every root and all of its descendants, inactive ones included, and returns the
        // first exact name match, or null.
        return SceneManager.GetActiveScene().GetRootGameObjects()
            .SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject)
            .FirstOrDefault(g => g.name == name);
    }

    /// <summary>
    /// Each line shows the object's name indented two spaces per level, its Text in quotes and its
    /// Image fill to two decimals. Inactive children and their subtrees are skipped.
    /// </summary>
    static void Print(GameObject go, string indent)
    {
        var line = new StringBuilder(indent + go.name);
        var text = go.GetComponent<Text>();
        if (text) line.Append(" \"" + text.text + "\"");
        var image = go.GetComponent<Image>();
        if (image) line.Append(" fill " + image.fillAmount.ToString("0.00"));
        Console.WriteLine(line);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            var child = go.transform.GetChild(i).gameObject;
            if (child.activeSelf) Print(child, indent + "  ");
        }
    }
}
