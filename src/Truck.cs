/*
 * Drives a player truck whose physics body is a separate sphere Rigidbody, with a visible model
 * that follows it. SetTruck must run first: it loads the model, stores the gamepad and indexes
 * named parts. Update then reads gamepad.data to steer, toggle the engine and move the crane,
 * turret, barrel or propellers. FixedUpdate pushes the sphere according to gear and speed, and
 * tilts the model to the ground normal. TruckCollision forwards physics events to the event
 * callers, and Explode ends control and scatters the model's parts.
 */
using System.Collections.Generic;
using UnityEngine;
using Pixelplacement;

public class Truck : MonoBehaviour {
	[Header("Components")]
	public Rigidbody sphere;
	public Transform model;
	public GameObject ball;

	[Header("Audio")]
	public AudioSource engine;
	public AudioSource reverse;

	[Header("Settings")]
	public LayerMask layerMask;

	[Header("States")]
	public bool exploded;
	public bool engineRunning;
	[HideInInspector]
	public Cargo cargo;
	[HideInInspector]
	public Sprite helpOverlay;
	[HideInInspector]
	public Gamepad gamepad;

	[Header("Effects")]
	public ParticleSystem smokeLeft;
	public ParticleSystem smokeRight;

	#region privates

	private Transform modelBody;
	private List<Transform> modelWheels = new List<Transform>();
	/// <summary>
	/// Euler angles that the model eases toward each frame; steering and Rotate change its y value,
	/// and Awake seeds it from the starting rotation.
	/// </summary>
	private Vector3 rotationTarget;
	private float rotationSpeed = 1;
	/// <summary>
	/// Set from controlPower times two or from the summed propeller inputs, and applied as a
	/// velocity change on each physics step.
	/// </summary>
	private float speed;
	private float enginePitch;

	/// <summary>
	/// Parts found by SetTruck; Dictionary.Add throws if a model has two children with the same
	/// part name.
	/// </summary>
	private Dictionary<string, Transform> elements = new Dictionary<string, Transform>();
	private float vehicleTip;
	/// <summary>
	/// 0 drives backwards, 1 applies no drive force and 2 drives forwards.
	/// </summary>
	private int gear;
	private bool grounded;
	private Vector3 normal;
	private Transform visual;

	private float turretRotation;
	private float barrelRotation;

	private float craneRotationTarget;
	private float craneMovementTarget;

	#endregion

	
	private void Awake() {

		rotationTarget = transform.eulerAngles;

	}

	#region updates

	private void Update() {

		// rotation target to model
		model.rotation = Quaternion.Lerp(model.rotation, Quaternion.Euler(rotationTarget), Time.deltaTime * 4);

		// only if we are in control
		if (!Game.control) {
			// Returns only after the rotation lerp, so the model still settles while control is
			// off.
			return;
		}

		// movement speed modifier
		float moveSpeed = Mathf.Clamp(sphere.velocity.magnitude, 0, 1);

		// turn
		if (gamepad.data.ContainsKey("controlTurn")) {
			// keyboard
			if (gamepad.data["controlTurn"] == 0) {
				// Turning scales with speed clamped to 0..1, so a stopped truck cannot turn; at
				// full speed and 60 fps it adds 1 degree per frame.
				rotationTarget.y += (rotationSpeed * moveSpeed * 60) * Time.deltaTime;
			}
			// keyboard
			if (gamepad.data["controlTurn"] == 2) {
				rotationTarget.y -= (rotationSpeed * moveSpeed * 60) * Time.deltaTime;
			}
		}

		// update scroll wheel turn
		if (gamepad.data.ContainsKey("controlPropA")) {
			// This branch also indexes controlPropB, controlTurret, controlBarrel and
			// controlShoot, so any gamepad that has controlPropA must have those keys too.
			if (engineRunning) {
				// A
				if (gamepad.data["controlPropA"] > 0) {
					rotationTarget.y += gamepad.data["controlPropA"] / 5f;
				}
				// B
				if (gamepad.data["controlPropB"] > 0) {
					rotationTarget.y -= gamepad.data["controlPropB"] / 5f;
				}
				// power forward
				float power = gamepad.data["controlPropA"] + gamepad.data["controlPropB"];
				// Propellers always drive forwards, with speed set to the sum of both inputs;
				// inputs of 3 and 2 give a speed of 5.
				gear = 2;
				speed = power;
				elements["propA"].Rotate(0, 0, gamepad.data["controlPropA"] * 4, Space.Self);
				elements["propB"].Rotate(0, 0, gamepad.data["controlPropB"] * 4, Space.Self);
			}

			// turret rotation
			if (gamepad.data["controlTurret"] == 0) {
				// Adds 2 degrees per frame regardless of frame time; the turret then eases toward
				// the total.
				turretRotation += 2;
			}
			if (gamepad.data["controlTurret"] == 2) {
				turretRotation -= 2;
			}
			elements["turret"].localRotation = Quaternion.Lerp(elements["turret"].localRotation, Quaternion.Euler(0, turretRotation, 0), Time.deltaTime * 4);

			// barrel rotation
			if (gamepad.data["controlBarrel"] == 0) {
				// The barrel has three fixed elevations of 0, 20 and 40 degrees, applied as a
				// negative x rotation.
				barrelRotation = 0;
			}
			if (gamepad.data["controlBarrel"] == 1) {
				barrelRotation = 20;
			}
			if (gamepad.data["controlBarrel"] == 2) {
				barrelRotation = 40;
			}
			elements["barrel"].localRotation = Quaternion.Lerp(elements["barrel"].localRotation, Quaternion.Euler(-barrelRotation, 0, 0), Time.deltaTime * 4);

			// shoot
			if (gamepad.data["controlShoot"] == 1) {
				Shoot();
				// Clears the flag so one press fires one shot.
				gamepad.data["controlShoot"] = 0;
			}

		}

		// gearbox
		if (gamepad.data.ContainsKey("controlGear")) {
			gear = gamepad.data["controlGear"];
		}

		// power
		if (gamepad.data.ContainsKey("controlPower")) {
			// Runs after the propeller block, so controlPower overrides any speed set there.
			speed = (gamepad.data["controlPower"] * 2f);
		}

		// update engine pitch
		engine.pitch = Mathf.Lerp(engine.pitch, enginePitch, Time.deltaTime * 4);

		// target engine pitch
		enginePitch = 1 + (sphere.velocity.magnitude / 10);
		// The target pitch is 1 plus a tenth of the speed, so a velocity of 5 gives 1.5; in gear 1
		// a quarter of the power is added, so a power of 2 gives 2.0.
		if (gamepad.data.ContainsKey("controlGear") && gamepad.data["controlGear"] == 1) {
			enginePitch += (gamepad.data["controlPower"] / 4f);
		}

		// engine volume
		if (engineRunning) {
			// condition when running
			engine.volume = 1;
			// toggle button
			if (gamepad.data["controlKey"] == 0) {
				// controlKey 0 stops a running engine and 1 starts a stopped one; flipping the
				// state means each change acts only once.
				Audio.Play("Audio/engineOff", 1, .15f);
				engineRunning = false;
			}
		} else {
			// condition when not running
			engine.volume = 0;
			// toggle button
			if (gamepad.data["controlKey"] == 1) {
				Audio.Play("Audio/engineOn", 1, .4f);
				engineRunning = true;
				Animate();
			}
		}

		// wiggle when engine is running
		if (modelBody != null && engineRunning) {
			// Bobs the body by 0.02 units at 10 radians per second.
			modelBody.localPosition = new Vector3(0, Mathf.Cos(10 * Time.time) * .02f, 0);
		}

		// update wheels
		if (modelWheels.Count > 0) {
			foreach (Transform wheel in modelWheels) {
				// forward
				if (gear == 2) {
					// Wheels steer by twice the gap between the current heading and the target, so
					// they straighten as the model catches up; reverse mirrors the angle.
					wheel.localRotation = Quaternion.Euler(0, -(model.eulerAngles.y - rotationTarget.y) * 2, 0);
				}
				// backward
				else if (gear == 0)
				{
					wheel.localRotation = Quaternion.Euler(0, (model.eulerAngles.y - rotationTarget.y) * 2, 0);
				}
			}
		}
		
		// reverse sound
		if (gear == 0 && speed > 0) {
			reverse.volume = .75f;
		} else {
			reverse.volume = 0;
		}
		// A stopped engine or an explosion mutes the reverse sound in any gear.
		if (exploded || !engineRunning) {
			reverse.volume = 0;
		}

		// truck switching
		if (gamepad.data["controlSwitcherButton"] == 1) {
			// Switching works only while the radar line width is non-zero, and the button flag is
			// cleared either way.
			if (GameController.instance.radarLineWidth != 0) {
				GameController.SwitchTruck(GameController.closestTruck, false);
				Audio.Play("Audio/call", 1, .4f);
			} else {
				Audio.Play("Audio/error", false, .5f);
			}
			gamepad.data["controlSwitcherButton"] = 0;
		}

		// crane
		if (elements.ContainsKey("craneArm")) {
			if (gamepad.data["controlCranePower"] == 0) {
				// The three power settings give arm angles of -10, -25 and -45 degrees; the crane
				// part takes the opposite angle.
				craneRotationTarget = -10;
			}
			if (gamepad.data["controlCranePower"] == 1) {
				craneRotationTarget = -25;
			}
			if (gamepad.data["controlCranePower"] == 2) {
				craneRotationTarget = -45;
			}
			
			if (gamepad.data["controlCraneMode"] == 0) {
				// Mode 0 extends the arm to z 1.45 and mode 1 pulls it back to 0.5.
				craneMovementTarget = 1.45f;
			}
			if (gamepad.data["controlCraneMode"] == 1) {
				craneMovementTarget = .5f;
			}

			elements["craneArm"].localRotation = Quaternion.Lerp(elements["craneArm"].localRotation, Quaternion.Euler(craneRotationTarget, 0, 0), Time.deltaTime * 3);
			elements["crane"].localRotation = Quaternion.Lerp(elements["crane"].localRotation, Quaternion.Euler(-craneRotationTarget, 0, 0), Time.deltaTime * 3);
			elements["arm"].localPosition = Vector3.Lerp(elements["arm"].localPosition, new Vector3(0, 0, craneMovementTarget), Time.deltaTime * 1);

			// release
			if (gamepad.data["controlCraneRelease"] == 1) {
				if (cargo != null) {
					cargo.Release();
				}
				gamepad.data["controlCraneRelease"] = 0;
			}
		}

	}


	/// <summary>
	/// The model trails the sphere 0.5 units below its centre; gear 1 skips the drive force
	/// entirely.
	/// </summary>
	private void FixedUpdate() {
		// follow rigidbody sphere
		model.position = Vector3.Lerp(model.position, sphere.position - new Vector3(0, .5f, 0), Time.deltaTime * 4);

		// wheels forward and backward
		if (gear != 1) {
			Vector3 force = Vector3.zero;
			// forward
			if (gear == 2) {
				force += model.forward * speed;
			}
			// backward
			else {
				// Any gear other than 2, including 0, pushes the truck backwards.
				force -= model.forward * speed;
			}
			// engine off
			if (!engineRunning) {
				force = Vector3.zero;
			}
			sphere.AddForce(force, ForceMode.VelocityChange);
		}
		VehicleNormal();
	}

	private void VehicleNormal() {

		// Grounded means some collider in layerMask lies within 0.15 of the model position.
		grounded = Physics.CheckSphere(model.position, .15f, layerMask);

		RaycastHit hit;
		// Casts 2 units along -transform.up from 1 unit above the model; on a miss hit.normal
		// stays zero, so the code falls back to world up.
		Physics.Raycast(model.position + Vector3.up, -transform.up, out hit, 2f, layerMask);
		// get normals
		if (hit.normal != Vector3.zero) {
			normal = hit.normal;
		} else {
			normal = Vector3.up;
		}

		// update vehicle tip
		Vector3 tip = Vector3.zero;
		if (grounded) {
			vehicleTip = 0;
		} else {
			// In the air the lean creeps toward 8, tilting the up vector forward.
			vehicleTip = Mathf.Lerp(vehicleTip, 8, Time.deltaTime * .1f);
			tip += model.forward * vehicleTip;
		}

		// rotate visual to normal
		visual.up = Vector3.Lerp(visual.up, normal + tip, Time.deltaTime * 16);
		// Setting up discards the yaw, so the heading is reapplied afterwards.
		visual.Rotate(0, model.eulerAngles.y, 0);

	}

	#endregion

	/// <summary>
	/// Must run before Update and FixedUpdate, which use gamepad and visual. A crane part gets a
	/// box collider on layer 14 and hides the left smoke; a turret hides both smokes.
	/// </summary>
	public void SetTruck(string _model, Gamepad _gamepad) {
		
		// name
		name = _model;
		gamepad = _gamepad;

		// spawn model
		visual = Instantiate(Resources.Load<GameObject>("Models/truck/" + _model), model).transform;
		visual.name = "model";

		// resources
		helpOverlay = Resources.Load<Sprite>("Sprites/Help/" + _model + "Help");

		// mechanics
		foreach (Transform child in visual.GetComponentsInChildren<Transform>()) {

			// body handle
			if (child.name == "body") {
				modelBody = child;
			}

			// wheels
			if (child.name == "wheel") {
				modelWheels.Add(child);
			}

			// crane parts
			if (child.name == "craneArm") {
				elements.Add("craneArm", child);
			}
			if (child.name == "arm") {
				elements.Add("arm", child);
			}

			// hover parts
			if (child.name == "propA") {
				elements.Add("propA", child);
			}
			if (child.name == "propB") {
				elements.Add("propB", child);
			}
			if (child.name == "barrel") {
				elements.Add("barrel", child);
			}

			// setup colliders
			if (child.name == "crane") {
				elements.Add("crane", child);
				child.gameObject.AddComponent<BoxCollider>();
				child.gameObject.layer = 14;
				smokeLeft.gameObject.SetActive(false);
			}

			if (child.name == "turret") {
				elements.Add("turret", child);
				smokeLeft.gameObject.SetActive(false);
				smokeRight.gameObject.SetActive(false);
			}

		}

	}

	public void Explode() {
		// Acts only while control is on, so once control is off a later call does nothing.
		if (!Game.control) {
			return;
		}

		exploded = true;
		Game.control = false;
		engineRunning = false;
		engine.volume = 0;
		reverse.volume = 0;
		sphere.constraints = RigidbodyConstraints.FreezePosition;
		if (cargo != null) {
			cargo.Release();
		}
		// Every part gets a convex mesh collider and a rigidbody, is unparented and is pushed
		// along its forward axis with a force between 100 and 150.
		foreach (Transform child in visual.GetComponentsInChildren<Transform>()) {
			if (!child.GetComponent<MeshCollider>()) {
				child.gameObject.AddComponent<MeshCollider>();
			}
			child.GetComponent<MeshCollider>().convex = true;
			Rigidbody rb = child.gameObject.AddComponent<Rigidbody>();
			child.parent = null;
			rb.AddForce(child.forward * 100 * Random.Range(1f, 1.5f));
			rb.AddTorque(child.forward * Random.Range(1f, 1.5f));
		}
		Audio.Play("Audio/explosionA, Audio/explosionB, Audio/explosionC, Audio/explosionD", true, .3f);
	}

	private void Shoot() {
		// shoot projectile
		float power = 150;
		// Settings 0, 1 and 2 give 300, 200 and 100; any other value keeps 150.
		switch (gamepad.data["controlShootPower"]) {
			case 0: power = 300; break;
			case 1: power = 200; break;
			case 2: power = 100; break;
		}
		// The ball spawns 0.75 units ahead of the barrel and 0.1 units up, and the truck then
		// takes a backward impulse of 20.
		GameObject newBall = Instantiate(ball, elements["barrel"].position + (elements["barrel"].forward * .75f) + new Vector3(0, .1f, 0), Quaternion.identity);
		newBall.GetComponent<Rigidbody>().AddForce(elements["barrel"].forward * power);
		// truck recoil
		sphere.AddForce(-elements["barrel"].forward * 20, ForceMode.Impulse);
		Audio.Play("Audio/popA, Audio/popB, Audio/popC", true, .4f);
		Animate();
	}

	#region methods
	
	public void Rotate(Vector3 _vector) {
		// Changes only the target, so the model eases into the new angle instead of snapping.
		rotationTarget += _vector;
	}

	public void Animate() {
		// Squashes the model to 0.85, 1.15, 0.85 and eases it back to full scale over 0.4 seconds.
		Tween.LocalScale(model, new Vector3(.85f, 1.15f, .85f), Vector3.one, .4f, 0, Tween.EaseOutBack);
	}

	public void Restart() {
		Loading.LoadScene("Main");
	}

	#endregion

	#region event callers

	/// <summary>
	/// Each trigger entered reports its name to MapProgress, then passes the truck to any Dynamic
	/// or Bonus component on it.
	/// </summary>
	public void TriggerEnter(Collider collider) {
		// progress
		MapProgress.Progress(collider.transform.name);
		// dynamic
		if (collider.transform.GetComponent<Dynamic>()) {
			collider.transform.GetComponent<Dynamic>().Hit(this);
		}
		// bonus
		if (collider.transform.GetComponent<Bonus>()) {
			collider.transform.GetComponent<Bonus>().Hit(this);
		}

	}

	public void TriggerStay(Collider collider) {
		if (collider.name == "windzone") {
			// A windzone pushes the truck along its negative right axis by 10 units of velocity
			// per physics step.
			sphere.AddForce(-collider.transform.right * 10, ForceMode.VelocityChange);
		}
	}

	public void CollisionEnter(Collider collider) {
		// Restart is scheduled even if Explode returned early.
		if (collider.name == "floor") {
			Explode();
			Invoke(nameof(Restart), 2);
		}
	}

	#endregion

}
