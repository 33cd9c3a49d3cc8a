using UnityEngine;

public class BasketTrigger : MonoBehaviour {

	private Player player;

	// Use this for initialization
	void Awake () {
		// Needs a GameObject named "Player" with a Player in the scene when this wakes.
		player = GameObject.Find("Player").GetComponent<Player>();
	}
	
	void OnTriggerEnter (Collider other) {
		player.ShowBasket();
	}
}
