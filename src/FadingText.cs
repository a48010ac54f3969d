/*
 * Destroys its object 1.5 seconds after Start; WaitForSeconds uses scaled time, so it stalls while
 * timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class FadingText : MonoBehaviour {
	// Use this for initialization
	void Start () {
		StartCoroutine(destroy(1.5f));
	}
	
	private IEnumerator destroy(float seconds) {
		yield return new WaitForSeconds(seconds);
		DestroyMe();
	}
	
	public void DestroyMe () {
		Destroy(this.gameObject);
	}
}
