/*
 * Turns on all seven assigned menu objects once, in Start; nothing here deactivates them later.
 */
using UnityEngine;

public class EnablePanels : MonoBehaviour {

	public GameObject menu1;
	public GameObject menu2;
	public GameObject menu3;
	public GameObject menu4;
	public GameObject menu5;
	public GameObject menu6;
	public GameObject menu7;
	// Use this for initialization
	void Start () {
		menu1.SetActive(true);
		menu2.SetActive(true);
		menu3.SetActive(true);
		menu4.SetActive(true);
		menu5.SetActive(true);
		menu6.SetActive(true);
		menu7.SetActive(true);
	}
	
}
