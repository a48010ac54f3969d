/*
 * Routes a selection list's choice to HSController: each recognised mode label starts the matching
 * leaderboard coroutine on the assigned controller, and any other label does nothing.
 */
using UnityEngine;
using System.Collections;

public class HighScore : MonoBehaviour {
	
	public HSController HSController;
	public UILabel ShowScores;

	/// <summary>
	/// Matching is exact and case-sensitive, so list entries must equal these strings character for
	/// character. The coroutines run on HSController, so they stop if that object is disabled or
	/// destroyed.
	/// </summary>
	void OnSelectionChange(string selectedItem) {
		if (selectedItem == "High-Rise") {
			HSController.StartCoroutine(HSController.GetScoresHighRise());
		}
		if (selectedItem == "Speed Stack") {
			HSController.StartCoroutine(HSController.GetScoresSpeedStack());
		}
		if (selectedItem == "Pile Up") {
			HSController.StartCoroutine(HSController.GetScoresPileUp());
		}
		if (selectedItem == "Wall Stack") {
			HSController.StartCoroutine(HSController.GetScoresWallStack());
		}
		if (selectedItem == "Gap Stack") {
			HSController.StartCoroutine(HSController.GetScoresGapStack());
		}
		if (selectedItem == "Halfpipe") {
			HSController.StartCoroutine(HSController.GetScoresHalfpipe());
		}
		if (selectedItem == "Pyramid") {
			HSController.StartCoroutine(HSController.GetScoresPyramid());
		}
	}
}
