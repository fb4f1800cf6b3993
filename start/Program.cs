// The start: opens a scene that Scenes builds and plays it on commands read from standard input, one a
// line, printing the screen as text after each. Time passes only inside a command.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Do turns each line into work on the engine: keys put into Engine.held for a number of frames,
/// typed characters for one frame, a reflected method call followed by one frame, or a dropdown
/// value set with no frame at all. Screen reads only active objects that are not destroyed, so it
/// shows what Engine.Objects holds after the last frame run. A failed or unknown command prints a
/// message with the usage instead of the screen. Input stops being read once Engine.quit is set, as
/// Application.Quit does.
/// </summary>
public static class Program
{
    const string usage = "commands: wait S | hold KEYS S (KEYS like D or W+LeftShift) | type TEXT | click NAME METHOD | select NAME N";

    public static void Main(string[] args)
    {
        // Invariant culture makes parsing and the 0.0 formats use a dot whatever the machine's
        // locale, so "wait 0.5" means half a second everywhere.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // With no argument, scene 0 opens; an argument that is not a number throws here, before
        // anything runs.
        Scenes.Open(args.Length > 0 ? int.Parse(args[0]) : 0);
        Console.WriteLine(Screen());
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine(Do(line) ?? Screen());
            }
        }
    }

    // Carries out one command; returns a message when it cannot.
    public static string Do(string line)
    {
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            // Main skips blank lines, so word[0] always exists; a missing second or third word
            // throws IndexOutOfRangeException, which the catch below turns into a message.
            switch (word[0])
            {
                case "wait":
                    Run(word[1]);
                    break;
                case "hold":
                    // Key names must match KeyCode members exactly, since Enum.Parse<T> is
                    // case-sensitive here; the keys stay down only for this one command.
                    Engine.held.UnionWith(word[1].Split('+').Select(Enum.Parse<KeyCode>));
                    Run(word[2]);
                    Engine.held.Clear();
                    break;
                case "type":
                    Engine.Frame(word[1]);
                    break;
                case "click":
                    // The first component with a public method of that name gets the call, with no
                    // arguments; GetMethod finds only public methods.
                    var button = Find(word[1]).GetComponents<MonoBehaviour>().First(c => c.GetType().GetMethod(word[2]) != null);
                    button.GetType().GetMethod(word[2]).Invoke(button, null);
                    Engine.Frame();
                    break;
                case "select":
                    // No frame runs, so the change shows only through later frames or the next
                    // screen.
                    Find(word[1]).GetComponent<TMP_Dropdown>().value = int.Parse(word[2]);
                    break;
                default:
                    return usage;
            }
        }
        catch (Exception e)
        {
            // A hold can fail after its keys were added, for example on bad seconds, so the keys
            // are released here too.
            Engine.held.Clear();
            return $"cannot do '{line}': {e.Message}\n{usage}";
        }
        return null;
    }

    static void Run(string seconds)
    {
        // Seconds become whole frames of Engine.step: "wait 1" runs 60 frames, and "wait 0.01" is
        // 0.6 frames, which rounds to 1; the loop also stops early on quit.
        for (int n = (int)Math.Round(float.Parse(seconds, CultureInfo.InvariantCulture) / Engine.step); n > 0 && !Engine.quit; n--)
        {
            Engine.Frame();
        }
    }

    static GameObject Find(string name) =>
        Engine.Objects.LastOrDefault(g => g.name == name && g.activeInHierarchy) ?? throw new ArgumentException($"no active object {name}");

    static string At(GameObject g) => $"({g.transform.position.x:0.0}, {g.transform.position.y:0.0})";

    // How many objects have the tag, and where the one nearest to the player is.
    static string Nearest(System.Collections.Generic.List<GameObject> shown, string tag, GameObject player)
    {
        Vector3 p = player.transform.position;
        // Squared distance orders the objects the same way as true distance, so no square root is
        // taken.
        var near = shown.Where(g => g.CompareTag(tag)).OrderBy(g => Math.Pow(g.transform.position.x - p.x, 2) + Math.Pow(g.transform.position.y - p.y, 2)).ToList();
        return near.Count == 0 ? "0" : $"{near.Count} (nearest at {At(near[0])})";
    }

    // What the screen would show, as text.
    public static string Screen()
    {
        var shown = Engine.Objects.Where(g => g.activeInHierarchy).ToList();
        var s = new StringBuilder($"scene {Engine.scene}  time x{Time.timeScale:0.##}");
        var player = shown.FirstOrDefault(g => g.name == "Player");
        if (player is not null)
        {
            s.Append($"  player {At(player)}{(player.CompareTag("Player") ? "" : " untagged")}  camera {At(shown.First(g => g.name == "Main Camera"))}");
            s.Append($"  items {Nearest(shown, "Item", player)}  enemies {Nearest(shown, "Enemy", player)}");
        }
        s.Append("\npanels: " + string.Join(", ", Scenes.panels.Where(n => shown.Any(g => g.name == n))));
        foreach (var g in shown)
        {
            var size = g.transform.lossyScale.x;
            var text = g.GetComponent<TMP_Text>();
            var bar = g.GetComponent<Scrollbar>();
            var dropdown = g.GetComponent<TMP_Dropdown>();
            if (text is not null)
            {
                s.Append($"\n{g.name}: {text.text.Replace("\n", " / ")}{(size != 1 ? $"  (size {size:0.00})" : "")}");
            }
            else if (bar is not null)
            {
                // The bar has ten cells: a size of 0.34 rounds to 3, giving "###-------".
                s.Append($"\n{g.name}: [{new string('#', (int)Math.Round(bar.size * 10)).PadRight(10, '-')}] {bar.size:0.00}");
            }
            else if (dropdown is not null)
            {
                // SampleScene sets -1 on the placeholder dropdown, which prints as nothing chosen.
                s.Append($"\n{g.name}: {(dropdown.value < 0 ? "nothing chosen" : "option " + dropdown.value)}");
            }
            else if (g.GetComponent<Collider2D>() is not null && g.GetComponent<Rigidbody2D>() is null && !g.CompareTag("Item") && g.name != "Collector")
            {
                // The powers at work: aura, spikes, bombs, shield.
                s.Append($"\n{g.name} at {At(g)}  (size {size:0.0})");
            }
        }
        if (Engine.quit)
        {
            s.Append("\nthe game has quit");
        }
        return s.ToString();
    }
}
