// The start: does the engine's part for one level. It builds the level in code as its scene would
// hold it, feeds the player's input from timed lines on standard input, steps 1/60 s frames and prints
// what the game logs and, once a second, what the HUD shows. Times count frames of 1/60 s, so a
// paused run still ends.
//   dotnet run --project example -- SECONDS < input
// Input lines: "TIME button NAME 0|1", "TIME axis NAME VALUE", "TIME key KEYCODE 0|1",
// "TIME mouse X Y", "TIME mousebutton N 0|1", "TIME joysticks NAME...", "TIME click NAME".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], Inv) : 30f;
        var script = new List<string[]>();
        if (Console.IsInputRedirected)
            for (string line; (line = Console.In.ReadLine()) != null;)
                if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) script.Add(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        script = script.OrderBy(s => float.Parse(s[0], Inv)).ToList();

        Engine.Reset();
        Level.Load();

        int next = 0, lastReport = -1;
        while (Now < seconds)
        {
            while (next < script.Count && float.Parse(script[next][0], Inv) <= Now + 1e-4f) Apply(script[next++]);
            Engine.Step();
            if ((int)Now != lastReport) { lastReport = (int)Now; Report(); }
            if (Application.loadedLevelName != "Omega") { Console.WriteLine("Level changed to " + Application.loadedLevelName); return 0; }
            if (Engine.QuitRequested) { Console.WriteLine("The game quit."); return 0; }
        }
        Report();
        Console.WriteLine("Time is up.");
        return 0;
    }

    /// <summary>The run's time: frames of 1/60 s, paused or not.</summary>
    static float Now { get { return Engine.FrameCount / 60f; } }

    static void Apply(string[] s)
    {
        float F(int i) { return float.Parse(s[i], Inv); }
        switch (s[1])
        {
            case "button": Input.SetButton(s[2], F(3) != 0f); break;
            case "axis": Input.SetAxis(s[2], F(3)); break;
            case "key": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), s[2]), F(3) != 0f); break;
            case "mouse": Input.mousePosition = new Vector3(F(2), F(3), 0f); break;
            case "mousebutton": Input.SetMouseButton((int)F(2), F(3) != 0f); break;
            case "joysticks": Input.SetJoystickNames(s.Skip(2).ToArray()); break;
            case "click": Click(GameObject.Find(s[2])); break;
            default: Console.WriteLine("Unknown input: " + string.Join(" ", s)); break;
        }
    }

    /// <summary>As NGUI does for a click: the enabled button on the object runs its onClick.</summary>
    static void Click(GameObject target)
    {
        UIButton button = target != null ? target.GetComponent<UIButton>() : null;
        if (button != null && button.enabled && button.isEnabled) EventDelegate.Execute(button.onClick);
    }

    static void Report()
    {
        GameObject player = GameObject.Find("PlayerRoot");
        HUDManager hud = HUDManager.Instance;
        string text = (hud != null && hud.ObjectiveText != null ? hud.ObjectiveText.GetComponent<UILabel>().text : null) ?? "";
        if (player == null)
        {
            Console.WriteLine(string.Format(Inv, "[{0,5:F1}s] player gone | objective: {1} | level: {2}", Now, text, Application.loadedLevelName));
            return;
        }
        var res = player.GetComponent<PlayerResources>();
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        string near = enemies.Length == 0 ? "" : string.Format(Inv, ", nearest {0:F0} away", enemies.Min(e => Vector3.Distance(e.transform.position, player.transform.position)));
        Vector3 p = player.transform.position;
        Console.WriteLine(string.Format(Inv, "[{0,5:F1}s] pos ({1:F0}, {2:F0}, {3:F0}) health {4}/{5} heat {6:P0} boost {7:P0} missiles {8} | enemies {11}{12} | objective: {9} | level: {10}",
            Now, p.x, p.y, p.z, player.GetComponent<Health>().GetCurrentHealth(), player.GetComponent<Health>().GetMaxHealth(),
            res.GetHeatPercentage(), res.GetBoostPercentage(), res.GetCurrentSecondaryAmmo(), text.Replace("\n", " "), Application.loadedLevelName, enemies.Length, near));
    }
}
