/*
 * Plays the hoop sound from the Player object's SoundController when anything collides with this
 * object.
 */
using UnityEngine;

public class HoopTrigger : MonoBehaviour {

	private SoundController soundController;

	// Use this for initialization
	void Awake () {
		soundController = GameObject.Find("Player").GetComponent<SoundController>();
	}
	
	void OnCollisionEnter (Collision collision) {
		soundController.PlayHoopSound();
	}
}
