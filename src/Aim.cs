/*
 * Rotates its transform in small steps while on-screen rotate buttons are held, builds up a launch
 * power while fire is held, and launches one crate with a random spin on the frame after fire is
 * released. The Press and Release methods only set flags, and Update acts on them each frame.
 * Static fields such as powerTime, antiClockwise, hasPlacedBase and dblPower are shared with other
 * classes. Crates are launched only while hasPlacedBase is true, and Start sets it to true.
 */
using System;
using UnityEngine;

public class Aim : MonoBehaviour
{
	public GameObject player;
	public GameObject basePrefab;
	Vector3 aimtarget_pos;
	Vector3 object_pos;
	float angle;
	public Transform crateSpawnPoint;
	public AudioClip bangSound;
	/// <summary>
	/// Grows by 5 per second while fire is held, capped at 10. For example, holding for 1 s gives
	/// 5, so the launch force is 5 × 140 × dblPower = 700 along transform.up.
	/// </summary>
	public static float powerTime;
	public GameObject cratePrefab;
	public static bool antiClockwise;
	public GameObject blastParticle;
	public static bool hasPlacedBase;
	public static bool gameStarted;
	public float baseCrateCount = 0f;
	public GameObject inGameMenu; 
	public UILabel startText;
	public static float dblPower = 1f;

	public bool isFirePressed;
	public string whatClicked = string.Empty;

	float minSpin = 5f;
	float maxSpin = 50f;

	bool isLeftRotatePressed;
	bool isRightRotatePressed;
	Vector3 axis = Vector3.forward;
	float anglePerUpdate = 0.5f;
	/// <summary>
	/// Starts true so that no crate launches before the first ReleaseFire. ReleaseFire clears it,
	/// and CrateShoot sets it again so each release launches exactly one crate.
	/// </summary>
	bool hasFired = true;

	void Awake()
	{
		antiClockwise = true;
	}

	void Start ()
	{
		bonuses.CRATESINAROW = 0.0f;
		gameStarted = false;
		hasPlacedBase = true;
		gameStarted = true;

		transform.rotation = Quaternion.Euler(new Vector3(0f,0f,12f));
	}

	void Update ()
	{
		AimSystem();
		ClickCheck();

		if (hasPlacedBase == true)
		{
			CrateShoot();
		}

		if (Input.GetMouseButtonUp(0)){
			RotationCheckbox.onCheckbox = false;
			whatClicked = string.Empty;
		}

		// The baseCrateCount check allows only one base. Because of the else, the release of that
		// same click is what sets hasPlacedBase.
		if (hasPlacedBase == false && Time.timeScale >= 0.1f) {
			if(Input.GetMouseButtonDown(0) && baseCrateCount <= 0)
			{
				baseCrateCount ++;
				Vector3 m = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				// Only x comes from the mouse; the base is placed at a fixed height of 2 and z of
				// 0.
				Instantiate(basePrefab, new Vector3(m.x, 2f, 0f), Quaternion.identity);
				startText.text = string.Empty;
				FadingTextManager.spawnText = "GO";
				gameStarted = true;
			}
			else if (Input.GetMouseButtonUp(0) && gameStarted == true)
			{
				hasPlacedBase = true;
			}
		}
	}

	void ClickCheck()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
				whatClicked = hit.transform.gameObject.name;
		}
	}

	void AimSystem(){
		if (isLeftRotatePressed)
		{
			// Multiplying on the right turns about the local z axis by 0.5 degrees per frame, so
			// the turn speed follows the frame rate.
			transform.rotation = transform.rotation * Quaternion.AngleAxis(anglePerUpdate, axis);
		}
		if (isRightRotatePressed)
		{
			transform.rotation = transform.rotation * Quaternion.AngleAxis(anglePerUpdate, -axis);
		}

	}

	void CrateShoot()
	{
			if (antiClockwise == true)
			{
				minSpin = 5f;
				maxSpin = 50f;
			}
			else
			{
				minSpin = -5f;
				maxSpin = -50f;
			}

			if(isFirePressed)
			{
				powerTime += Time.deltaTime * 5f;
				if(powerTime >= 10){
					powerTime = 10;
				}
			}
			if (isFirePressed == false && hasFired == false)
			{
				GameObject newCrate = (GameObject) Instantiate(cratePrefab, crateSpawnPoint.position, Quaternion.identity);
				Instantiate(blastParticle, new Vector3(crateSpawnPoint.position.x, crateSpawnPoint.position.y + -0.5f, crateSpawnPoint.position.z + -0.5f), transform.rotation);
				newCrate.rigidbody.AddForce(transform.up * powerTime * 140f * dblPower);
				// Only the z torque varies. Its sign comes from antiClockwise: 5 to 50 when true,
				// -5 to -50 when false.
				newCrate.rigidbody.AddTorque(new Vector3(UnityEngine.Random.Range(0,0), UnityEngine.Random.Range(0,0), UnityEngine.Random.Range(minSpin, maxSpin)));
				powerTime = 0f;
				audio.clip = bangSound;
				audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
				audio.Play();

				hasFired = true;
			}
	}

	public void PressFire()
	{
		// While time scale is zero, presses and releases are ignored, so the flags keep their old
		// values.
		if (Time.timeScale != 0f) {
			isFirePressed = true;
		}
	}

	public void ReleaseFire()
	{
		if (Time.timeScale != 0f) {
			isFirePressed = false;
			hasFired = false;
		}
	}

	public void PressLeftRotate()
	{
	if (Time.timeScale != 0f) {
		isLeftRotatePressed = true;
		}
	}
	
	public void PressRightRotate()
	{
		if (Time.timeScale != 0f) {
			isRightRotatePressed = true;
		}
	}

	public void ReleaseLeftRotate()
	{
		if (Time.timeScale != 0f) {
			isLeftRotatePressed = false;
		}
	}
	
	public void ReleaseRightRotate()
	{
		if (Time.timeScale != 0f) {
			isRightRotatePressed = false;
		}
	}
}
