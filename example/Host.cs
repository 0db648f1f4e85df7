// The host: it plays the engine's part for the game's scripts. It builds the scenes in code (engine
// scenes are not written; sprites, clips and materials are bare objects), runs frames, and turns
// typed commands into what a player's driving and clicks would send.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
	public const float FrameSeconds = 0.02f;
	public string scene = "none";

	public static void Main()
	{
		var host = new Host();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(host.Do(line));
		}
	}

	public Host()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>Runs one command and answers with the status line, or with why it cannot.</summary>
	public string Do(string line)
	{
		var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float number = 0;
		bool numbered = word.Length == 2 && float.TryParse(word[1], out number) || word.Length == 3 && float.TryParse(word[2], out number);
		try
		{
			switch (word.FirstOrDefault())
			{
				case "pref" when word.Length == 2:
					return word[1] + "=" + PlayerPrefs.GetFloat(word[1]);
				case "pref" when word.Length == 3 && numbered && number == (int)number:
					PlayerPrefs.SetInt(word[1], (int)number);
					break;
				case "load" when word.Length == 2:
					SceneManager.LoadScene(word[1]);
					// The frame that loads it, then the new scene's first frame.
					Run(2 * FrameSeconds);
					break;
				case "wait" when word.Length == 2 && numbered && number >= 0:
					Run(number);
					break;
				case "stay" when word.Length == 3 && numbered:
					return Stay(word[1], number);
				case "hit" when word.Length == 2 && numbered && Bus() != null:
					Bus().SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0, 0, number) });
					break;
				case "click" when word.Length == 2 || word.Length == 3 && numbered:
					return Click(word[1], word.Length == 3 ? new object[] { number } : new object[0]);
				default:
					return "cannot use \"" + line + "\": the commands are pref KEY [INT], load SCENE, wait SECONDS, stay TAG SECONDS, hit SPEED (in MainScene), click NAME [NUMBER]";
			}
		}
		catch (Exception e)
		{
			e = (e as TargetInvocationException)?.InnerException ?? e;
			return "error: " + e.GetType().Name + ": " + e.Message;
		}
		return Status();
	}

	void Run(float seconds, Action physics = null)
	{
		for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0; i--)
		{
			var next = Engine.Frame(FrameSeconds, physics);
			if (next != null)
			{
				Build(next);
			}
		}
	}

	string Stay(string tag, float seconds)
	{
		var bus = Bus();
		var target = bus == null ? null : Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().Where(c => c.gameObject.CompareTag(tag))
			.OrderBy(c => Vector3.Distance(c.transform.position, bus.transform.position)).FirstOrDefault();
		if (target == null)
		{
			return "cannot stay: no bus, or no active object tagged " + tag;
		}
		bus.transform.position = target.transform.position;
		for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0 && target.gameObject.activeInHierarchy; i--)
		{
			Run(FrameSeconds, () => bus.SendMessage("OnTriggerStay", target));
		}
		bus.SendMessage("OnTriggerExit", target);
		return Status();
	}

	// A button or slider of the level's UI (GamePlay) or of the garage (ChangeColor).
	string Click(string name, object[] args)
	{
		foreach (var type in new[] { typeof(GamePlay), typeof(ChangeColor) })
		{
			var method = type.GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
			var script = Object.FindObjectOfType(type);
			if (method != null && script != null && method.GetParameters().Length == args.Length)
			{
				method.Invoke(script, args);
				return Status();
			}
		}
		return "cannot click: no button calls " + name + (args.Length == 0 ? "" : " with a number") + " in this scene";
	}

	// The level's GamePlay, once it is awake in the loaded scene.
	static GamePlay Game()
	{
		var game = (GamePlay)Object.FindObjectOfType(typeof(GamePlay));
		return game != null && game == GamePlay.ins ? game : null;
	}

	static GameObject Bus()
	{
		var game = Game();
		return game == null ? null : game.bus[game.busIndex];
	}

	// The fields of a script that hold a T, or an array of them, by name.
	static IEnumerable<(string name, T value)> Fields<T>(object script) where T : class
	{
		foreach (var field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
		{
			if (field.GetValue(script) is T value)
			{
				yield return (field.Name, value);
			}
			else if (field.GetValue(script) is T[] values)
			{
				for (int i = 0; i < values.Length; i++)
				{
					yield return (field.Name + "[" + i + "]", values[i]);
				}
			}
		}
	}

	public string Status()
	{
		var status = new List<string> { "scene=" + scene, "timeScale=" + Time.timeScale, "Money=" + PlayerPrefs.GetInt("Money"), "listener=" + AudioListener.volume };
		var game = Game();
		if (game != null)
		{
			var mission = game._Missions[game.levelNo - 1];
			var bus = game.bus[game.busIndex];
			var busController = bus.GetComponent<BusController>();
			var music = game.GetComponent<AudioSource>();
			var scripts = new object[] { game, busController };
			status.Add("timeLeft=" + mission.myTimer.ToString("0.00"));
			status.Add("typed=" + game.instruction_txt.text.Length + "/" + mission.instruction.Length);
			status.AddRange(Fields<Text>(game).Where(f => f.value != game.instruction_txt && f.value.text != "").Select(f => f.name + "=" + f.value.text));
			status.AddRange(scripts.SelectMany(Fields<Image>).Select(f => f.name + "=" + f.value.fillAmount.ToString("0.000")));
			var fuelColor = busController.fuel_bar.color;
			status.Add("fuelColor=" + (fuelColor.Equals(Color.green) ? "green" : fuelColor.Equals(Color.red) ? "red" : fuelColor.ToString()));
			status.Add("engine=" + (bus.GetComponent<RCC_CarControllerV3>().engineRunning ? "on" : "off"));
			status.Add("constraints=" + bus.GetComponent<Rigidbody>().constraints);
			status.Add("bus=" + bus.transform.position);
			status.Add("arrow=" + busController.dirctionalArrow.transform.rotation.y.ToString("0"));
			status.Add("volIcon=" + game.volumeBtn.GetComponent<Image>().sprite);
			status.Add("music=" + (music.enabled && music.isPlaying ? music.volume.ToString() : "off"));
			status.Add("horn=" + (game.Horn.isPlaying ? "on" : "off"));
			status.Add("accelerometer=" + RCC_Settings.Instance.useAccelerometerForSteering);
			status.Add("steeringWheel=" + RCC_Settings.Instance.useSteeringWheelForSteering);
			var points = new[] { mission.pickPoint, mission.dropPoint }.Where(p => p != null).Select(p => p.gameObject);
			status.Add("mission=" + string.Join(",", mission.passangers.Concat(mission.checkPoints).Concat(points).Where(o => o.activeSelf)));
			status.Add("active=" + string.Join(",", scripts.SelectMany(Fields<GameObject>).Where(f => f.value.activeSelf).Select(f => f.name)));
			status.Add("interactable=" + string.Join(",", Fields<Button>(game).Where(f => f.value.interactable).Select(f => f.name)));
		}
		var paint = (ChangeColor)Object.FindObjectOfType(typeof(ChangeColor));
		if (paint != null)
		{
			var inApp = paint.GetComponent<InAppPurchase>();
			var car = paint.CarSelected.ToString();
			status.Add("CarSelected=" + car);
			status.Add("paint=" + paint.Mat[paint.CarSelected].GetColor("_Color"));
			status.Add("saved=" + new Color(PlayerPrefs.GetFloat(car + "RedMat"), PlayerPrefs.GetFloat(car + "GreenMat"), PlayerPrefs.GetFloat(car + "BlueMat")));
			status.Add("camTurns=" + inApp.isCamRotate);
			status.Add("camYaw=" + inApp.garageCamera.rotation.y.ToString("0.0"));
		}
		return string.Join(" ", status);
	}

	void Build(string name)
	{
		scene = name;
		if (name == "MainScene")
		{
			BuildMainScene();
		}
		else if (name == "Garage")
		{
			BuildGarage();
		}
	}

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true, string tag = "Untagged")
	{
		var made = new GameObject(name) { tag = tag };
		made.transform.SetParent(parent);
		made.transform.position = new Vector3(x, y, z);
		made.SetActive(active);
		return made;
	}

	static GameObject Trigger(string name, Transform parent, float x, float z, string tag, bool active = false)
	{
		var trigger = Make(name, parent, x, 0, z, active, tag);
		trigger.AddComponent<Collider>();
		return trigger;
	}

	static GameObject Passenger(string name, Transform parent, float x, float z)
	{
		var passenger = Make(name, parent, x, 0, z, false);
		passenger.AddComponent<NavMeshAgent>();
		passenger.AddComponent<Animator>();
		return passenger;
	}

	// The level: two missions (1 PassangerTransport, 2 CheckPoint), two buses, two fuel stations
	// far apart (each near one mission's start) and the UI that GamePlay and BusController take.
	static void BuildMainScene()
	{
		// GamePlay's object comes first, so its Update runs before the bus's and the low-fuel turn
		// of the arrow to a station is the one that stands at the end of a frame.
		var game = Make("GamePlay").AddComponent<GamePlay>();
		game.gameObject.AddComponent<AudioSource>().volume = 0.6f;
		foreach (var field in typeof(GamePlay).GetFields())
		{
			if (field.FieldType == typeof(Text))
			{
				field.SetValue(game, Make(field.Name).AddComponent<Text>());
			}
			else if (field.FieldType == typeof(GameObject))
			{
				field.SetValue(game, Make(field.Name, active: field.Name == "busStart_btn"));
			}
		}
		game.instruction_txt.gameObject.AddComponent<AudioSource>();
		game.loadingBar_img = Make("loadingBar_img", active: false).AddComponent<Image>();
		game.volumeBtn = Make("volumeBtn").AddComponent<Button>();
		game.volumeBtn.gameObject.AddComponent<Image>();
		game.volImg = new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } };
		game.buttons = Make("buttons").AddComponent<Button>();
		game.steering = Make("steering").AddComponent<Button>();
		game.tracks = new[] { new AudioClip { name = "Track1" }, new AudioClip { name = "Track2" } };
		game.Horn = Make("Horn").AddComponent<AudioSource>();
		Make("LevelManger").AddComponent<LevelManger>();
		Make("Dashboard").AddComponent<RCC_DashboardInputs>();
		game.busCamera = Make("BusCamera", null, 0, 5, -10);
		game.busCamera.AddComponent<RCC_Camera>();
		var shake = game.busCamera.AddComponent<CameraShake>();
		shake.shakeDuration = 0.5f;
		shake.enabled = false;

		var level1 = Make("Mission1", active: false).transform;
		game._Missions[0] = new GamePlay.Missions
		{
			missionType = GamePlay.MissionType.PassangerTransport,
			levelToActivate = level1.gameObject,
			busPosition = Make("BusPosition1", level1).transform,
			pickPoint = Trigger("PickPoint", level1, 20, 60, "PickPoint").transform,
			dropPoint = Trigger("DropPoint", level1, -60, 300, "DropPoint").transform,
			passangers = new[] { Passenger("Passenger1", level1, 14, 60), Passenger("Passenger2", level1, 26, 62), Passenger("Passenger3", level1, 20, 66) },
			checkPoints = new GameObject[0],
			myTimer = 180,
			instruction = "Drive to the bus stop, pick up the passengers and take them to their stop."
		};
		var level2 = Make("Mission2", active: false).transform;
		Trigger("dummyClockCheckPoint", level2, 120, 100, "dummyClockCheckPoint", true);
		game._Missions[1] = new GamePlay.Missions
		{
			missionType = GamePlay.MissionType.CheckPoint,
			levelToActivate = level2.gameObject,
			busPosition = Make("BusPosition2", level2, 100).transform,
			passangers = new GameObject[0],
			checkPoints = new[] { Trigger("CheckPoint1", level2, 80, 50, "CheckPoint"), Trigger("CheckPoint2", level2, 130, 100, "ClockCheckPoint"), Trigger("CheckPoint3", level2, 100, 150, "CheckPoint") },
			myTimer = 90,
			instruction = "Drive through the three checkpoints in order before the time runs out."
		};

		var station1 = Trigger("FuelStation1", null, -30, 0, "StationPoint", true).transform;
		var station2 = Trigger("FuelStation2", null, 130, 0, "StationPoint", true).transform;
		var fuelBar = Make("fuel_bar").AddComponent<Image>();
		var damageBar = Make("damage_bar").AddComponent<Image>();
		var fuelCane = Make("fuelCane_img", active: false).AddComponent<Image>();
		var outOfFuel = Make("outOfFuel_pnl", active: false);
		var warning = Make("outOfFuelWarrning_pnl", active: false);
		warning.AddComponent<AudioSource>();
		var damageHint = Make("gamage_hint", active: false);
		var stars = Make("LevelUpStars", active: false);
		game.bus = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			var bus = Make("Bus" + i, active: false);
			var t = bus.transform;
			bus.AddComponent<Rigidbody>();
			bus.AddComponent<AudioSource>();
			bus.AddComponent<RCC_CarControllerV3>();
			var busController = bus.AddComponent<BusController>();
			busController.door1 = Make("Door1", t, -2, 0, 1);
			busController.door1.AddComponent<Animator>();
			busController.door2 = Make("Door2", t, 2, 0, 1);
			busController.door2.AddComponent<Animator>();
			busController.sitPositionDoor1 = Make("SeatDoor1", t, -2, 0, 1).transform;
			busController.sitPositionDoor2 = Make("SeatDoor2", t, 2, 0, 1).transform;
			busController.passangerDesPoint1 = Make("PassengerDestination1", t, -10, 0, 1).transform;
			busController.PassangerDesPoint2 = Make("PassengerDestination2", t, 10, 0, 1).transform;
			busController.charactersParent = Make("Characters", t).transform;
			busController.dirctionalArrow = Make("Arrow", t, 0, 4, 0, false);
			busController.actionCamera = Make("ActionCamera", t, 0, 6, -12, false);
			busController.actionCamLerpPositions = new[] { Make("LerpPoint1", t, -10, 6, -10).transform, Make("LerpPoint2", t, 10, 6, 10).transform };
			busController.fuelStationPoint1 = station1;
			busController.fuelStationPoint2 = station2;
			busController.fuel_bar = fuelBar;
			busController.damage_bar = damageBar;
			busController.fuelCane_img = fuelCane;
			busController.outOfFuel_pnl = outOfFuel;
			busController.outOfFuelWarrning_pnl = warning;
			busController.gamage_hint = damageHint;
			busController.LevelUpStars = stars;
			game.bus[i] = bus;
		}
	}

	// The paint screen: InAppPurchase and ChangeColor on one object, a white Material a bus and the camera.
	static void BuildGarage()
	{
		var garage = Make("Garage");
		var inApp = garage.AddComponent<InAppPurchase>();
		var paint = garage.AddComponent<ChangeColor>();
		inApp.garageCamera = Make("GarageCamera", null, 0, 3, -8).transform;
		paint.Mat = new[] { new Material { name = "Bus0Body" }, new Material { name = "Bus1Body" } };
		foreach (var body in paint.Mat)
		{
			body.SetColor("_Color", new Color(1, 1, 1));
		}
	}
}
