// plays unity's part: builds the scenes in code and plays frames
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Main sets up the engine, then either renders one truck or plays the main level for a set number
/// of frames and prints each truck's position, heading and engine state.
/// </summary>
public static class Host {

	/// <summary>
	/// Space-separated name=position pairs: the bulldozer uses them as they are, and the crane adds
	/// three crane controls.
	/// </summary>
	private const string drive = "controlKey=0 controlSwitcherButton=0 controlTurn=1 controlGear=1 controlPower=0";

	// each truck's gamepad at rest
	private static Dictionary<string, string> rest = new Dictionary<string, string> {
		["bulldozer"] = drive,
		["crane"] = drive + " controlCranePower=0 controlCraneMode=0 controlCraneRelease=0",
		["hovercraft"] = "controlKey=0 controlSwitcherButton=0 controlPropA=0 controlPropB=0 controlTurret=1 controlBarrel=0 controlShoot=0 controlShootPower=1"
	};

	/// <summary>
	/// Exactly three arguments starting with Render, such as Render crane 256, render that truck at
	/// that size. Any other arguments are name=position settings, such as controlGear=2, put on the
	/// active truck's gamepad.
	/// </summary>
	public static void Main(string[] _args) {
		Start();
		if (_args.Length == 3 && _args[0] == "Render") {
			RenderTruck(_args[1], int.Parse(_args[2]));
			return;
		}
		SceneManager.LoadScene("Main");
		// One frame first runs each component's Start. GameController's Start is what sets
		// activeTruck, which the next line needs.
		Engine.Play(1);
		Set(GameController.activeTruck.gamepad, _args);
		// At 0.02 seconds a frame, this is about three seconds of game time.
		Engine.Play(150);
		foreach (Truck truck in GameController.instance.trucks) {
			System.Console.WriteLine(truck.name + " at " + truck.model.position + ", heading " + truck.model.eulerAngles.y.ToString("0") + ", engine " + (truck.engineRunning ? "on" : "off"));
		}
		System.Console.WriteLine("time " + GameController.instance.GetTime());
		Application.Quit();
	}

	// the steam object, which keeps itself across scenes, and the scenes
	public static void Start() {
		// A second call returns here, so the Steam object and the scene table are set up once.
		if (SceneManager.scenes.ContainsKey("Main")) {
			return;
		}
		new GameObject("Steam").AddComponent<Steam>();
		SceneManager.scenes["Main"] = MainScene;
	}

	// controls as name=position
	public static void Set(Gamepad _gamepad, IEnumerable<string> _controls) {
		// Each control must hold an = followed by an integer, or the index or int.Parse throws. A
		// name given twice keeps its last value.
		foreach (string[] control in _controls.Select(c => c.Split('='))) {
			_gamepad.data[control[0]] = int.Parse(control[1]);
		}
	}

	// scene "Render": a main camera, the truck's model and Render
	public static void RenderTruck(string _truck, int _size) {
		// Registering the scene on each call replaces any earlier Render scene, so the closure
		// builds with this call's truck and size.
		SceneManager.scenes["Render"] = () => {
			Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
			Object.Instantiate(Resources.Load<GameObject>("Models/truck/" + _truck));
			Render render = Add<Render>("render");
			render.truckName = _truck;
			render.sizeX = render.sizeY = _size;
		};
		SceneManager.LoadScene("Render");
		Engine.Play(1);
	}

	/// <summary>
	/// With _worldPositionStays false, the new object keeps its zero local position and so sits at
	/// the parent's origin. A null parent leaves it at the root.
	/// </summary>
	private static T Add<T>(string _name, Transform _parent = null) where T : Component {
		T component = new GameObject(_name).AddComponent<T>();
		component.transform.SetParent(_parent, false);
		return component;
	}

	/// <summary>
	/// The scene action runs inside Engine.Build, so no Awake runs until every object here exists
	/// and every field below is set.
	/// </summary>
	private static void MainScene() {
		Add<Camera>("Main Camera").gameObject.tag = "MainCamera";
		Camera gamepadCamera = Add<Camera>("Gamepad Camera");
		gamepadCamera.transform.position = new Vector3(0, 2, -10);

		// the trucks, each with its gamepad
		List<Truck> trucks = new List<Truck>();
		List<Gamepad> gamepads = new List<Gamepad>();
		// Spots are taken in the order rest's keys enumerate, one x position per truck. A fourth
		// truck in rest would index past this array.
		float[] spots = { 0, 6, 30 };
		foreach (string model in rest.Keys) {
			Truck truck = Add<Truck>(model);
			truck.transform.position = new Vector3(spots[trucks.Count], 0, 0);
			truck.sphere = Add<Rigidbody>("sphere", truck.transform);
			// With the stub's step this keeps 1 - 25 * 0.02 = 0.5 of the velocity each frame.
			truck.sphere.drag = 25;
			truck.sphere.gameObject.AddComponent<TruckCollision>().truck = truck;
			truck.model = Add<Transform>("models", truck.transform);
			truck.model.localPosition = new Vector3(0, -.5f, 0);
			truck.engine = truck.gameObject.AddComponent<AudioSource>();
			truck.reverse = truck.gameObject.AddComponent<AudioSource>();
			truck.smokeLeft = Add<ParticleSystem>("smokeLeft", truck.model);
			truck.smokeRight = Add<ParticleSystem>("smokeRight", truck.model);
			truck.ball = Resources.Load<GameObject>("prefabs/ball");
			trucks.Add(truck);
			// Gamepads are listed in the same order as trucks, since GameController's Start pairs
			// trucks[i] with gamepads[i].
			gamepads.Add(Add<Gamepad>(model + " gamepad"));
			Set(gamepads.Last(), rest[model].Split(' '));
		}
		GameController controller = Add<GameController>("GameController");
		controller.gamepadCamera = gamepadCamera;
		controller.trucks = trucks.ToArray();
		controller.gamepads = gamepads.ToArray();

		// the interface: music, results panel and tips
		Transform ui = Add<RectTransform>("interface");
		ui.gameObject.AddComponent<Music>();
		Results results = Add<Results>("results", ui);
		results.timer = Add<Text>("timer", results.transform);
		results.bonusIcon = Add<Image>("bonus icon", results.transform).gameObject;
		results.gameObject.SetActive(false);
		Tips tips = Add<CanvasGroup>("tips", ui).gameObject.AddComponent<Tips>();
		tips.goals = Add<VerticalLayoutGroup>("goals", tips.transform).transform;
		Add<RectTransform>("goal", tips.goals).sizeDelta = new Vector2(300, 40);
		Add<RectTransform>("goal", tips.goals).sizeDelta = new Vector2(300, 40);
		tips.tip = Add<RectTransform>("tip", tips.transform);
		tips.text = Add<Text>("text", tips.tip);
		tips.sprite = Add<Image>("sprite", tips.tip);
		tips.tips = new[] { new Tip { level = 1, text = "Turn the key to start the engine.", sprite = Resources.Load<Sprite>("Sprites/Help/bulldozerHelp") } };

		// the level: goals, floor, wind, cargo, bonus and a dynamic object
		MapProgress progress = Add<MapProgress>("MapProgress");
		// MapProgress counts these goals only in this order and ignores a name that is not the
		// next goal.
		progress.goals = new[] { "start", "finish" };
		progress.results = results.gameObject;
		Add<BoxCollider>("start").transform.position = new Vector3(0, 0, 10);
		Add<BoxCollider>("finish").transform.position = new Vector3(0, 0, 40);
		Add<BoxCollider>("floor").transform.position = new Vector3(0, -10, 0);
		Wind wind = Add<Wind>("wind");
		wind.transform.position = new Vector3(-10, 0, 20);
		wind.prop = Add<Transform>("prop", wind.transform);
		wind.windzone = Add<BoxCollider>("windzone", wind.transform).gameObject;
		Add<Cargo>("cargo").gameObject.AddComponent<Rigidbody>().transform.position = new Vector3(6, 0, 5);
		Add<Bonus>("bonus").gameObject.AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 20);
		// Dynamic is added before its Rigidbody, yet its Awake still finds the body, because
		// waking waits until the whole scene is built.
		Add<Dynamic>("dynamic").gameObject.AddComponent<Rigidbody>().gameObject.AddComponent<BoxCollider>().transform.position = new Vector3(0, 0, 30);
	}

}
