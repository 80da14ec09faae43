/*
 * Plays a sound once, using one clip picked at random from a list separated by ", ", on a new
 * object that is destroyed after the clip's length. The bool overload picks a pitch between 0.9
 * and 1.1 or uses 1.
 */
using UnityEngine;

public static class Audio {

	// one of the ", "-separated clips, its source goes when it ends
	public static void Play(string _clips, float _pitch, float _volume) {
		string[] clips = _clips.Split(", ");
		AudioSource source = new GameObject("audio").AddComponent<AudioSource>();
		source.clip = Resources.Load<AudioClip>(clips[Random.Range(0, clips.Length)]);
		source.pitch = _pitch;
		source.volume = _volume;
		source.Play();
		Object.Destroy(source.gameObject, source.clip.length);
	}

	public static void Play(string _clips, bool _randomPitch, float _volume) {
		Play(_clips, _randomPitch ? Random.Range(.9f, 1.1f) : 1, _volume);
	}

}
