/*
 * Lets a crane carry cargo. The first contact with a layer-14 collider, while no truck holds the
 * cargo, parents it to that collider, makes it kinematic and records it on the truck. Release
 * undoes all three.
 */
using UnityEngine;

public class Cargo : MonoBehaviour {

	private Truck truck;

	// the crane part (layer 14) picks it up
	private void OnCollisionEnter(Collision _collision) {
		Collider other = _collision.contacts[0].otherCollider;
		if (truck == null && other.gameObject.layer == 14) {
			truck = other.GetComponentInParent<Truck>();
			truck.cargo = this;
			transform.SetParent(other.transform);
			GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	// falls free
	public void Release() {
		transform.SetParent(null);
		GetComponent<Rigidbody>().isKinematic = false;
		truck.cargo = null;
		truck = null;
	}

}
