using UnityEngine;

public class _InitialSettings {
	/// <summary>
	/// The game mode being played, as named in the high-score server's pages.
	/// </summary>
	public static string Gamemode = "HighRise";
	public static bool HASSAIDGRANITE;
	public static bool HASCHECKEDGRANITE;
	public static bool isPaused;

	public static void ResumeGame () {
		Time.timeScale = 1f;
		isPaused = false;
	}
}
