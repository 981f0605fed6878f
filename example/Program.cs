// The engine host's part: builds the scene, runs frames of 1/60 s, turns the commands given into touches and
// buttons, and prints what a player would see and hear as it changes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

var shown = new Dictionary<object, string>();
Vector3 lastPos = Vector3.zero;
string lastSpeed = null;
int steady = 0, score = -2;
UnityEngine.Random.seed = 1;
Scene scene = Scene.Build();

void Print(string text) => Console.WriteLine($"[{Time.time,7:0.00}] {text}");

void Watch(object key, string name, string value)
{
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
		if (label != scene.game?.scoreUI || score - last > 1 || (int)Time.time != (int)(Time.time - Time.deltaTime))
			Watch(label, label.name.Replace("(Clone)", ""), label.gameObject.activeInHierarchy ? label.text : null);
	}
	AudioSource music = DORMEZOSingleton<DORMEZOBgMusicMng>.Instance.GetComponent<AudioSource>();
	Watch("music", "music", music.isPlaying ? music.clip.name : "stopped");
	Watch("time", "time scale", Time.timeScale.ToString());
	Watch("level", "level loaded", Application.loadedLevelName);
	if (scene.game == null)
		return;
	float x = scene.player.transform.localPosition.x;
	Watch("player", "player", !scene.player.gameObject.activeSelf ? "exploded" : x < 0 ? "left of the line" : x > 0 ? "right of the line" : "on the line");
	// The line's speed, to half a unit a second, once it has held for 5 frames.
	Vector3 pos = scene.game.transform.position;
	string speed = Time.deltaTime > 0 ? (Math.Round(Vector3.Distance(pos, lastPos) / Time.deltaTime * 2) / 2).ToString("0.0") : lastSpeed;
	steady = speed == lastSpeed ? steady + 1 : 0;
	if (steady == 5)
		Watch("speed", "line speed", speed);
	(lastPos, lastSpeed) = (pos, speed);
}

void Frames(double seconds)
{
	for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
	{
		Engine.Step();
		Report();
	}
}

void Hold(float x, double seconds)
{
	Engine.Press(x);
	// NGUI sends OnPress to the tutorial step under the touch.
	foreach (UIWidget step in scene.tutorial.steps.Where(s => s.gameObject.activeInHierarchy))
		step.SendMessage("OnPress", true);
	Frames(seconds);
	Engine.Release();
}

void Button(ShowableWindow panel, Action onClick)
{
	if (panel != null && panel.gameObject.activeInHierarchy)
		onClick();
	else
		Print("that button is not on the screen");
}

Frames(0);
foreach (string command in args)
{
	Print("> " + command);
	string[] words = command.Split(':');
	double seconds = words.Length > 1 ? double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
	if (words[0] == "tap" || words[0] == "right")
		Hold(Screen.width * 0.75f, seconds);
	else if (words[0] == "left")
		Hold(Screen.width * 0.25f, seconds);
	else if (words[0] == "none")
		Frames(seconds);
	else if (words[0] == "pause")
		scene.pause.Show();
	else if (words[0] == "resume")
		scene.pause.Hide();
	else if (words[0] == "background")
		new[] { true, false }.ToList().ForEach(Engine.SendPause);
	else if (words[0] == "continue")
		Button(scene.continuePanel, scene.continuePanel.OnContinue);
	else if (words[0] == "home")
		Button(scene.endPanel, scene.game.OnHome);
	else
		Console.WriteLine("commands: tap, left:S, right:S, none:S, pause, resume, background, continue, home");
	Report();
}
SinglePlayerModel record = DORMEZOSingleton<SinglePlayerModel>.Instance;
Console.WriteLine($"record: best score {record.HighScore}, credits {record.Credits}, tutorial done {record.DidTutorial}");
