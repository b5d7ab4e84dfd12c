using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Does Unity's part for the multiplayer flight scene: builds the scene, starts the host (which
// spawns the player's aircraft), then runs one second of game time for each line of standard
// input with the keys it names held (letters W S A D Q E F V P Z X B; the word FIRE holds Fire2),
// and prints what the screen shows.
NetworkManagerFlight manager = FlightScene.Build();
manager.StartHost();

string line;
while ((line = Console.ReadLine()) != null)
{
    line = line.ToUpperInvariant();
    Input.keys.Clear();
    Input.buttons.Clear();
    if (line.Contains("FIRE"))
    {
        Input.buttons.Add("Fire2");
        line = line.Replace("FIRE", "");
    }
    foreach (char c in line)
    {
        if (Enum.TryParse(c.ToString(), out KeyCode key) && char.IsLetter(c))
        {
            Input.keys.Add(key);
        }
    }
    Engine.Run(1f);

    Transform aircraft = Array.Find(UnityEngine.Object.FindObjectsOfType<Aircraft>(), a => a.hasAuthority).transform;
    Vector3 attitude = aircraft.rotation.eulerAngles;
    Console.WriteLine($"--- {Time.time:f0} s, holding '{string.Join(" ", Input.keys.Select(k => k.ToString()).Concat(Input.buttons))}'");
    Console.WriteLine(GameObject.Find("DebugDisplay").GetComponent<Text>().text);
    Console.WriteLine($"View: pitch {Mathf.DeltaAngle(0f, attitude.x):f0}, roll {Mathf.DeltaAngle(0f, attitude.z):f0}, heading {attitude.y:f0}, flaps {-Mathf.DeltaAngle(0f, aircraft.Find("PortWing").Find("Flap").localEulerAngles.x):f0} deg, exhaust {(aircraft.Find("ExhaustL").GetComponent<ParticleSystem>().isPlaying ? "on" : "off")}");
    var needles = new List<string>();
    foreach (string name in new[] { "AltNeedle Mag2", "AltNeedle Mag3", "AltNeedle Mag4", "Compass Needle", "VertSpeed Needle" })
    {
        needles.Add($"{name} {GameObject.Find(name).transform.localEulerAngles.z:f0}");
    }
    Console.WriteLine("Gauges: " + string.Join(", ", needles));
}
