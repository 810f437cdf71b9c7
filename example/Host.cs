/*
 * Builds and drives a headless bus-parking level. Start installs a configuration with a select
 * screen and ten levels in group City, hooks Load as the engine's scene-building callback, loads
 * the named level and runs one 0.1-second frame. Load either records a non-level scene in other
 * and builds nothing, or wires a level's objects and keeps them in parking, play and traffic,
 * which Drive, Status and frozen read afterwards. Wait advances game time in 0.1-second frames.
 * Drive stands in for the player's steering, and Status prints one line of what the screen shows.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MadLevelManager;

/// <summary>
/// Plays the engine's and the editor's part: the level configuration, a level's scene wired as the
/// inspector would wire it, the frames and the player's moves.
/// </summary>
public static class Host {

	/// <summary>
	/// Load sets these each time it builds a level scene. When a non-level scene loads, they keep
	/// pointing at the previous level's objects.
	/// </summary>
	public static Parking parking;
	public static gameplay play;
	public static NavMeshAgent traffic;
	/// <summary>The scene loaded when it is not a level (mainmenu, Level Select), else null.</summary>
	public static string other;

	public static void Start(string level) {
		var config = new MadLevelConfiguration();
		config.groups.Add(new MadLevelConfiguration.Group { id = 1, name = "City" });
		config.levels.Add(new MadLevelConfiguration.Level { name = "Level Select", type = MadLevel.Type.Other, groupId = 1 });
		for (int i = 1; i <= 10; i++)
			config.levels.Add(new MadLevelConfiguration.Level { name = "Level " + i, type = MadLevel.Type.Level, groupId = 1, order = i, arguments = "L" + i });
		MadLevel.activeConfiguration = config;
		// This must be set before loading, because LoadLevelByName goes through
		// Application.LoadLevel, which calls this hook within the same call to build the scene.
		Application.levelLoaded = Load;
		MadLevel.LoadLevelByName(level);
		// One frame lets every live script run Start before the caller inspects the scene.
		Wait(0.1f);
	}

	static void Load(string scene) {
		var level = MadLevel.activeConfiguration.FindLevelByName(scene);
		// A name with no configuration entry, such as mainmenu, counts as another scene, as does
		// an entry of type Other, such as Level Select.
		other = level != null && level.type == MadLevel.Type.Level ? null : scene;
		if (other != null) return;

		var bus = Make("Bus", 0, 0);
		bus.AddComponent<Rigidbody>();
		parking = bus.AddComponent<Parking>();
		parking.Bus = bus;
		parking.mainCam = new GameObject("Bus Camera");
		parking.cameraParking = new GameObject("Parking Camera");
		parking.ParkingsArea = new GameObject[6];
		for (int j = 0; j < 6; j++) {
			// Stops lie on the z axis at 30, 60 … 180, in the array order that Drive searches.
			parking.ParkingsArea[j] = Make("Stop " + j, 0, 30 * (j + 1));
			parking.ParkingsArea[j].tag = "Park";
		}
		parking.pickpassengers = new GameObject[3];
		parking.DropPasenger = new GameObject[3];
		for (int i = 0; i < 3; i++) {
			// Pickup i stands beside the even stop at z = 60i + 30 and walks toward the bus.
			// Drop-off i stands beside the odd stop at z = 60i + 60 and walks to a spot 8 units
			// out. For example, i = 0 gives a pickup at (4, 0, 30) next to Stop 0 and a drop-off
			// at (1, 0, 60) next to Stop 1.
			parking.pickpassengers[i] = Passenger("Pickup " + i, 4, 60 * i + 30, bus.transform);
			parking.DropPasenger[i] = Passenger("Drop-off " + i, 1, 60 * i + 60, Make("Spot " + i, 8, 60 * i + 60).transform);
		}
		traffic = Make("Traffic", -10, 0).AddComponent<NavMeshAgent>();
		traffic.gameObject.AddComponent<Follow>().m_Target = bus.transform;

		var game = new GameObject("Gameplay");
		// The music source shares the Gameplay object with gameplay, so GetComponent on play finds
		// it.
		game.AddComponent<AudioSource>().clip = new AudioClip { name = "music" };
		play = game.AddComponent<gameplay>();
		play.sound_touch = new AudioClip { name = "touch" };
		play.txtscore = UI<Text>("Score");
		play.successScore = UI<Text>("Success Score");
		play.txtTime = UI<Text>("Time");
		play.success = UI<Canvas>("Success");
		play.failed = UI<Canvas>("Failed");
		play.paused = UI<Canvas>("Paused");
		play.ScoreAndTime = UI<Canvas>("Score And Time");
		// Entry 0 of both arrays is the bus and its camera; the two cars are empty objects.
		play.plyrCar = new[] { bus, new GameObject("Car 1"), new GameObject("Car 2") };
		play.plyrCamera = new[] { parking.mainCam, new GameObject("Car 1 Camera"), new GameObject("Car 2 Camera") };
	}

	static GameObject Make(string name, float x, float z) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, 0, z);
		return g;
	}

	static T UI<T>(string name) where T : Component, new() { return new GameObject(name).AddComponent<T>(); }

	/// <summary>A passenger walks to its target, then its own object leaves.</summary>
	static GameObject Passenger(string name, float x, float z, Transform target) {
		var p = Make(name, x, z);
		p.AddComponent<Animation>();
		var walk = p.AddComponent<DropPassenger>();
		walk.speed = 1.5f;
		walk.target = target;
		walk.dropfalse = p;
		return p;
	}

	/// <summary>
	/// Only the exact FreezeAll value counts as frozen, so a partial freeze reads as free.
	/// </summary>
	static bool frozen { get { return parking.Bus.rigidbody.constraints == RigidbodyConstraints.FreezeAll; } }

	public static void Wait(float seconds) {
		// Rounds to a whole number of frames: 2.3 s gives 23 frames and 0.04 s gives none. Each
		// frame's time is scaled by Time.timeScale, so at 0 frames still run but game time stays
		// put.
		for (int i = 0; i < Math.Round(seconds / 0.1f); i++) Engine.Frame(0.1f);
	}

	/// <summary>The bus moves onto the open stop and touches it.</summary>
	public static string Drive() {
		var bus = parking.Bus;
		// A frozen bus is checked first and is reported as frozen even when no stop is open.
		if (frozen) return "the bus is frozen and can't move";
		var stop = parking.ParkingsArea.FirstOrDefault(s => s.activeSelf);
		if (stop == null) return "no stop is open";
		bus.transform.position = stop.transform.position;
		// The bus is teleported and the collision is delivered by message, so every script on the
		// bus that has OnCollisionEnter receives the stop as if physics had hit it.
		bus.SendMessage("OnCollisionEnter", new Collision { gameObject = stop });
		return "the bus touches " + stop.name;
	}

	public static string Status() {
		if (other != null) return "scene " + other + " loaded";
		// Only these three canvases are listed; ScoreAndTime is never shown here.
		var screens = new[] { play.success, play.failed, play.paused }.Where(c => c.enabled).Select(c => c.gameObject.name);
		return string.Format("{0} ({1}) | time {2} | score {3} | stops {4} | pickups {5} | drop-offs {6} | bus {7} | screens {8} | timeScale {9}",
			MadLevel.currentLevelName, MadLevel.arguments, play.txtTime.text, play.txtscore.text, parking.levelScore,
			Shown(parking.pickpassengers), Shown(parking.DropPasenger),
			frozen ? "frozen" : "free",
			screens.Any() ? string.Join(", ", screens) : "none", Time.timeScale);
	}

	/// <summary>
	/// One character per passenger in array order, for example "o--" when only the first is active.
	/// </summary>
	static string Shown(GameObject[] passengers) { return string.Concat(passengers.Select(p => p.activeSelf ? "o" : "-")); }
}
