using UnityEngine;

public class Dynamic : MonoBehaviour {

	private Rigidbody body;

	private void Awake() {
		// held still until a truck hits it
		body = GetComponent<Rigidbody>();
		body.isKinematic = true;
	}

	// set loose along the truck's velocity
	public void Hit(Truck _truck) {
		body.isKinematic = false;
		body.AddForce(_truck.sphere.velocity, ForceMode.VelocityChange);
	}

}
