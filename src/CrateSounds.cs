/*
 * Plays a random crate clip on trigger entry, louder for faster crates, only while
 * enableSoundCheck holds.
 */
using UnityEngine;

public class CrateSounds : MonoBehaviour {
	
	public AudioClip[] crateSound;
	
	void OnTriggerEnter (Collider other) {
		if (Crate.enableSoundCheck == true) {
			audio.clip = crateSound[Random.Range(0, 3)];
			audio.pitch = Random.Range(0.8f, 1.2f);
			audio.volume = Crate.crateVolume / 4;
			audio.Play();
		}
	}
}
