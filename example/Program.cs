// The host: builds the MainMenu and GamePlay scenes in code, as the scene files would hold them, runs
// frames of 0.02 s and passes typed commands on as button clicks, waiting, driving and touches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// All host state is static, so a process runs one game at a time. The scene builders below set
/// Scene, Menu, Play and Canvas, and each keeps pointing at its last built object after another
/// scene loads.
/// </summary>
public static class Program
{
	/// <summary>
	/// This is the length of every frame the host runs, in game seconds before Time.timeScale
	/// scales it. Wait and Drive both advance in these steps.
	/// </summary>
	const float Step = 0.02f;
	/// <summary>
	/// Drive moves the bike at this many units per second, which is 0.2 units a frame. The 40 units
	/// from the origin to a pickup therefore take 200 frames, or 4 s.
	/// </summary>
	const float BikeSpeed = 10;
	public static string Scene;
	public static MainMenuMannager Menu;
	public static GamePlayMannager Play;
	public static CanvasMannager Canvas;
	/// <summary>
	/// Only the GamePlay builder fills this, and Open empties it. In MainMenu, press and release
	/// therefore fall through to the usage message.
	/// </summary>
	public static Dictionary<string, RCC_UIController> Pedals = new Dictionary<string, RCC_UIController>();
	/// <summary>
	/// These are the scripts whose public methods a click can call. They are searched in the order
	/// Open was given them.
	/// </summary>
	static List<MonoBehaviour> buttons = new List<MonoBehaviour>();
	/// <summary>
	/// Panels and labels are listed in Report, and Open empties both lists before each scene is
	/// built.
	/// </summary>
	static List<GameObject> panels = new List<GameObject>();
	static List<Text> texts = new List<Text>();

	static void Main()
	{
		Start();
		Console.WriteLine(Report());
		string line;
		// The flag is checked before each read, so the host stops right after the command that
		// calls Application.Quit, or when standard input ends.
		while (Application.isPlaying && (line = Console.ReadLine()) != null)
			Console.WriteLine(Command(line));
	}

	public static void Start()
	{
		// LoadScene only marks the scene as pending. Engine.Frame kills every object of the old
		// scene at the end of the next frame and then calls the builder registered here.
		SceneManager.builders["MainMenu"] = MainMenu;
		SceneManager.builders["GamePlay"] = GamePlay;
		SceneManager.LoadScene("MainMenu");
		// This runs two frames. The first ends by building MainMenu, and the second gives its
		// scripts Awake and Start, so the first report sees a started menu.
		Wait(2 * Step);
	}

	public static string Command(string line)
	{
		// The appended empty word means words[1] always exists, and words[2] does too once a
		// method name was given. A bare "wait" or an empty line then fails its checks and reaches
		// the usage message instead of throwing.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
		switch (words[0])
		{
			case "click":
				// Only methods the script's own class declares count, not inherited ones such as
				// Invoke. In GamePlay the CanvasMannager is listed first, so it wins where both
				// managers declare a name.
				var button = buttons.FirstOrDefault(b => Method(b, words[1]) != null);
				if (button == null)
					return "no button calls " + words[1];
				var method = Method(button, words[1]);
				// A one-parameter method gets words[2] as an int, and anything else gets no
				// arguments. For example, "click SelectLevelBtnFuntion 4" passes 4, while a number
				// after a parameterless method is ignored.
				var arguments = method.GetParameters().Length == 1 && int.TryParse(words[2], out int n) ? new object[] { n } : null;
				// This rejects a one-parameter method given no whole number, and any method with
				// two or more parameters.
				if (method.GetParameters().Length != (arguments?.Length ?? 0))
					return words[1] + " takes a whole number";
				try
				{
					// An exception inside the game script is logged to standard error, and the
					// command still runs its frame and returns the report.
					method.Invoke(button, arguments);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogError(e.InnerException);
				}
				// One frame lets the click settle: timers that are already due fire, and a
				// requested scene load is built. The new scene's Awake and Start still wait for
				// the following frame.
				Wait(Step);
				break;
			// The guard sends a wait without a number to the default case.
			case "wait" when float.TryParse(words[1], out float seconds):
				Wait(seconds);
				break;
			case "drive":
				if (!Drive())
					return "no marker to drive to";
				break;
			// The pedals receive no event data; null is passed where the pointer event would go.
			case "press" when Pedals.ContainsKey(words[1]):
				Pedals[words[1]].OnPointerDown(null);
				break;
			case "release" when Pedals.ContainsKey(words[1]):
				Pedals[words[1]].OnPointerUp(null);
				break;
			default:
				return "unknown command: " + line + " (click Method [n], wait seconds, drive, press gas|brake, release gas|brake)";
		}
		return Report();
	}

	static MethodInfo Method(MonoBehaviour b, string name) => b.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

	public static void Wait(float seconds)
	{
		// The frame count is seconds / Step rounded to the nearest whole number. "wait 1" runs 50
		// frames, "wait 0.1" runs 5, and anything under half a step runs none.
		for (int i = 0; i < Math.Round(seconds / Step); i++)
			Engine.Frame(Step);
	}

	// Rides the bike toward the current marker until it is there or frozen.
	public static bool Drive()
	{
		// FindWithTag gives the first active object tagged Marker in creation order. The loop
		// below keeps steering at this one object for the whole ride.
		var marker = GameObject.FindWithTag("Marker");
		// Play stays set after leaving GamePlay, so the scene check keeps an old manager from
		// being driven. Nothing is driven while Bike is null either.
		if (marker == null || Scene != "GamePlay" || Play.Bike == null)
			return false;
		var bike = Play.Bike.transform;
		// The ride stops when the bike is frozen (its Rigidbody kinematic, as the tests find it at
		// a stop), when it sits exactly on the marker, or after 3000 frames (60 s). MoveTowards
		// lands exactly on the target for the last step, so the distance can reach 0.
		for (int i = 0; i < 3000 && !Play.Bike.GetComponent<Rigidbody>().isKinematic && Vector3.Distance(bike.position, marker.transform.position) > 0; i++)
		{
			// The stub LookAt turns only about the vertical axis, so the bike's forward, which
			// SmoothFollow trails, faces the marker.
			bike.LookAt(marker.transform);
			bike.position = Vector3.MoveTowards(bike.position, marker.transform.position, BikeSpeed * Step);
			// Running a frame per step lets triggers fire as the bike enters a stop's sphere,
			// which can freeze the bike before it reaches the marker.
			Engine.Frame(Step);
		}
		// This returns true even when the 3000-frame limit ends the ride; it returns false only
		// when no ride could start.
		return true;
	}

	public static string Report()
	{
		// The report is one line: the scene, the active panels by name, every label as name=text,
		// and each pedal's input to two decimals.
		var report = $"[{Scene}] on: {string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name))} | "
			+ string.Join(" ", texts.Select(t => t.gameObject.name + "=" + t.text))
			+ string.Concat(Pedals.Select(p => $" | {p.Key} {p.Value.input:F2}"));
		// The tag search finds only active objects in the scene. Prefabs are outside it, so only
		// spawned copies are listed.
		foreach (var bike in GameObject.FindGameObjectsWithTag("PlayerBike"))
			report += $" | {bike.name} at {bike.transform.position}";
		// A passenger with any parent is reported as seated.
		foreach (var p in GameObject.FindGameObjectsWithTag("Pessanger"))
			report += $" | {p.name} at {p.transform.position}" + (p.transform.parent != null ? " seated" : "");
		return report;
	}

	/// <summary>
	/// Every object stands at y = 0. SetParent keeps the world position, so x and z stay world
	/// coordinates under a parent, and the active flag is set last.
	/// </summary>
	static GameObject Make(string name, float x = 0, float z = 0, GameObject parent = null, string tag = "Untagged", bool active = true)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.position = new Vector3(x, 0, z);
		go.transform.SetParent(parent?.transform);
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Each panel is listed in the report and starts hidden unless asked otherwise.
	/// </summary>
	static GameObject Panel(string name, bool active = false, GameObject parent = null)
	{
		var panel = Make(name, parent: parent, active: active);
		panels.Add(panel);
		return panel;
	}

	static Text Label(string name, GameObject parent = null)
	{
		var text = Make(name, parent: parent).AddComponent<Text>();
		texts.Add(text);
		return text;
	}

	/// <summary>
	/// The stub Collider is a sphere of this radius around the object's position.
	/// </summary>
	static void Sphere(GameObject go, float radius, bool trigger = false)
	{
		var collider = go.AddComponent<Collider>();
		collider.radius = radius;
		collider.isTrigger = trigger;
	}

	// Bike prefabs: their names are their lock keys.
	static GameObject[] Bikes() => Enumerable.Range(0, 4).Select(i =>
	{
		// Each of the four bikes gets a Rigidbody to freeze, a sphere of radius 1 and a SittingPos
		// child. Engine.Prefab takes the bike out of the scene, so only clones made from it
		// appear.
		var bike = Make("Bike" + i, tag: "PlayerBike");
		bike.AddComponent<Rigidbody>();
		Sphere(bike, 1);
		Make("SittingPos", parent: bike, tag: "SittingPos");
		return Engine.Prefab(bike);
	}).ToArray();

	/// <summary>
	/// The previous scene's objects are already gone when a builder runs. This drops the host's
	/// lists of them and registers the new scene's clickable scripts.
	/// </summary>
	static void Open(string scene, params MonoBehaviour[] scripts)
	{
		Scene = scene;
		panels.Clear();
		texts.Clear();
		Pedals.Clear();
		buttons.Clear();
		buttons.AddRange(scripts);
	}

	static void MainMenu()
	{
		// Open makes this manager the only clickable script in MainMenu.
		var m = Menu = Make("MainMenuMannager").AddComponent<MainMenuMannager>();
		Open("MainMenu", m);
		m.MainMenuPannel = Panel("MainMenuPannel", true);
		m.GeragePannel = Panel("GeragePannel");
		m.WatchVideoPannel = Panel("WatchVideoPannel");
		m.ExitPannel = Panel("ExitPannel");
		m.SettingPannel = Panel("SettingPannel");
		m.BikeArray = Bikes();
		m.BikeInitailPos = Make("BikeInitailPos", 0, 5);
		// The cameras are registered as panels so the report shows which one is on.
		m.MainCamera = Panel("MainCamera", true);
		m.GerageCamera = Panel("GerageCamera");
		m.SoundBtn = Make("SoundBtn", parent: m.SettingPannel);
		m.SoundBtn.AddComponent<Image>();
		m.SoundOn = new Sprite { name = "SoundOn" };
		m.SoundOff = new Sprite { name = "SoundOff" };
		m.BuyBtn = Panel("BuyBtn", false, m.GeragePannel);
		m.BusPrice = Panel("BusPrice", false, m.GeragePannel);
		m.SelectBtn = Panel("SelectBtn", true, m.GeragePannel);
		m.PriceText = Label("PriceText", m.BusPrice);
		m.TotalCoins = Label("TotalCoins");
		m.ParkingPoints = Make("ParkingPoints", active: false);
		m.LoadingImage = Panel("LoadingImage");
		m.MyAds = Make("Ads").AddComponent<adsJD>();
		// Two menu bikes stand at x = -3 and x = 3, found by their tag.
		Make("MainMenuBike", -3, 0, tag: "MainMenuBike");
		Make("MainMenuBike", 3, 0, tag: "MainMenuBike");
	}

	// The bike starts at the origin, the pickups lie on the z axis and the drop-off on the x axis.
	static void GamePlay()
	{
		var g = Play = Make("GamePlayMannager").AddComponent<GamePlayMannager>();
		var c = Canvas = Make("CanvasMannager").AddComponent<CanvasMannager>();
		// CanvasMannager is listed before GamePlayMannager, so its method wins a click where both
		// declare the same name.
		Open("GamePlay", c, g);
		var ads = c.MyAds = Make("Ads").AddComponent<adsJD>();
		g.MyBikes = Bikes();
		g.BikeIntialPos = Make("BikeIntialPos");
		g.TotalCoins = Label("TotalCoins");
		g.MainCamera = Make("MainCamera");
		g.MainCamera.AddComponent<SmoothFollow>();
		g.MiniMap = Make("MiniMap");
		g.MiniMap.AddComponent<MapCanvasController>();
		// Both managers share one call panel object.
		g.CallPannel = c.CallPannel = Panel("CallPannel");
		c.GameOverPanel = Panel("GameOverPanel");
		c.CompletePanel = Panel("CompletePanel");
		c.MissionFailPanel = Panel("MissionFailPanel");
		c.GamePlayControlPannel = Panel("GamePlayControlPannel", true);
		c.LoadingImage = Panel("LoadingImage");
		c.PausePanel = Panel("PausePanel");
		// c.TimeText holds the panel named TimeImage. The label the timer writes, TimeText, is
		// made inside that panel below.
		c.TimeText = Panel("TimeImage");
		c.MarkPointPos = Engine.Prefab(Make("Marker", tag: "Marker"));
		c.CheckPoint = Engine.Prefab(Make("CheckPoint", tag: "CheckPoint"));
		c.Pessangers = new[] { Passenger("Pessanger0"), Passenger("Pessanger1") };
		// The pedals are children of the control panel, so hiding the panel makes them inactive in
		// the hierarchy and stops their Update.
		foreach (var pedal in new[] { "gas", "brake" })
			Pedals[pedal] = Make(pedal, parent: c.GamePlayControlPannel).AddComponent<RCC_UIController>();
		var timer = Make("MyTimer").AddComponent<MyTimer>();
		timer.TimeText = Label("TimeText", c.TimeText);
		timer.GameOverPannel = c.GameOverPanel;
		timer.ControlsPanel = c.GamePlayControlPannel;
		timer.TimeImage = c.TimeText;

		// The drop-off at (40, 0, 0) starts hidden. It is a trigger of radius 3, so a bike of
		// radius 1 touches it once the centres are less than 4 units apart.
		var drop = Make("DropOff", 40, 0, active: false);
		Sphere(drop, 3, true);
		var final = drop.AddComponent<FinalStop>();
		final.TimeText = c.TimeText;
		final.GameControlPanel = c.GamePlayControlPannel;
		// The passenger's final stop and the DropPoint both sit 4 units past the drop-off centre,
		// inside its sphere.
		var end = Make("PessangerFinalStop", 44, 0, drop);
		Sphere(end, 1, true);
		var pessangerFinal = end.AddComponent<PessangerFinalStop>();
		pessangerFinal.PessangerStop = drop;
		pessangerFinal.CompletePannel = c.CompletePanel;
		pessangerFinal.FailPannel = c.MissionFailPanel;
		pessangerFinal.MyAds = ads;
		Make("DropPoint", 44, 0, end, "EndPoint");
		// Two pickups, at z = 40 and z = -40, share the one drop-off.
		c.PessangerIntialPos = new[] { Pickup(40, drop), Pickup(-40, drop) };
	}

	static GameObject Passenger(string name)
	{
		// The body and its Walking child both have non-trigger spheres, so they raise
		// OnTriggerEnter only against triggers such as stops and waypoints.
		var p = Make(name, tag: "Pessanger");
		p.AddComponent<Animation>();
		p.AddComponent<HumanMove>().Speed = 1;
		Sphere(p, 0.5f);
		Sphere(Make("Walking", parent: p, tag: "Walking"), 0.3f);
		return Engine.Prefab(p);
	}

	// A pickup at (0, z): the passenger spawns there and walks by a waypoint into the stop, 6 units
	// nearer the bike's start.
	static GameObject Pickup(float z, GameObject drop)
	{
		// For z = 40 the stop is at 34, and for z = -40 it is at -34. A z of 0 would put the stop
		// on the pickup, since Math.Sign(0) is 0.
		float stopZ = z - 6 * Math.Sign(z);
		// The pickup and everything under it start hidden.
		var pickup = Make("Pickup", 0, z, active: false);
		var stop = Make("BikeStop", 0, stopZ, pickup);
		// This is a trigger of radius 2, so a bike of radius 1 touches it within 3 units of its
		// centre.
		Sphere(stop, 2, true);
		var b = stop.AddComponent<BikeStop>();
		b.PessangerStop = pickup;
		b.NextStop = drop;
		b.FailPanel = Canvas.MissionFailPanel;
		b.MarkerPointPos = Canvas.MarkPointPos;
		b.CheckPoint = Canvas.CheckPoint;
		b.LoadingImage = Canvas.LoadingImage;
		b.MyAds = Canvas.MyAds;
		// The waypoint sits 3 units to the side, halfway between pickup and stop: (3, 0, 37) for z
		// = 40.
		var waypoint = Make("Waypoint", 3, (z + stopZ) / 2, pickup, "EndPoint");
		Sphere(waypoint, 0.5f, true);
		var next = waypoint.AddComponent<NextPosition>();
		next.CurrentPos = waypoint;
		// The waypoint after it stands on the stop itself and starts inactive.
		next.NextPos = Make("Waypoint", 0, stopZ, pickup, "EndPoint", false);
		return pickup;
	}
}
