using UnityEngine;

public class Bonus : MonoBehaviour {

	// collected, the pickup disappears
	public void Hit(Truck _truck) {
		GameController.bonus = true;
		Destroy(gameObject);
	}

}
