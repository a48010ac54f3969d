using UnityEngine;

public class Clouds : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Time.time grows without bound, but Vector3.Lerp clamps t to 1, so the clouds drift for
		// 50 seconds and then rest at x = -25.
		transform.position = Vector3.Lerp(new Vector3(2, 5, -11), new Vector3(-25, 5, -11), 0.02f * Time.time);
	}
}
