/*
 * Loads a scene by handing its name to the SceneManager.
 */
using UnityEngine.SceneManagement;

public static class Loading {

	public static void LoadScene(string _scene) {
		SceneManager.LoadScene(_scene);
	}

}
