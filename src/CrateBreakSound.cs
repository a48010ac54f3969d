using UnityEngine;

public class CrateBreakSound : MonoBehaviour {
	
	public AudioClip[] breakSound;
	
	// Use this for initialization
	void Start () {
		// Random.Range with ints excludes the maximum, so this picks index 0 to 3 and needs at
		// least four clips.
		audio.clip = breakSound[Random.Range(0, 4)];
		audio.pitch = Random.Range(0.7f, 1.1f);
		audio.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
