using UnityEngine;

public class MapProgress : MonoBehaviour {

	private static MapProgress instance;

	// names of the goal triggers, in order
	public string[] goals;
	public GameObject results;

	private int progress;

	private void Awake() {
		instance = this;
	}

	// the next goal ticks off; after the last one the level ends
	public static void Progress(string _name) {
		if (instance.progress == instance.goals.Length || instance.goals[instance.progress] != _name) {
			return;
		}
		instance.progress++;
		if (instance.progress == instance.goals.Length) {
			Game.control = false;
			instance.results.SetActive(true);
		}
	}

}
