/*
 * Plays one of two tracks on an audio source it adds in Awake. SwitchMusic flips the index between
 * 0 and 1 and restarts playback through the last-awoken instance.
 */
using UnityEngine;

public class Music : MonoBehaviour {

	private static Music instance;

	public string[] tracks = { "Audio/musicLevel", "Audio/musicResults" };

	private AudioSource source;
	private int track;

	private void Awake() {
		instance = this;
		source = gameObject.AddComponent<AudioSource>();
		Play();
	}

	// the other track
	public static void SwitchMusic() {
		instance.track = 1 - instance.track;
		instance.Play();
	}

	private void Play() {
		source.clip = Resources.Load<AudioClip>(tracks[track]);
		source.Play();
	}

}
