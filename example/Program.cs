// The engine host: runs the scene, turns the commands into touches and buttons, prints what a player sees and hears.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Last printed text per key. A key never seen reads null, so something hidden from the start is
// never announced as hidden.
var shown = new Dictionary<object, string>();
Vector3 lastPos = Vector3.zero;
string lastSpeed = null;
// score starts at -2 so the first score read counts as a jump and prints at once: a reading of 0
// gives 0 - (-2) = 2, which is more than 1.
int steady = 0, score = -2;
// A fixed seed makes the random segments and collidables, and so the printed run, repeat.
UnityEngine.Random.seed = 1;
Scene scene = Scene.Build();

void Print(string text) => Console.WriteLine($"[{Time.time,7:0.00}] {text}");

void Watch(string name, string value, object key = null)
{
	key ??= name;
	if (value != shown.GetValueOrDefault(key))
		Print(value == null ? name + " hidden" : name + ": " + value);
	shown[key] = value;
}

void Report()
{
	Engine.reports.ForEach(Print);
	Engine.reports.Clear();
	foreach (UILabel label in Engine.Find<UILabel>())
	{
		// The score ticks 8 times a second: it is printed once a second, and at once when it jumps.
		int last = score;
		if (label.name == "score")
			score = int.Parse(label.text);
		// Labels other than the score always go to Watch. The score goes only on a jump of more
		// than 1, or when the whole second changes: at 3.01 s with 1/60 s frames, (int)3.01 = 3
		// differs from (int)2.993 = 2.
		if (label != scene.game?.scoreUI || score - last > 1 || (int)Time.time != (int)(Time.time - Time.deltaTime))
			Watch(label.name.Replace("(Clone)", ""), label.gameObject.activeInHierarchy ? label.text : null, label);
	}
	AudioSource music = DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.GetComponent<AudioSource>();
	Watch("music", music.isPlaying ? music.clip.name : "stopped");
	Watch("time scale", Time.timeScale.ToString());
	Watch("level loaded", Application.loadedLevelName);
	if (scene.game == null)
		return;
	float x = scene.player.transform.localPosition.x;
	Watch("player", !scene.player.gameObject.activeSelf ? "exploded" : x < 0 ? "left of the line" : x > 0 ? "right of the line" : "on the line");
	// The line's speed, to half a unit a second, once it has held for 5 frames.
	Vector3 pos = scene.game.transform.position;
	// Distance over frame time, rounded to a half: 0.058 units in 1/60 s is 3.48, doubled 6.96,
	// rounded 7, halved 3.5. A zero frame time keeps the last reading.
	string speed = Time.deltaTime > 0 ? (Math.Round(Vector3.Distance(pos, lastPos) / Time.deltaTime * 2) / 2).ToString("0.0") : lastSpeed;
	steady = speed == lastSpeed ? steady + 1 : 0;
	// Equal to 5, not at least 5, so a speed is sent once as it settles.
	if (steady == 5)
		Watch("line speed", speed);
	(lastPos, lastSpeed) = (pos, speed);
}

Scene.Run(0, Report);
foreach (string command in args)
{
	Print("> " + command);
	string[] words = command.Split(':');
	// A command reads name:seconds, so right:1.5 holds the right side for 90 frames. Without
	// seconds it is 0, which Run still turns into one frame.
	double seconds = words.Length > 1 ? double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
	if (words[0] == "tap" || words[0] == "right" || words[0] == "left")
		scene.Hold(words[0] != "left", seconds, Report);
	else if (words[0] == "none")
		Scene.Run(seconds, Report);
	else if (words[0] == "pause")
		scene.pause.Show();
	else if (words[0] == "resume")
		scene.pause.Hide();
	else if (words[0] == "background")
		new[] { true, false }.ToList().ForEach(Engine.SendPause);
	else if (words[0] == "continue" && scene.continuePanel.gameObject.activeSelf)
		scene.continuePanel.OnContinue();
	else if (words[0] == "home" && scene.endPanel?.gameObject.activeSelf == true)
		scene.game.OnHome();
	else
		Print("not a command, or that button is not on the screen");
	Report();
}
SinglePlayerModel record = DORMEZOSingleton<SinglePlayerModel>.Instance;
Console.WriteLine($"record: best score {record.HighScore}, credits {record.Credits}, tutorial done {record.DidTutorial}");
