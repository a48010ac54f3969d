/*
 * Tracks each crate's motion through its tag and reports resting heights to
 * CameraZoom.highestCrate. Each shot crate that settles counts once toward bonuses.CRATESINAROW,
 * and from two in a row, counted crates turn granite unless they have seen ALLBONUSCRATE false.
 */
using UnityEngine;

public class Crate : MonoBehaviour {
	public static float crateVolume;
	public Material Granite;
	public bool shotProperly;
	public bool countTowardBonus;
	public bool hasCountedCrate;
	public static bool ALLBONUSCRATE;
	public bool isThisBonusCrate;
	public GameObject graniteParticle;
	public bool graniteYet;
	public bool hasPlayedSound;

	public float velocitySpeed;
	public static bool enableSoundCheck;

	// Use this for initialization
	void Start () {
		shotProperly = false;
		// Each new crate turns the shared flag back on, so a floor hit disqualifies only crates
		// that see it before the next spawn.
		ALLBONUSCRATE = true;
		isThisBonusCrate = true;
		countTowardBonus = false;
		hasCountedCrate = false;
		graniteYet = false;
	}
	
	// Update is called once per frame
	void Update () {
		velocitySpeed = rigidbody.velocity.magnitude;
	}
	
	void LateUpdate () {
		// Height is read before retagging, so it uses the previous frame's tag.
		if (gameObject.tag == "Sleeping Crate") {
			if (transform.position.y > CameraZoom.highestCrate) {
				CameraZoom.highestCrate = transform.position.y;
			}
		}
		if (rigidbody.velocity.magnitude > 1) {
			gameObject.tag = "Crate";
			shotProperly = true;
			enableSoundCheck = true;
		}
		else if (rigidbody.velocity.magnitude < 0.05 && shotProperly == true) {
			gameObject.tag = "Sleeping Crate";
			countTowardBonus = true;
			enableSoundCheck = false;
		}
		if (transform.localPosition.y <= -10) {
			Destroy(gameObject);
		}
		
		
		
		
		
		crateVolume = rigidbody.velocity.magnitude;
		
		if (ALLBONUSCRATE == false) {
			isThisBonusCrate = false;
		}
		
		if (countTowardBonus == true && hasCountedCrate == false) {
			bonuses.CRATESINAROW++;
			hasCountedCrate = true;
		}
		
		
		
		if (bonuses.CRATESINAROW >= 2 && isThisBonusCrate == true && hasCountedCrate == true) {
			rigidbody.mass = 4;
			renderer.material = Granite;
			if (_InitialSettings.HASSAIDGRANITE == false) {
				FadingTextManager.spawnText = "GRANITE";
				_InitialSettings.HASSAIDGRANITE = true;
			}
			
			if (graniteYet == false) {
				Instantiate(graniteParticle, new Vector3(transform.position.x, transform.position.y, transform.position.z + -1), Quaternion.identity);
				graniteYet = true;
			}
		}
	}
}
