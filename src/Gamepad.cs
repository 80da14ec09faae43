using System.Collections.Generic;
using UnityEngine;

public class Gamepad : MonoBehaviour {

	// control name to its position
	public Dictionary<string, int> data = new Dictionary<string, int>();

}
