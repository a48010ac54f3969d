/*
 * Shows the drag beacon while the left mouse button stays held after pressing on an object named
 * BaseCrate.
 */
using UnityEngine;

public class DragBeacon : MonoBehaviour {
    public GameObject dragBeacon;
    public string whatClicked = "";

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // The name is captured only on press, so dragging off the crate keeps the beacon
                // until release.
                whatClicked = hit.transform.gameObject.name;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            whatClicked = "";
        }
        
        // A timeScale below 0.1, as when paused, hides it.
        if (whatClicked == "BaseCrate" && Time.timeScale >= 0.1)
        {
            dragBeacon.renderer.enabled = true;
        }
        else
        {
            dragBeacon.renderer.enabled = false;
        }
	}
}
