// The start: plays the scene on commands typed one a line.
using System;
using System.Linq;
using UnityEngine;

Scene.Build();
string line;
while ((line = Console.ReadLine()) != null) {
    // The appended space makes Split always give two parts, so a bare command such as look gets an
    // empty argument.
    string[] words = (line.Trim() + " ").Split(' ', 2);
    string arg = words[1].Trim();
    // A click on a name Find misses, or a wait without a number, falls through to unknown.
    if (words[0] == "key")
        Engine.Keys(arg);
    else if (words[0] == "click" && Engine.Find(arg) is GameObject target)
        Engine.Click(target);
    else if (words[0] == "wait" && float.TryParse(arg, out float seconds))
        Engine.Run(seconds);
    else if (words[0] == "look")
        foreach (Transform t in Engine.Active<Transform>())
            Console.WriteLine(t.gameObject.name + " " + t.position);
    else
        Console.WriteLine("unknown: " + line);
    // Printed after every line, unknown ones included, from active objects only.
    Console.WriteLine($"time left {Game.GetInstance().timeRemaing:F1} | "
        + string.Join(" | ", Engine.Active<Player>().Select(p => $"{p.gameObject.name} {p.transform.position} {p.state}"))
        + " | missiles: " + string.Join(" ", Engine.Active<City>().Where(c => c.hasMissile).Select(c => c.gameObject.name)));
}
