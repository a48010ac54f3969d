/*
 * Each frame, eases the main camera's orthographic size and this object's position toward targets
 * picked from a band table keyed on highestCrate. Crate raises highestCrate to the tallest resting
 * crate's y, and Floor drops it back to the floor's y. Higher bands both widen the view and lift
 * the camera, so the stack stays in frame as it grows. The x target follows focusObject, z stays
 * at -11, and both additional offsets are added in every band, shifting the whole table.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour {
	
	public static float previousHighestCrate = 0;
	/// <summary>
	/// Static and shared with Crate and Floor; it holds a world y that is compared directly against
	/// the band limits below.
	/// </summary>
	public static float highestCrate;
	
	/// <summary>
	/// Lerp factor per second: with zoomSpeed 0.5 and a 0.02 s frame, each frame closes 1% of the
	/// remaining gap, an ease that slows as it nears the target; if deltaTime * zoomSpeed reaches
	/// 1, Lerp clamps t and snaps to the target.
	/// </summary>
	public float zoomSpeed = 0.5f;
	/// <summary>
	/// Used only by the lowest band (below 7) as the base size and height, before the additional
	/// offsets.
	/// </summary>
	public float initialCameraSize = 5;
	public float initialCameraHeight = 4;
	public GameObject focusObject;
	public float additionlCameraSize;
	public float additionalCameraHeight;
	

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Bands are 2 units wide from 7 upward and checked in order; e.g. highestCrate 12.3 falls
		// in 11–13, targeting size additionlCameraSize + 9 and height additionalCameraHeight + 7.
		if (highestCrate >= 7 && highestCrate < 9) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 6.5f, Time.deltaTime * zoomSpeed);
			// Lerping the whole position also pulls x toward focusObject with the same lag as the
			// zoom.
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 5, -11), Time.deltaTime * zoomSpeed);
		}
		
		else if (highestCrate >= 9 && highestCrate < 11) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 7.8f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 6, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 11 && highestCrate < 13) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 9f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 7, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 13 && highestCrate < 15) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 10.4f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 8, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 15 && highestCrate < 17) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 11.6f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 9, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 17 && highestCrate < 19) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 12.8f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 10, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 19 && highestCrate < 21) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 14.2f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 11, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 21 && highestCrate < 23) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 15.5f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 12, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 23 && highestCrate < 25) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 16.8f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 13, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 25 && highestCrate < 27) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 18f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 14, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 27 && highestCrate < 29) {
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 19.4f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 15, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate >= 29) {
			// Open-ended top band: any height from 29 up keeps the widest view.
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + 20.6f, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + 16, -11), Time.deltaTime * zoomSpeed);
		}
		else if (highestCrate < 8) {
			// Reached only for values below 7, because 7 to 8 is already caught by the first band;
			// the < 8 test therefore never fails here, making this the default, including the
			// initial 0.
			Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, additionlCameraSize + initialCameraSize, Time.deltaTime * zoomSpeed);
			gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, new Vector3(focusObject.transform.position.x, additionalCameraHeight + initialCameraHeight, -11), Time.deltaTime * zoomSpeed);
		}
	}
}
