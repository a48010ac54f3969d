/*
 * Slides the canon sideways at 1 unit per second while a Press flag is latched until its Release
 * call.
 */
using UnityEngine;

public class CanonMovement : MonoBehaviour {
	
	public GameObject canon;
	public bool isLeftPressed;
	public bool isRightPressed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isLeftPressed) {
			// The limit is tested on this object's x, while the translation is applied to canon in
			// its local axes.
			if (gameObject.transform.position.x > 2) {
				canon.transform.Translate(Vector3.left * Time.deltaTime);
			}
		}
		
		if (isRightPressed) {
			if (gameObject.transform.position.x < 22) {
				canon.transform.Translate(Vector3.right * Time.deltaTime);
			}
		}
	}
	
	
	public void PressLeft () {
		isLeftPressed = true;
	}
	public void ReleaseLeft () {
		isLeftPressed = false;
	}
	
	public void PressRight () {
		isRightPressed = true;
	}
	public void ReleaseRight () {
		isRightPressed = false;
	}
}
