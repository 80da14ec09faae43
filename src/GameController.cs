using UnityEngine;

public class GameController : MonoBehaviour {

	public static GameController instance;
	public static Truck activeTruck;
	public static Truck closestTruck;
	public static bool bonus;

	public Camera gamepadCamera;
	public Truck[] trucks;
	public Gamepad[] gamepads;
	public Vector3 cameraOffset = new Vector3(0, 8, -10);
	public float radarRange = 10;
	[HideInInspector]
	public float radarLineWidth;

	private float startTime;

	private void Awake() {
		instance = this;
	}

	private void Start() {
		// the level starts
		Game.control = true;
		bonus = false;
		startTime = Time.time;
		for (int i = 0; i < trucks.Length; i++) {
			trucks[i].SetTruck(trucks[i].name, gamepads[i]);
		}
		SwitchTruck(trucks[0], true);
	}

	private void Update() {
		// camera eases to the active truck
		Transform view = Camera.main.transform;
		view.position = Vector3.Lerp(view.position, activeTruck.model.position + cameraOffset, Time.deltaTime * 2);

		// radar: the nearest other truck
		float closest = float.MaxValue;
		closestTruck = null;
		foreach (Truck truck in trucks) {
			float distance = Vector3.Distance(truck.model.position, activeTruck.model.position);
			if (truck != activeTruck && distance < closest) {
				closest = distance;
				closestTruck = truck;
			}
		}
		// the line thins with distance and is gone out of range
		radarLineWidth = Mathf.Clamp(1 - closest / radarRange, 0, 1);
	}

	// minutes:seconds since the start
	public string GetTime() {
		int seconds = (int)(Time.time - startTime);
		return seconds / 60 + ":" + (seconds % 60).ToString("00");
	}

	// the player drives that truck; instant jumps the camera there at once
	public static void SwitchTruck(Truck _truck, bool _instant) {
		activeTruck = _truck;
		if (_instant) {
			Camera.main.transform.position = _truck.model.position + instance.cameraOffset;
		}
	}

}
