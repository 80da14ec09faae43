/*
 * Tests that drive the game frame by frame instead of running Unity. Most tests load the "Main"
 * scene through Load, set gamepad controls with Press, and step the engine. Collisions and
 * triggers are faked with SendMessage rather than simulated, and the tests then check truck, level
 * and interface state. Steam and Render call Host directly and skip the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// one class: the scripts keep global state, so the tests run one at a time
public class Jobs {

	// a freshly loaded scene "Main", its level started
	private static Truck Load(string _truck) {
		// Host.Start comes before LoadScene so the scene loads into a started host; Play(1) then
		// runs the first step so the level's trucks exist before the lookup.
		Host.Start();
		SceneManager.LoadScene("Main");
		Engine.Play(1);
		// First throws if no truck has that name, so a misspelt name fails the test at once.
		return GameController.instance.trucks.First(t => t.name == _truck);
	}

	private static void Press(Truck _truck, float _seconds, params string[] _controls) {
		Host.Set(_truck.gamepad, _controls);
		// The duration becomes a whole number of steps, and Math.Round rounds an exact half to
		// even, so a duration under half a step plays nothing at all.
		Engine.Play((int)Math.Round(_seconds / Time.deltaTime));
	}

	/// <summary>
	/// Returns the first transform in the model's hierarchy with that name and throws if there is
	/// none, so names must be unique within a truck for the right part to be found.
	/// </summary>
	private static Transform Part(Truck _truck, string _name) => _truck.model.GetComponentsInChildren<Transform>().First(t => t.name == _name);
	private static Collider Find(string _name) => GameObject.Find(_name).GetComponent<Collider>();
	/// <summary>
	/// Calls the sphere's OnTriggerEnter handlers directly with the named collider, so no physics
	/// contact is needed.
	/// </summary>
	private static void Trigger(Truck _truck, string _name) => _truck.sphere.gameObject.SendMessage("OnTriggerEnter", Find(_name));
	/// <summary>
	/// Builds a Collision with a single contact whose otherCollider is the given collider, which is
	/// as much as these tests need.
	/// </summary>
	private static void Collide(GameObject _object, Collider _other) => _object.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { otherCollider = _other } } });

	private static Cargo Pick(Truck _truck) {
		Cargo cargo = GameObject.Find("cargo").GetComponent<Cargo>();
		// The cargo is the receiver and the crane part is the other collider; the Crane test
		// checks that this attaches the cargo to the crane.
		Collide(cargo.gameObject, Part(_truck, "crane").GetComponent<Collider>());
		return cargo;
	}

	[Fact]
	public void Drive() {
		Truck truck = Load("bulldozer");
		Press(truck, .04f, "controlKey=1");
		Assert.True(truck.engineRunning);
		Assert.True(truck.model.localScale.x < 1);
		Press(truck, 1, "controlGear=2", "controlPower=3");
		// The sphere is checked against a larger distance than the model, which trails it.
		Assert.True(truck.sphere.position.z > 4);
		Assert.True(truck.model.position.z > 3);
		Assert.True(truck.engine.pitch > 1.4f);
		Press(truck, 1, "controlTurn=0");
		// Turning while moving changes the heading; EngineOffNeutralStoppedAndReverse shows the
		// same control has no effect at standstill.
		Assert.InRange(truck.model.eulerAngles.y, 30, 90);
		Assert.NotEqual(0, Part(truck, "wheel").localRotation.eulerAngles.y);
		Press(truck, .04f, "controlKey=0");
		Assert.False(truck.engineRunning);
		Assert.Equal(0, truck.engine.volume);
	}

	[Fact]
	public void EngineOffNeutralStoppedAndReverse() {
		Truck truck = Load("bulldozer");
		Press(truck, .5f, "controlGear=2", "controlPower=3");
		Assert.Equal(0, truck.sphere.velocity.magnitude);
		// With the key on but gear 1 selected, power only raises the engine pitch and the truck
		// stays put.
		Press(truck, 1, "controlKey=1", "controlGear=1", "controlPower=2");
		Assert.Equal(0, truck.sphere.velocity.magnitude);
		Assert.True(truck.engine.pitch > 1.4f);
		Press(truck, .5f, "controlTurn=0");
		Assert.Equal(0, truck.model.eulerAngles.y, 3);
		// Gear 0 is reverse, so the truck must end up behind its start, with the reverse sound
		// playing.
		Press(truck, 1, "controlTurn=1", "controlGear=0");
		Assert.True(truck.sphere.position.z < -3);
		Assert.Equal(.75f, truck.reverse.volume);
	}

	[Fact]
	public void Hovercraft() {
		Truck truck = Load("hovercraft");
		Press(truck, 1, "controlKey=1", "controlPropA=3", "controlTurret=0", "controlBarrel=2");
		Assert.True(truck.sphere.velocity.magnitude > 1);
		Assert.True(truck.model.eulerAngles.y > 10);
		Assert.True(Part(truck, "turret").localRotation.eulerAngles.y > 10);
		// Only a window of four degrees is accepted, so a small change in barrel speed or limits
		// fails this check.
		Assert.InRange(Part(truck, "barrel").localRotation.eulerAngles.x, 318, 322);
		Press(truck, 1, "controlPropA=0");
		Press(truck, .02f, "controlShoot=1");
		// The ball's speed is compared to three decimal places.
		Assert.Equal(200 * Time.deltaTime, GameObject.Find("ball(Clone)").GetComponent<Rigidbody>().velocity.magnitude, 3);
		// The shot pushes the hovercraft back along the barrel, so its velocity points more than
		// 10 units against the barrel's forward direction.
		Assert.True(Vector3.Dot(truck.sphere.velocity, Part(truck, "barrel").forward) < -10);
		// Shooting resets its control to 0, so one press fires one ball; crane release and the
		// switcher button reset the same way.
		Assert.Equal(0, truck.gamepad.data["controlShoot"]);
	}

	[Fact]
	public void Crane() {
		Truck truck = Load("crane");
		Press(truck, .02f, "controlCraneRelease=1");
		Assert.Equal(0, truck.gamepad.data["controlCraneRelease"]);
		Press(truck, 3, "controlCranePower=2", "controlCraneMode=1");
		// Three seconds is enough for both crane joints to reach their limits, checked to whole
		// degrees, with the arm's extension checked to one decimal.
		Assert.Equal(315, Part(truck, "craneArm").localRotation.eulerAngles.x, 0);
		Assert.Equal(45, Part(truck, "crane").localRotation.eulerAngles.x, 0);
		Assert.Equal(.5f, Part(truck, "arm").localPosition.z, 1);
		// Cargo hitting the floor must not attach it to anything, unlike hitting the crane in
		// Pick.
		Collide(GameObject.Find("cargo"), Find("floor"));
		Assert.Null(truck.cargo);
		Cargo cargo = Pick(truck);
		Assert.Same(cargo, truck.cargo);
		Assert.Same(Part(truck, "crane"), cargo.transform.parent);
		Press(truck, .02f, "controlCraneRelease=1");
		Assert.Null(truck.cargo);
		Assert.Null(cargo.transform.parent);
	}

	[Fact]
	public void SwitchTrucks() {
		Truck bulldozer = Load("bulldozer");
		Press(bulldozer, .02f, "controlSwitcherButton=1");
		Assert.Equal("crane", GameController.activeTruck.name);
		Assert.Equal(0, bulldozer.gamepad.data["controlSwitcherButton"]);
	}

	[Fact]
	public void SwitchRefusedOutOfRange() {
		Truck bulldozer = Load("bulldozer");
		Truck crane = GameController.closestTruck;
		// Both the model and the sphere are moved, because the switch range is tested against the
		// truck as a whole.
		crane.model.position = crane.sphere.transform.position = new Vector3(50, 0, 0);
		// An empty Press still plays a step, which updates the radar before it is read.
		Press(bulldozer, .02f);
		Assert.Equal(0, GameController.instance.radarLineWidth);
		Press(bulldozer, .02f, "controlSwitcherButton=1");
		Assert.Same(bulldozer, GameController.activeTruck);
	}

	[Fact]
	public void CrashRestartsTheLevel() {
		Truck crane = Load("crane");
		Cargo cargo = Pick(crane);
		Transform arm = Part(crane, "arm");
		Collide(crane.sphere.gameObject, Find("floor"));
		Assert.True(crane.exploded);
		Assert.False(Game.control);
		Assert.Null(crane.cargo);
		Assert.Null(cargo.transform.parent);
		Engine.Play(1);
		Assert.Null(arm.parent);
		// One step after the crash the arm is detached and moving on its own.
		Assert.True(arm.GetComponent<Rigidbody>().velocity.magnitude > 0);
		// a second explosion is ignored
		Truck bulldozer = GameController.instance.trucks[0];
		// The crane's explosion is still in progress, so a crash by another truck has no effect.
		Collide(bulldozer.sphere.gameObject, Find("floor"));
		Assert.False(bulldozer.exploded);
		GameController level = GameController.instance;
		// Counting the Play(1) above, the level survives 96 steps after the crash and is gone by
		// 106.
		Engine.Play(95);
		Assert.True(level != null);
		Engine.Play(10);
		// Uses == instead of Assert.Null because the captured reference stays non-null; a
		// destroyed object only compares equal to null through the Unity object operator.
		Assert.True(level == null);
		Assert.True(Game.control);
	}

	[Fact]
	public void Level() {
		Truck truck = Load("bulldozer");
		Rigidbody dynamic = GameObject.Find("dynamic").GetComponent<Rigidbody>();
		Assert.True(dynamic.isKinematic);
		Press(truck, .5f, "controlKey=1", "controlGear=2", "controlPower=3");
		Trigger(truck, "dynamic");
		Assert.False(dynamic.isKinematic);
		Assert.Equal(truck.sphere.velocity, dynamic.velocity);
		Vector3 velocity = truck.sphere.velocity;
		truck.sphere.gameObject.SendMessage("OnTriggerStay", Find("windzone"));
		// Relies on the stub's Vector3 ==, which allows a difference of 1e-5, so a 10-unit push
		// along x compares equal despite rounding.
		Assert.True(truck.sphere.velocity == velocity - Vector3.right * 10);
		Trigger(truck, "bonus");
		Assert.Null(GameObject.Find("bonus"));
		// A finish reached before the start trigger does not end the run, so control stays on.
		Trigger(truck, "finish");
		Trigger(truck, "start");
		Assert.True(Game.control);
		Engine.Play(3050);
		Trigger(truck, "finish");
		Assert.False(Game.control);
		Results results = GameObject.Find("results").GetComponent<Results>();
		// 3050 steps after the start must read as one minute and one second.
		Assert.Equal("1:01", results.timer.text);
		Assert.True(results.bonusIcon.GetComponent<Image>().enabled);
		Assert.Equal("musicResults", GameObject.Find("interface").GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void Wind() {
		Load("bulldozer");
		GameObject windzone = GameObject.Find("windzone");
		Engine.Play(50);
		Assert.True(windzone.activeSelf);
		Assert.NotEqual(Quaternion.identity, GameObject.Find("prop").transform.localRotation);
		Engine.Play(150);
		Assert.False(windzone.activeSelf);
		Engine.Play(200);
		Assert.True(windzone.activeSelf);
	}

	[Fact]
	public void Tips() {
		Load("bulldozer");
		Tips tips = global::Tips.instance;
		Assert.False(tips.gameObject.activeSelf);
		tips.Show(tips.tips[0]);
		Assert.True(tips.gameObject.activeSelf);
		Assert.Equal(tips.tips[0].text, tips.text.text);
		Assert.Same(tips.tips[0].sprite, tips.sprite.sprite);
		Assert.Equal(-132, tips.tip.anchoredPosition.y);
		// By 30 steps the tip has fully faded in; by 530 it has faded out and hidden itself.
		Engine.Play(30);
		Assert.Equal(1, tips.GetComponent<CanvasGroup>().alpha);
		Engine.Play(500);
		Assert.False(tips.gameObject.activeSelf);
		Assert.Equal(0, tips.GetComponent<CanvasGroup>().alpha);
	}

	[Fact]
	public void Tutorial() {
		Load("bulldozer");
		Transform target = GameObject.Find("start").transform;
		global::Tutorial.Display("Drive here", target);
		Transform note = global::Tutorial.tutorial.transform;
		Assert.Equal("Drive here", note.GetComponentInChildren<Text>().text);
		Assert.Same(GameObject.Find("interface").transform, note.parent);
		Engine.Play(1);
		target.position = new Vector3(3, 1, 5);
		Engine.Play(1);
		// The note sits 100 pixels above the target's screen point, and follows it only after a
		// step has run, which is why Play(1) comes between the move and the check.
		Assert.Equal(GameController.instance.gamepadCamera.WorldToScreenPoint(target.position) + new Vector3(0, 100, 0), note.position);
		global::Tutorial.Hide();
		// Again == rather than Assert.Null, so a destroyed note counts as gone.
		Assert.True(global::Tutorial.tutorial == null);
	}

	[Fact]
	public void Render() {
		string file = "Assets/Resources/Sprites/Trucks/crane.png";
		// The old image is deleted first so the size check reads a file written by this run.
		File.Delete(file);
		Host.Start();
		Host.RenderTruck("crane", 32);
		SixLabors.ImageSharp.IImageInfo image = SixLabors.ImageSharp.Image.Identify(file);
		Assert.Equal(32, image.Width);
		Assert.Equal(32, image.Height);
	}

	[Fact]
	public void Steam() {
		Host.Start();
		// A fresh random folder for each run keeps earlier saves out of the test, so "missing" is
		// really absent.
		Environment.SetEnvironmentVariable("STEAM_CLOUD", Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
		global::Steam.CloudSave("save", new byte[] { 1, 2 });
		Assert.Equal(new byte[] { 1, 2 }, global::Steam.CloudLoad("save"));
		Assert.Null(global::Steam.CloudLoad("missing"));
		global::Steam.Achievement("FINISH");
		Assert.True(new Steamworks.Data.Achievement("FINISH").State);
		// a second client can't connect: that one stays off
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// With active cleared, the new component tries to connect as a second client; its console
		// output is captured to check the failure message, and active is set back afterwards.
		global::Steam.active = false;
		new GameObject("Steam").AddComponent<global::Steam>();
		Assert.Contains("Could not connect to Steam", log.ToString());
		Assert.Null(global::Steam.CloudLoad("save"));
		global::Steam.active = true;
	}

}
