/*
 * When a crate still tagged Crate hits the floor, destroys it and spawns a bust effect matching
 * its mass. It also drops highestCrate to the floor's y and resets the streak and granite flags.
 */
using UnityEngine;

public class Floor : MonoBehaviour {
	public GameObject crateBustParticle;
	public GameObject graniteBustParticle;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void OnCollisionEnter (Collision crate) {
		// Mass 1 is a plain crate and 4 is granite as set by Crate; other masses and Sleeping
		// Crate tags are ignored.
		if (crate.gameObject.tag == "Crate" && crate.gameObject.rigidbody.mass == 1) {
			CameraZoom.highestCrate = transform.position.y;
			Destroy(crate.gameObject);
			// Destroy is deferred to the end of the frame, so the crate's position is still valid
			// here.
			Instantiate(crateBustParticle, crate.transform.position, Quaternion.identity);
			Crate.ALLBONUSCRATE = false;
			bonuses.CRATESINAROW = 0;
			_InitialSettings.HASSAIDGRANITE = false;
			_InitialSettings.HASCHECKEDGRANITE = false;
		}
		
		else if (crate.gameObject.tag == "Crate" && crate.gameObject.rigidbody.mass == 4) {
			CameraZoom.highestCrate = transform.position.y;
			Destroy(crate.gameObject);
			Instantiate(graniteBustParticle, crate.transform.position, Quaternion.identity);
			Crate.ALLBONUSCRATE = false;
			bonuses.CRATESINAROW = 0;
			_InitialSettings.HASSAIDGRANITE = false;
			_InitialSettings.HASCHECKEDGRANITE = false;
		}
	}
}
