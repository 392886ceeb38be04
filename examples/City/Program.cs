// The program's start: does Unity's part for the career race scene "City". It builds the scene,
// sets it active and runs the frames; the player's car is driven along the road and crosses the
// goal line after four rivals. Every value printed comes from the scripts.
using System;
using System.Collections.Generic;
using UnityEngine;

Host.Reset();
var scene = CityScene.Build();
scene.Start();

var seen = new Dictionary<string, string>();
void Show()
{
    foreach (var field in new[] { "raceText", "timerText", "positionText", "timeBonusText", "drivePointText", "levelText", "expText", "moneyText", "unlockedText", "saveText" })
    {
        string now = scene.Shown(field);
        if (!string.IsNullOrEmpty(now) && (!seen.TryGetValue(field, out var before) || before != now) && !(field == "timerText" && Time.frameCount % 100 != 0))
        {
            Console.WriteLine($"{Time.time,6:F2}s  {field,-15} {now}");
        }
        seen[field] = now;
    }
}

Host.Frame();
Show();
Host.Run(5.1f);
Show();

var player = GameObject.FindWithTag("Player");
var goal = GameObject.FindWithTag("G");
var rivals = GameObject.FindGameObjectsWithTag("Enemy");
Console.WriteLine($"driving {player.name}; goal at x {goal.transform.position.x}");

// 45 m/s along the road, as the car's physics would move it.
int sent = 0;
while (Host.LoadedScene == null && Time.time < 39f)
{
    if (player.transform.position.x < goal.transform.position.x)
    {
        player.transform.position += new Vector3(45f * 0.02f, 0f, 0f);
    }
    else if (sent == 4)
    {
        player.SendMessage("OnTriggerEnter", goal.GetComponent<Collider>());
        sent++;
    }
    if (sent < 4 && player.transform.position.x > goal.transform.position.x - 100f)
    {
        rivals[sent].SendMessage("OnTriggerEnter", goal.GetComponent<Collider>());
        sent++;
    }
    Host.Frame();
    Show();
}

Console.WriteLine($"scene loaded: {Host.LoadedScene}");
foreach (var key in new[] { "LV", "EXP", "Money", "HPMax", "MET", "MBT", "HERPM", "MS", "Clear1", "Possible" })
{
    Console.WriteLine($"PlayerPrefs {key} = {(key == "EXP" || key.StartsWith("M") && key != "Money" || key == "HERPM" ? PlayerPrefs.GetFloat(key).ToString() : PlayerPrefs.GetInt(key).ToString())}");
}
