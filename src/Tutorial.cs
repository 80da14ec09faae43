/*
 * Spawns a tutorial pop-up under the interface object and keeps it 100 pixels above a world target
 * on screen. Display instantiates the prefab, sets its text and target, and stores it in the
 * static field that Hide destroys. Start pops it in from 0.8 scale.
 */
using UnityEngine;
using UnityEngine.UI;
using Pixelplacement;

public class Tutorial : MonoBehaviour {

	private Transform target;
	private Camera camera;
	public static Tutorial tutorial;

	public static void Display(string _text, Transform _target) {
		GameObject newTutorial = Instantiate(Resources.Load<GameObject>("prefabs/tutorial"));
		newTutorial.transform.SetParent(GameObject.Find("interface").transform);
		newTutorial.GetComponentInChildren<Text>().text = _text;
		tutorial = newTutorial.GetComponent<Tutorial>();
		tutorial.SetTarget(_target);
		Audio.Play("Audio/tutorial", 1, .2f);
	}

	public static void Hide() {
		// null check
		if (tutorial == null) {
			return;
		}
		// destroy
		Destroy(tutorial.gameObject);
	}

	private void Start () {
		camera = GameController.instance.gamepadCamera;
		SetPosition();

		// pop ups
		transform.localScale = new Vector3(.8f, .8f, .8f);
		Tween.LocalScale(transform, Vector3.one, .5f, 0, Tween.EaseOutStrong, Tween.LoopType.None, null, null);
	}

	private void Update () {

		// Without a target the pop-up stays where it was last placed.
		if (target == null) {
			return;
		}

		SetPosition();

	}

	public void SetPosition() {
		transform.GetComponent<RectTransform>().position = camera.WorldToScreenPoint(target.position) + new Vector3(0, 100, 0);
	}

	public void SetTarget(Transform _target) {
		target = _target;
	}

}
