//the start: does Unity's part, builds the scenes, runs the frames and turns the typed commands
//of ../shared/JOBS.md into clicks, keys and the cars' motion
using System;
using UnityEngine;

/// <summary>
/// Main: brings up the menu, answers each typed command until input ends, then prints the saved
/// results. The best-time key carries the stage, so stage 2 reads BestTime2.
/// </summary>
public static class Program {

	public static void Main() {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) Console.Write(Run(line));
		foreach (string key in new[] { "Outcome", "Position", "Time", "BestTime" + PlayerPrefs.GetInt("Stage") })
			Console.WriteLine(key + " " + PlayerPrefs.GetInt(key));
	}

	//registers the scenes' builders and loads the menu
	public static void Start() {
		Engine.levels["MenuScene"] = MenuScene;
		Engine.levels["GameScene"] = GameScene;
		Application.LoadLevel("MenuScene");
		// LoadLevel only records the name, so this one 0.1 s frame is what builds the menu and
		// runs its scripts' Start.
		Engine.Frame(0.1f);
	}

	/// <summary>
	/// w[1] names the target object for click and pass. Only wait returns text; every other
	/// command, and any unknown one, returns an empty string.
	/// </summary>
	public static string Run(string line) {
		string[] w = line.Split(' ');
		GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
		switch (w[0]) {
			case "click":
				// Find skips inactive objects, so a click on a hidden button is silently dropped.
				if (go) go.SendMessage("OnClick", null);
				break;
			case "key":
				Engine.Press(Enum.Parse<KeyCode>(w[1]));
				break;
			case "drive":
				Car car = GameObject.Find("Player").GetComponent<Car>();
				// Only the z speed is set, and only while the car is not paused, so a drive during
				// the countdown or the pause menu has no effect.
				if (!car.paused) car.rigidbody.velocity = new Vector3(0, 0, float.Parse(w[1]));
				break;
			case "pass":
				Animation anim = go ? go.GetComponent<Animation>() : null;
				// An enemy counts as racing while its Animation is enabled, the player while its
				// Car is not paused. "pass Enemy2 1" hands Checkpoint1's Collider to every
				// component's OnTriggerEnter.
				if (go && (anim ? anim.enabled : !go.GetComponent<Car>().paused))
					go.SendMessage("OnTriggerEnter", GameObject.Find("Checkpoint" + w[2]).GetComponent<Collider>());
				break;
			case "wait":
				// Each 0.1 s of waiting is one frame: "wait 1.2" runs 12 frames and "wait 0.1"
				// runs one.
				for (int i = 0; i < Math.Round(float.Parse(w[1]) * 10); i++) Engine.Frame(0.1f);
				string state = Application.loadedLevelName;
				// Outside the race only the scene name is returned, for example "MenuScene\n".
				if (state != "GameScene") return state + "\n";
				foreach (string label in new[] { "Speed", "Time", "Time2", "Standing", "SoundSwitch" })
					state += " " + label + "=" + GameObject.Find(label).GetComponent<UILabel>().text;
				return state + " PauseMenu=" + (GameObject.Find("PauseMenu") ? "shown" : "hidden") + "\n";
		}
		return "";
	}

	/// <summary>
	/// The object joins the scene when constructed; each component's Awake runs as it is added, in
	/// the order given.
	/// </summary>
	static GameObject Make(string name, params Type[] components) {
		GameObject go = new GameObject(name);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Engine.Frame calls these builders after clearing the scene, so every object is made fresh on
	/// each load.
	/// </summary>
	static void MenuScene() {
		Make("MenuHandler", typeof(MenuHandler));
		foreach (string button in new[] { "Race", "TimeTrial", "Stage1", "Stage2", "Stage3" }) Make(button, typeof(ButtonHandler));
	}

	static void GameScene() {
		Make("MenuHandler", typeof(InGameGUIHandler));
		ScoreAndMusicManager music = Make("ScoreAndMusicManager", typeof(AudioSource), typeof(ScoreAndMusicManager)).GetComponent<ScoreAndMusicManager>();
		//blank placeholder clips
		music.stageMusic = new[] { new AudioClip { name = "Stage1Music" }, new AudioClip { name = "Stage2Music" }, new AudioClip { name = "Stage3Music" } };
		music.countDownSound = new AudioClip { name = "CountdownSound" };
		foreach (string name in new[] { "HUD0", "HUD1", "PauseMenu" }) Make(name);
		foreach (string label in new[] { "Speed", "Standing", "Standing2", "Time", "Time2" }) Make(label, typeof(UILabel));
		foreach (string button in new[] { "Pause", "Back", "Exit", "Reset" }) Make(button, typeof(ButtonHandler));
		Make("SoundSwitch", typeof(ButtonHandler), typeof(UILabel));
		for (int i = 0; i < 4; i++) {
			Make("Countdown" + i);
			GameObject light = Make("StartLight" + i, typeof(Renderer), typeof(Halo));
			// The lights start dark and unlit by their halo.
			light.renderer.enabled = false;
			light.GetComponent<Halo>().enabled = false;
		}
		// RacePositionHandler counts names from Checkpoint0 until one is missing, giving three, so
		// its next checkpoint cycles 1, 2, 0.
		for (int i = 0; i < 3; i++) Make("Checkpoint" + i, typeof(Collider));
		Make("Player", typeof(Rigidbody), typeof(Car), typeof(RacePositionHandler));
		for (int i = 1; i < 4; i++) {
			// Enemies are moved by an Animation rather than a Rigidbody, which is why Run checks
			// them differently.
			Make("Enemy" + i, typeof(Animation), typeof(PauseAndAnimController), typeof(RacePositionHandler));
			Make("Enemy" + i + "_MinimapAvatar");
		}
		// PositionManager's Start looks up Enemy1 to Enemy3 and Player; it runs only after the
		// whole builder has finished, so they all exist.
		Make("MainCamera", typeof(PositionManager));
	}
}
