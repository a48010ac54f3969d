/*
 * Switches the control buttons between the movement arrows and the rotation pair; each ButtonMode
 * call flips buttonModeString and shows only the new mode's pair.
 */
using UnityEngine;

public class GUIpanel : MonoBehaviour {

	public UIButton leftArrowButton;
	public UIButton rightArrowButton;
	public UIButton leftRotationButton;
	public UIButton rightRotationButton;
	
	public string buttonModeString = "RotationMode";
	public void ButtonMode() {
		// Ignored while timeScale is exactly 0.
		if (Time.timeScale != 0f) {
			if (buttonModeString == "MovementMode") {
				buttonModeString = "RotationMode";
				leftArrowButton.gameObject.SetActive(false);
				rightArrowButton.gameObject.SetActive(false);
				leftRotationButton.gameObject.SetActive(true);
				rightRotationButton.gameObject.SetActive(true);
				
			}
			
			else {
				// Any string other than MovementMode, including the initial RotationMode, switches
				// to movement; button visibility isn't set here before the first call.
				buttonModeString = "MovementMode";
				leftArrowButton.gameObject.SetActive(true);
				rightArrowButton.gameObject.SetActive(true);
				leftRotationButton.gameObject.SetActive(false);
				rightRotationButton.gameObject.SetActive(false);
			}
		}
	}
}
