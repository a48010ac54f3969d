/*
 * Plays a randomly pitched sound on hitting Floor, and when off-screen stops the crate and resets
 * it to a start position that depends on the game mode.
 */
using UnityEngine;

public class BaseCrate : MonoBehaviour {
	void OnCollisionEnter(Collision other)
	{
	
		if(other.gameObject.name == "Floor"){

			audio.pitch = Random.Range(0.9f, 1.1f);
			audio.Play();
		}
	}

	void Update()
	{
		if(!renderer.isVisible)
		{
			rigidbody.velocity = Vector3.zero;
			if(_InitialSettings.Gamemode == "WallStack"){
				transform.position = new Vector3(-1.75f, 1f, 0f);
			}else{
				transform.position = new Vector3(0.2f, 1f, 0f);
			}
		}
	}
}
