/*
 * Polls the static spawnText each frame; for GO or GRANITE it spawns the matching prefab at this
 * object, parents it to panel, then clears the request.
 */
using UnityEngine;

public class FadingTextManager : MonoBehaviour {
	public static string spawnText = "";
	public GameObject goPrefab;
	public GameObject granitePrefab;
	public Transform panel; 
	
	// Update is called once per frame
	void Update () {
		if (spawnText == "GO") {
			InsGo();
			// Clearing makes each request spawn once; two requests set in one frame leave only the
			// last.
			spawnText = "";
		}
		
		else if (spawnText == "GRANITE") {
			InsGranite();
			spawnText = "";
		}
	}
	
	void InsGo () {
		GameObject clone;
		clone = (GameObject) Instantiate(goPrefab, transform.position, Quaternion.identity);
		clone.transform.parent = panel;
	}
	
	void InsGranite () {
		GameObject clone;
		clone = (GameObject) Instantiate(granitePrefab, transform.position, Quaternion.identity);
		clone.transform.parent = panel;
	}
	
	
}
