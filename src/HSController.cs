/*
 * Posts a finished run's score to the leaderboard server and fetches per-mode leaderboards into
 * three UI labels. PostScores builds a GET request whose script name comes from
 * _InitialSettings.Gamemode and waits for it. On success it resumes the game and, after a delay,
 * shows an interstitial ad and loads MainMenu; on failure it lets the player post again. The
 * GetScores coroutines differ only in the URL field they read, and they share the userNames,
 * userScores and userTimes accumulators and the label references.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class HSController : MonoBehaviour
{
	/// <summary>
	/// Cleared while a post is pending and set again when one fails; after a successful post it
	/// stays false until Start runs again.
	/// </summary>
	public static bool canpostscore;
	/// <summary>
	/// Set only after the server request returns without error.
	/// </summary>
	public static bool haspostedscore;
	public					UILabel				SubmitStatus;
	/// <summary>
	/// Raw response rows from the latest leaderboard fetch, one entry per newline-separated row.
	/// </summary>
	public					string[]			playerScores;


	/// <summary>
	/// Fields of the row currently being parsed, reused for every row.
	/// </summary>
	private 				string[]			showPlayerScores;
	public					UILabel				hsName;
	public					UILabel				hsScore;
	public					UILabel				hsTime;
	public					UIScrollView		resetScroll;
	/// <summary>
	/// Appended to name and score before hashing; it never appears in the request itself.
	/// </summary>
	private 				string				secretKey 			= "YOUR_SECRET_KEY";
	private 				string				addScoreUrl 		= string.Empty;
	public					string				HighRiseUrl 		= "http://www.scores.example/CrateStack/displayHighRise.php";
	public					string				SpeedStackUrl		= "http://www.scores.example/CrateStack/displaySpeedStack.php";
	public					string				PileUpUrl			= "http://www.scores.example/CrateStack/displayPileUp.php";
	public					string				WallStackUrl		= "http://www.scores.example/CrateStack/displayWallStack.php";
	public					string				HalfpipeUrl			= "http://www.scores.example/CrateStack/displayHalfpipe.php";
	public					string				GapStackUrl			= "http://www.scores.example/CrateStack/displayGapStack.php";
	public					string				PyramidUrl			= "http://www.scores.example/CrateStack/displayPyramid.php";
	/// <summary>
	/// Column text for the three labels, one line per leaderboard row. Rows are appended with +=,
	/// so each fetch empties these first.
	/// </summary>
	public					string				userNames			= string.Empty;
	public					string				userScores			= string.Empty;
	public					string				userTimes			= string.Empty;
	public static			string				scoresString		= string.Empty;


	void Start ()
	{
		// Both flags are static and outlive a scene, so resetting them here lets a newly loaded
		// controller accept a post again.
		canpostscore = true;
		haspostedscore = false;
	}

	/// <summary>
	/// Coroutine that submits one score; start it with StartCoroutine. name is URL-escaped, but
	/// score and time are appended as they are, so time must already be URL-safe.
	/// </summary>
	public IEnumerator PostScores(string name, int score, string time)
	{
		// Cleared up front, so callers that check it will not start a second post while this one
		// is pending.
		canpostscore = false;
		SubmitStatus.text = "Posting Score, Please Wait.....";

		// The mode name becomes part of the script name; for example, a Gamemode of "Pyramid"
		// requests addPyramid.php.
		addScoreUrl = "http://www.scores.example/CrateStack/add" + _InitialSettings.Gamemode + ".php?";
		// The hash covers name and score but not time; for example, name "Ann" and score 120 hash
		// the string "Ann120" followed by secretKey.
		string hash = Md5.Md5Sum (name + score + secretKey);
		
		string post_url = addScoreUrl + "name=" + WWW.EscapeURL (name) + "&score=" + score + "&time=" + time + "&hash=" + hash;
		
		WWW hs_post = new WWW (post_url);
		// Suspends until the request finishes; error is non-null if it failed.
		yield return hs_post;
		
		if (hs_post.error != null) 
		{
			// Repost re-enables posting, and the message set next replaces the one Repost writes.
			Repost ();
			SubmitStatus.text = "There was an error posting the\nhigh score. Please try again.";
			canpostscore = true;
		}
	
		// This is a second check rather than an else, but nothing changes hs_post in between, so
		// exactly one branch runs.
		if (hs_post.error == null) //if it posts correctly
		{
			SubmitStatus.text = "Score Sucessfully Posted!\nShowing Quick Advert...";
			haspostedscore = true;

			_InitialSettings.isPaused = false;
			// The delay runs as its own coroutine on this component, and PostScores finishes
			// without waiting for it.
			StartCoroutine(waitabit (3.0f));
		}
	}

	/// <summary>
	/// Coroutine that loads the High-Rise leaderboard into hsName, hsScore and hsTime. The response
	/// must be rows separated by '\n', each holding name, score and time separated by exactly six
	/// spaces.
	/// </summary>
	public IEnumerator GetScoresHighRise() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		// Scrolls back to the start so the new list is not shown at the previous offset.
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(HighRiseUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			// Example: "Ann      120      0:45\nBob      90      1:02\n" splits into three
			// entries, the last one empty. The loop stops one short of Length, so only the two
			// rows are parsed, and any text after the final newline is never shown.
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				// A row with fewer than two separators yields fewer than three fields, and the
				// indexing below then throws and ends the coroutine before the labels are filled.
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}		

	/// <summary>
	/// Same as the High-Rise reader, but reads SpeedStackUrl.
	/// </summary>
	public IEnumerator GetScoresSpeedStack() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(SpeedStackUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}
	
	/// <summary>
	/// Same as the High-Rise reader, but reads PileUpUrl.
	/// </summary>
	public IEnumerator GetScoresPileUp() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(PileUpUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}	
	
	/// <summary>
	/// Same as the High-Rise reader, but reads WallStackUrl.
	/// </summary>
	public IEnumerator GetScoresWallStack() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(WallStackUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}
	
	/// <summary>
	/// Same as the High-Rise reader, but reads GapStackUrl.
	/// </summary>
	public IEnumerator GetScoresGapStack() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(GapStackUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}
	
	/// <summary>
	/// Same as the High-Rise reader, but reads HalfpipeUrl.
	/// </summary>
	public IEnumerator GetScoresHalfpipe() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(HalfpipeUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}	
	
	/// <summary>
	/// Same as the High-Rise reader, but reads PyramidUrl.
	/// </summary>
	public IEnumerator GetScoresPyramid() 
	{
		userNames = string.Empty;
		userScores = string.Empty;
		userTimes = string.Empty;

		hsName.text = "Stacking Scores.\nPlease Wait...";
		hsScore.text = string.Empty;
		hsTime.text = string.Empty;
		resetScroll.ResetPosition();
		WWW hs_get = new WWW(PyramidUrl);
		yield return hs_get;
		
		if (hs_get.error != null) 
		{
			hsName.text = "Could not get\nScores.\nPlease Try Again";
		}	
		else 
		{	
			playerScores = hs_get.text.Split ('\n');
			for( var i = 0; i < playerScores.Length - 1; i++ )
			{
				showPlayerScores = Regex.Split(playerScores[i], "      ");
				userNames += showPlayerScores[0] + "\n";
				userScores += showPlayerScores[1] + "\n";
				userTimes += showPlayerScores[2] + "\n";
			}
			hsName.text = userNames;
			hsScore.text = userScores;
			hsTime.text = userTimes;
		}
	}

	/// <summary>
	/// Called on the failure path of PostScores so another attempt can start.
	/// </summary>
	void Repost()
	{
		canpostscore = true;
		SubmitStatus.text = "Could not post Scores. Try Again";
	}

	/// <summary>
	/// Runs after a successful post: resumes the game, waits, shows the interstitial through the
	/// AndroidAdMobController singleton, and then replaces the scene with MainMenu.
	/// </summary>
	IEnumerator waitabit (float seconds)
	{
		_InitialSettings.ResumeGame ();
		// WaitForSeconds follows Time.timeScale, so the delay elapses only while game time runs;
		// ResumeGame is called before it.
		yield return new WaitForSeconds (seconds);
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
		Application.LoadLevel ("MainMenu");
	}		
}
