/*
 * A component whose Start and Update are both empty, so attaching it has no effect.
 */
using UnityEngine;

public class LoadAd : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
