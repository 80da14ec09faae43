/*
 * Forwards trigger and collision events to the assigned Truck; for a collision it passes only the
 * other collider of the first contact.
 */
using UnityEngine;

public class TruckCollision : MonoBehaviour {
    public Truck truck;

	private void OnTriggerEnter (Collider other) {
		truck.TriggerEnter(other);
	}

	private void OnTriggerStay(Collider other) {
		truck.TriggerStay(other);
	}

	private void OnCollisionEnter(Collision collision) {
		truck.CollisionEnter(collision.contacts[0].otherCollider);
	}

}
