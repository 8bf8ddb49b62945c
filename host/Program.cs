// The start: plays the Unity player's part. Builds the scenes, runs one second of game time, then takes typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Sets the culture before any number is parsed or printed, builds the scenes, and runs one
    /// second so start-up work has happened. It then answers one line per command until quit or end
    /// of input, where ReadLine gives null.
    /// </summary>
    public static void Main(string[] args)
    {
        // The invariant culture makes "wait 0.5" parse, and numbers print, the same way on any
        // machine locale. The default-thread setting also covers threads created later.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start(args.Length > 0 ? args[0] : "playerprefs.txt");
        PlayerLoop.Run(1);
        Console.WriteLine("Line Puzzle Monster. Commands: tap X Y, press NAME, wait S, show, quit");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A run of spaces counts as one separator, and a blank line is skipped without a
            // reply.
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            Console.WriteLine(Command(w));
        }
    }

    public static string Command(string[] w)
    {
        switch (w[0])
        {
            case "tap":
                // x is the column and y the row, so "tap 3 7" reaches the cell at child index 37.
                // The reply depends on whether Click accepted the tap.
                if (w.Length == 3 && int.TryParse(w[1], out int x) && int.TryParse(w[2], out int y) && x >= 0 && x < 10 && y >= 0 && y < 10)
                    return PlayerLoop.Click(Cell(x, y).GetComponent<Button>()) ? "tapped " + x + " " + y : "the board takes no tap now";
                return "tap X Y: X and Y from 0 to 9";
            case "press":
                if (w.Length < 2) return "press NAME";
                // Names are compared with "(Clone)" removed. Among active objects with an enabled
                // Button, the last one in PlayerLoop.All order wins when several share a name.
                Button b = PlayerLoop.All().Where(go => go.activeInHierarchy && Plain(go.name) == w[1])
                    .Select(go => go.GetComponent<Button>()).LastOrDefault(bt => bt != null && bt.enabled);
                return b != null && PlayerLoop.Click(b) ? "pressed " + w[1] : "no active button " + w[1];
            case "wait":
                // The s >= 0 test also turns away "NaN", which TryParse accepts but which fails
                // every comparison.
                if (w.Length == 2 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) && s >= 0)
                {
                    PlayerLoop.Run(s);
                    return "waited " + s + " s";
                }
                return "wait S: seconds of game time";
            case "show":
                return Show();
            default:
                return "unknown command " + w[0];
        }
    }

    // The board cell at column x and row y, as GamePlay makes them under Board.
    public static GameObject Cell(int x, int y)
    {
        // Board is reached as UI's third child (index 2). Its 100 children are stored column by
        // column, so the cell is child x*10+y; for example, (4, 1) is child 41. First throws when
        // no object is named UI.
        return PlayerLoop.All().First(go => go.name == "UI").transform.GetChild(2).GetChild(x * 10 + y).gameObject;
    }

    public static string Show()
    {
        var sb = new StringBuilder();
        sb.AppendLine("board (. empty, N placed, N~ coming, * boss, 9:T bomb with T moves left):");
        for (int y = 0; y < 10; y++)
        {
            for (int x = 0; x < 10; x++)
            {
                sqrCtr c = Cell(x, y).GetComponent<sqrCtr>();
                // An id of 0 or less shows ".". Id 9 adds ":" and tiMe - 1, then "*" marks a boss
                // and "~" a cell not yet placed; for example, id 9 with tiMe 4, placed and no
                // boss, gives "9:3". PadLeft(6) keeps the columns aligned.
                string s = c.id <= 0 ? "." : c.id + (c.id == 9 ? ":" + (c.tiMe - 1) : "") + (c.Boss ? "*" : "") + (c.Exist ? "" : "~");
                sb.Append(s.PadLeft(6));
            }
            sb.AppendLine();
        }
        foreach (GameObject go in PlayerLoop.All())
        {
            Text t = go.GetComponent<Text>();
            if (t == null || !go.activeInHierarchy) continue;
            // A child named Text is labelled by its parent, as in "Play/Text". While walking
            // upward, the ancestor sitting directly under Overlay is put in front as the popup's
            // name.
            string label = Plain(go.name == "Text" ? go.transform.parent.name + "/Text" : go.name);
            Transform p = go.transform;
            for (; p.parent != null && p.parent.name != "Board"; p = p.parent)
                if (p.parent.name == "Overlay") label = Plain(p.name) + " > " + label;
            // A walk that stopped just below Board means a board cell's own text, which the grid
            // already shows, so it is skipped.
            if (p.parent != null) continue;
            sb.AppendLine(label + ": " + t.text.Replace("\n", " "));
        }
        // Board cells carry sqrCtr, which keeps them out of the button list.
        var buttons = PlayerLoop.All().Where(go => go.activeInHierarchy && go.GetComponent<Button>() != null && go.GetComponent<Button>().enabled
            && go.GetComponent<sqrCtr>() == null).Select(go => Plain(go.name));
        sb.AppendLine("buttons: " + string.Join(" ", buttons));
        AudioSource audio = AudioCtr.instance.audioSource;
        sb.AppendLine("music: " + (audio.isPlaying ? "playing" : "off") + ", last effect: " + (audio.lastOneShot?.name ?? "none"));
        GameObject overlay = PlayerLoop.All().First(go => go.name == "Overlay");
        // Lists every child of Overlay, active or not, through Transform's enumeration.
        if (overlay.activeInHierarchy) sb.AppendLine("popup: " + string.Join(" ", overlay.transform.Cast<Transform>().Select(t => Plain(t.name))));
        // UI2's fifth child (index 4) is read with activeSelf, its own flag only, so the hint can
        // be reported while UI2 itself is hidden.
        if (PlayerLoop.All().First(go => go.name == "UI2").transform.GetChild(4).gameObject.activeSelf) sb.AppendLine("hint: tap a ball, then an empty cell");
        return sb.ToString().TrimEnd();
    }

    static string Plain(string name)
    {
        return name.Replace("(Clone)", "");
    }
}
