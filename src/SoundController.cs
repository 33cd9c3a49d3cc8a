/*
 * Callers choose a sound by method and pass no clip. The ambiance calls rely on Awake having run,
 * since ambianceSource is set only there, and the effects rely on an AudioSource added to the
 * object ahead of this script.
 */
using UnityEngine;

/// <summary>
/// Plays each sound's clip, set in the scene, through the object's AudioSource. The ambiance loops on
/// an AudioSource of its own.
/// </summary>
public class SoundController : MonoBehaviour {

	public AudioClip menuSound;
	public AudioClip selectSound;
	public AudioClip startSound;
	public AudioClip shootSound;
	public AudioClip hoopSound;
	public AudioClip ballGroundSound;
	public AudioClip fenceSound;
	public AudioClip endSound;
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip ambianceSound;
	
	private AudioSource ambianceSource;

	// Use this for initialization
	void Awake () {
		// The audio property returns the object's first AudioSource, so this added source never
		// carries the one-shots when another was added before it.
		ambianceSource = gameObject.AddComponent<AudioSource>();
		ambianceSource.clip = ambianceSound;
		ambianceSource.loop = true;
	}
	
	public void PlayMenuSound () {
		audio.PlayOneShot(menuSound);
	}
	
	public void PlaySelectSound () {
		audio.PlayOneShot(selectSound);
	}
	
	public void PlayStartSound () {
		audio.PlayOneShot(startSound);
	}
	
	public void PlayShootSound () {
		audio.PlayOneShot(shootSound);
	}
	
	public void PlayHoopSound () {
		audio.PlayOneShot(hoopSound);
	}
	
	public void PlayBallGroundSound () {
		audio.PlayOneShot(ballGroundSound);
	}
	
	public void PlayFenceSound () {
		audio.PlayOneShot(fenceSound);
	}
	
	public void PlayEndSound () {
		audio.PlayOneShot(endSound);
	}
	
	public void PlayWinSound () {
		audio.PlayOneShot(winSound);
	}
	
	public void PlayLoseSound () {
		audio.PlayOneShot(loseSound);
	}
	
	public void PlayAmbianceSound () {
		ambianceSource.Play();
	}
	
	public void StopAmbianceSound () {
		ambianceSource.Stop();
	}
}
