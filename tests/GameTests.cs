/*
 * The tests rebuild the example scene, drive it with the same typed lines as Example.Run, then
 * check positions, statics, labels and console output. Expected numbers follow from frame counts:
 * a wait adds 60 frames per second, and each other line adds one. Scores go through one server
 * started from the ScoreServer assembly on a free loopback port. Setting HttpClient.DefaultProxy
 * to that server sends the game's requests to it, and a proxy on a port with no listener makes
 * them fail.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Each test runs the example's scene through the engine stand-in's frame loop; the scene and the
// scripts' statics are shared, so the tests run one at a time.
public class GameTests {
	/// <summary>
	/// A static initializer, so the server starts once, when the class is first used, and is shared
	/// by every test.
	/// </summary>
	static readonly string server = StartServer();

	/// <summary>
	/// Port 0 lets the system pick a free port, which is freed again on Stop. With nothing
	/// listening there, it also serves as a proxy that refuses connections.
	/// </summary>
	static string FreeLoopback () {
		var free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		var url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		return url;
	}

	static string StartServer () {
		var url = FreeLoopback();
		// The top-level program's entry point blocks in app.Run, so it runs on a pool thread with
		// --urls set to the chosen address.
		Task.Run(() => Assembly.Load("ScoreServer").EntryPoint.Invoke(null, new object[] { new[] { "--urls", url } }));
		// Polls a TCP connection up to 100 times at 100 ms, about 10 s, and returns the URL
		// whether or not the server came up.
		for (int i = 0; i < 100; i++)
			try {
				using (new TcpClient("127.0.0.1", new Uri(url).Port))
					break;
			} catch (SocketException) {
				Thread.Sleep(100);
			}
		return url;
	}

	static void Do (params string[] lines) {
		foreach (var line in lines)
			Example.Run(line);
	}

	static void Click (string upOrDown, Vector3 at) {
		// Converts a world point to the main camera's pixels so the mouse line lands on that
		// object.
		var point = Camera.main.WorldToScreenPoint(at);
		Example.Run(FormattableString.Invariant($"mouse {upOrDown} {point.x} {point.y}"));
	}

	static float Angle () {
		var up = Example.aim.transform.up;
		return MathF.Atan2(-up.x, up.y) * 180 / MathF.PI;
	}

	static GameObject[] Named (string name) => Engine.objects.Where(o => o.name == name).ToArray();

	static GameObject[] Crates () => Engine.objects.Where(o => o.GetComponent<Crate>() != null).ToArray();

	// Holds fire for a frame and the given seconds, then releases it.
	static void Fire (float seconds) {
		// Fire(1) charges for 61 frames: one for the press line and 60 for the wait. The release
		// line then adds another frame.
		Do("Aim.PressFire", FormattableString.Invariant($"wait {seconds}"), "Aim.ReleaseFire");
	}

	[Fact]
	public void FireLaunchesOneCrateWithTheChargedPower () {
		Example.Build();
		Do("Aim.PressFire", "wait 1");
		float power = Aim.powerTime;
		// 61 frames of 1/60 s at 5 power a second gives about 5.083.
		Assert.Equal(61 * 5 / 60f, power, 3);
		Do("Aim.ReleaseFire");
		var crate = Assert.Single(Crates());
		var up = Example.aim.transform.up;
		Assert.Equal(new Vector3(4, 2, 0), crate.transform.position);
		// The crate is made after that frame's physics step, so it is still at the spawn point.
		// Its velocity is one 0.02 s force step of power × 140 along the launcher, at mass 1.
		Assert.Equal((up * (power * 140 * 0.02f)).ToString(), crate.rigidbody.velocity.ToString());
		Assert.InRange(crate.rigidbody.angularVelocity.z, 5 * 0.02f, 50 * 0.02f);
		Assert.Single(Named("Blast Particle"));
		var bang = Example.aim.audio;
		Assert.Equal("bang", bang.clip.name);
		Assert.InRange(bang.pitch, 0.9f, 1.1f);
		Assert.Equal(0, Aim.powerTime);
	}

	[Fact]
	public void FireIgnoresPauseCapsPowerAndSpinsClockwise () {
		Example.Build();
		// A press while time is stopped charges nothing, even once time runs again.
		Do("Time.timeScale = 0", "Aim.PressFire", "Time.timeScale = 1", "wait 1");
		Assert.Equal(0, Aim.powerTime);
		Do("Aim.antiClockwise = false");
		Fire(3);
		var crate = Assert.Single(Crates());
		// Fire(3) would reach about 15 power, but the speed shows it capped at 10: 10 × 140 × 0.02
		// = 28.
		Assert.Equal(10 * 140 * 0.02f, crate.rigidbody.velocity.magnitude, 3);
		Assert.InRange(crate.rigidbody.angularVelocity.z, -50 * 0.02f, -5 * 0.02f);
	}

	[Fact]
	public void RotateButtonsTurnTheLauncherHalfADegreeAFrame () {
		Example.Build();
		Assert.Equal(12, Angle(), 3);
		Do("Aim.PressLeftRotate", "wait 1", "Aim.ReleaseLeftRotate");
		// The press frame plus 60 wait frames, at 0.5 degrees each, turn the launcher 30.5 degrees
		// from its starting 12.
		Assert.Equal(12 + 0.5f * 61, Angle(), 2);
		Do("Aim.PressRightRotate", "Aim.ReleaseRightRotate");
		// Pressing right for one frame undoes one frame of the left turn.
		Assert.Equal(12 + 0.5f * 60, Angle(), 2);
		Do("Time.timeScale = 0", "Aim.PressLeftRotate", "wait 1");
		Assert.Equal(12 + 0.5f * 60, Angle(), 2);
	}

	[Fact]
	public void ArrowsMoveTheCannonWithinItsLimits () {
		Example.Build();
		Do("CanonMovement.PressRight", "wait 1", "CanonMovement.ReleaseRight");
		Assert.Equal(4 + 61 / 60f, Example.cannon.transform.position.x, 3);
		// The spawn point moves with the cannon, being parented through the launcher.
		Assert.Equal(Example.cannon.transform.position.x, Example.aim.crateSpawnPoint.position.x);
		Do("CanonMovement.PressLeft", "wait 5", "CanonMovement.ReleaseLeft");
		// Five seconds left stops the cannon near x 2; two seconds right from 21.5 stops it near
		// 22.
		Assert.InRange(Example.cannon.transform.position.x, 1.98f, 2);
		Example.cannon.transform.position = new Vector3(21.5f, 0.5f, 0);
		Do("CanonMovement.PressRight", "wait 2");
		Assert.InRange(Example.cannon.transform.position.x, 22, 22.02f);
	}

	[Fact]
	public void ButtonModeSwapsArrowsAndRotationButtons () {
		Example.Build();
		bool[] Showing () => Example.buttons.Select(b => b.gameObject.activeSelf).ToArray();
		Do("GUIpanel.ButtonMode");
		Assert.Equal(new[] { true, true, false, false }, Showing());
		// With time stopped, ButtonMode leaves the buttons as they were.
		Do("Time.timeScale = 0", "GUIpanel.ButtonMode");
		Assert.Equal(new[] { true, true, false, false }, Showing());
		Do("Time.timeScale = 1", "GUIpanel.ButtonMode");
		Assert.Equal(new[] { false, false, true, true }, Showing());
	}

	[Fact]
	public void LandedCratesMakeAStreakThatTurnsGranite () {
		Example.Build();
		// The wait lets the base crate land before anything is fired.
		Do("_InitialSettings.HASSAIDGRANITE = false", "wait 1");
		Fire(0.7f);
		Do("wait 3");
		var first = Assert.Single(Crates());
		Assert.Equal("Sleeping Crate", first.tag);
		Assert.Equal(1, bonuses.CRATESINAROW);
		// The first crate rests on the base crate, which is 1 high with its top at y 1, so its
		// centre is 1.5. The next is 2.5.
		Assert.Equal(1.5f, CameraZoom.highestCrate);
		Assert.Equal(1, first.rigidbody.mass);
		Fire(0.7f);
		Do("wait 3");
		Assert.Equal(2, bonuses.CRATESINAROW);
		Assert.Equal(2.5f, CameraZoom.highestCrate);
		// A streak of two makes every crate granite, with mass 4 and the Granite material.
		Assert.All(Crates(), crate => Assert.Equal((4f, "Granite"), (crate.rigidbody.mass, crate.renderer.material.name)));
		Assert.Equal(2, Named("Granite Particle").Length);
		Assert.True(_InitialSettings.HASSAIDGRANITE);
		Assert.Single(Named("GRANITE"));
	}

	[Fact]
	public void CrateThatReachesTheFloorBreaks () {
		Example.Build();
		// The preset streak shows that a floor landing resets it to 0 and clears both granite
		// flags.
		Do("bonuses.CRATESINAROW = 3", "_InitialSettings.HASSAIDGRANITE = true", "wait 1");
		// Even Fire(0) runs two frames, the press and the release, so a weak crate is launched.
		Fire(0);
		Do("wait 2");
		Assert.Empty(Crates());
		var bust = Assert.Single(Named("Crate Bust"));
		Assert.StartsWith("break", bust.GetComponent<AudioSource>().clip.name);
		Assert.True(bust.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, bonuses.CRATESINAROW);
		// -0.5 is the floor's own y.
		Assert.Equal(-0.5f, CameraZoom.highestCrate);
		Assert.False(_InitialSettings.HASSAIDGRANITE || _InitialSettings.HASCHECKEDGRANITE);
	}

	[Fact]
	public void GraniteBreaksAsGraniteAndFallenCratesGo () {
		Example.Build();
		Fire(0);
		// Mass 4 is what makes the floor break the crate as granite.
		Crates()[0].rigidbody.mass = 4;
		Do("wait 2");
		Assert.Single(Named("Granite Bust"));
		Assert.Empty(Named("Crate Bust"));
		Fire(0);
		// Placed far below the floor, the crate is gone within six frames.
		Crates()[0].transform.position = new Vector3(0, -10, 0);
		Do("wait 0.1");
		Assert.Empty(Crates());
	}

	[Fact]
	public void CameraEasesTowardTheHighestCratesBand () {
		Example.Build();
		Do("CameraZoom.highestCrate = 8", "wait 2");
		var camera = Example.view.GetComponent<Camera>();
		// Each frame closes 0.5/60 of the remaining gap. After 121 frames, the set line plus 120,
		// about 0.635 of the way is covered.
		float eased = 1 - MathF.Pow(1 - 0.5f / 60, 121);
		Assert.Equal(5 + 1.5f * eased, camera.orthographicSize, 2);
		Assert.Equal(4 + 1 * eased, Example.view.transform.position.y, 2);
		Do("CanonMovement.PressRight", "wait 20");
		// The camera follows the cannon, which stops near x 22.
		Assert.InRange(Example.view.transform.position.x, 19, 22);
		Do("CameraZoom.highestCrate = 0", "wait 60");
		Assert.Equal(5, camera.orthographicSize, 2);
	}

	[Fact]
	public void CloudsDriftFor50Seconds () {
		Example.Build();
		Do("wait 25");
		// Clouds drift 0.54 units a second of game time from x 2. After 50 s they reach 2 − 27 =
		// -25 and stop there.
		Assert.Equal(2 - 27 * 0.02f * Time.time, Example.clouds.transform.position.x, 3);
		Do("wait 30");
		Assert.Equal(-25, Example.clouds.transform.position.x);
	}

	[Fact]
	public void BaseCrateThudsAndComesBackFromOffScreen () {
		Example.Build();
		Do("wait 1");
		var thud = Example.baseCrate.GetComponent<AudioSource>();
		Assert.True(thud.isPlaying);
		Assert.Equal("thud", thud.clip.name);
		// At rest, the base crate's centre is 0.5 above the floor's top.
		Assert.Equal(new Vector3(0.2f, 0.5f, 0), Example.baseCrate.transform.position);
		Example.baseCrate.transform.position = new Vector3(40, 5, 0);
		Do("wait 0.02");
		// One frame off screen brings the base crate back to (0.2, 1) with no velocity, or to x
		// -1.75 in WallStack.
		Assert.Equal(new Vector3(0.2f, 1, 0), Example.baseCrate.transform.position);
		Assert.Equal(Vector3.zero, Example.baseCrate.rigidbody.velocity);
		Example.baseCrate.transform.position = new Vector3(40, 5, 0);
		_InitialSettings.Gamemode = "WallStack";
		Do("wait 0.02");
		_InitialSettings.Gamemode = "HighRise";
		Assert.Equal(new Vector3(-1.75f, 1, 0), Example.baseCrate.transform.position);
	}

	[Fact]
	public void CrateEnteringTheStackKnocksAtItsSpeed () {
		// Set before Build, so the crates made afterwards read it.
		Crate.enableSoundCheck = false;
		Example.Build();
		var knock = Example.stack.GetComponent<AudioSource>();
		Assert.False(knock.isPlaying);
		Fire(0.18f);
		float speed = 0;
		// Records crateVolume before each frame until the knock plays, within 120 frames, and
		// expects the volume to be that speed over 4.
		for (int i = 0; i < 120 && !knock.isPlaying; i++) {
			speed = Crate.crateVolume;
			Engine.Frame();
		}
		Assert.StartsWith("knock", knock.clip.name);
		Assert.InRange(speed, 1, 3.9f);
		Assert.Equal(speed / 4, knock.volume, 4);
	}

	[Fact]
	public void CaptionsShowUnderThePanelFor1Point5Seconds () {
		Example.Build();
		Do("FadingTextManager.spawnText = GO");
		Assert.Equal(Example.panel.transform, Assert.Single(Named("GO")).transform.parent);
		// The caption still exists at 1.4 s and is gone by 1.6 s.
		Do("wait 1.4");
		Assert.Single(Named("GO"));
		Do("wait 0.2");
		Assert.Empty(Named("GO"));
	}

	[Fact]
	public void PanelsSwitchEveryMenuOn () {
		Example.Build();
		// Build's single frame already switches all seven menus on.
		Assert.All(Example.menus, menu => Assert.True(menu.activeSelf));
	}

	[Fact]
	public void PressingTheBaseCrateShowsTheBeacon () {
		Example.Build();
		Do("wait 1");
		var drag = Example.beacon.GetComponent<DragBeacon>();
		Click("down", Example.baseCrate.transform.position);
		Assert.Equal(("BaseCrate", "BaseCrate"), (Example.aim.whatClicked, drag.whatClicked));
		Assert.True(Example.beacon.renderer.enabled);
		Click("up", Example.baseCrate.transform.position);
		Assert.Equal(("", ""), (Example.aim.whatClicked, drag.whatClicked));
		Assert.False(Example.beacon.renderer.enabled);
		Do("Time.timeScale = 0");
		Click("down", Example.baseCrate.transform.position);
		Assert.Equal("BaseCrate", drag.whatClicked);
		// With time stopped, the click is still recorded but the beacon stays hidden.
		Assert.False(Example.beacon.renderer.enabled);
	}

	[Fact]
	public void FirstPressPlacesOneBaseCrate () {
		Example.Build();
		// A press and release while paused places no second base crate.
		Do("Aim.hasPlacedBase = false", "Time.timeScale = 0", "mouse down 640 360", "mouse up 640 360", "Time.timeScale = 1");
		Assert.Single(Named("BaseCrate"));
		Do("mouse down 960 360");
		// Named returns objects in creation order, so index 1 is the new base crate. It is placed
		// under the pointer's x at y 2.
		Assert.Equal(new Vector3(Camera.main.ScreenToWorldPoint(new Vector3(960, 360, 0)).x, 2, 0), Named("BaseCrate")[1].transform.position);
		Assert.Equal("", Example.aim.startText.text);
		Assert.Single(Named("GO"));
		Assert.False(Aim.hasPlacedBase);
		Do("mouse up 960 360", "mouse down 640 360");
		Assert.True(Aim.hasPlacedBase);
		Assert.Equal(2, Named("BaseCrate").Length);
	}

	[Fact]
	public void ViewportFitsTheCornersAsTheMainCameraSeesThem () {
		Example.Build();
		var camera = Example.viewport.GetComponent<Camera>();
		var rect = camera.rect;
		// The main camera is at (4, 4) with size 5, so its half width is 8.889. Corner (-2, 6)
		// maps to pixels (208, 504) and (2, 2) to (496, 216). Divided by 1280 and 720, that gives
		// x 0.1625, y 0.3, width 0.225 and height 0.4.
		Assert.Equal("0.1625 0.3000 0.2250 0.4000", FormattableString.Invariant($"{rect.x:F4} {rect.y:F4} {rect.width:F4} {rect.height:F4}"));
		Assert.Equal(0.4f, camera.orthographicSize, 4);
	}

	[Fact]
	public void EachModeShowsItsOwnTableHighestFirst () {
		HttpClient.DefaultProxy = new WebProxy(server);
		Example.Build();
		Do("_InitialSettings.Gamemode = Pyramid", "HSController.PostScores Ann 12 01:30", "HSController.PostScores Bo 30 00:45",
			"_InitialSettings.Gamemode = Halfpipe", "HSController.PostScores Cy 7 02:00", "_InitialSettings.Gamemode = HighRise");
		// One MoveNext runs the coroutine only to its first yield, which shows the waiting text.
		Example.scores.GetScoresPyramid().MoveNext();
		Assert.Equal("Stacking Scores.\nPlease Wait...", Example.scores.hsName.text);
		Do("HighScore.OnSelectionChange Pyramid");
		Assert.Equal(("Bo\nAnn\n", "30\n12\n", "00:45\n01:30\n"), (Example.scores.hsName.text, Example.scores.hsScore.text, Example.scores.hsTime.text));
		Do("HighScore.OnSelectionChange Halfpipe");
		Assert.Equal(("Cy\n", "7\n", "02:00\n"), (Example.scores.hsName.text, Example.scores.hsScore.text, Example.scores.hsTime.text));
		Example.scores.PyramidUrl = server + "/CrateStack/nothing.php";
		Do("HighScore.OnSelectionChange Pyramid");
		Assert.Equal("Could not get\nScores.\nPlease Try Again", Example.scores.hsName.text);
		// A proxy with no listener makes the request fail, as the wrong page above does.
		HttpClient.DefaultProxy = new WebProxy(FreeLoopback());
		Do("HighScore.OnSelectionChange Halfpipe");
		Assert.Equal("Could not get\nScores.\nPlease Try Again", Example.scores.hsName.text);
	}

	[Fact]
	public void PostedScoreResumesTheGameAndGoesToTheMenu () {
		var output = new StringWriter();
		Console.SetOut(output);
		// The first post goes to a port with no listener, so it fails and canpostscore stays true.
		HttpClient.DefaultProxy = new WebProxy(FreeLoopback());
		Example.Build();
		Do("Time.timeScale = 0", "_InitialSettings.isPaused = true", "_InitialSettings.Gamemode = GapStack", "HSController.PostScores Di 70 02:10");
		Assert.Equal("There was an error posting the\nhigh score. Please try again.", Example.scores.SubmitStatus.text);
		Assert.True(HSController.canpostscore);
		HttpClient.DefaultProxy = new WebProxy(server);
		Application.loadedLevelName = "";
		Do("HSController.PostScores Di 70 02:10");
		Assert.Equal("Score Sucessfully Posted!\nShowing Quick Advert...", Example.scores.SubmitStatus.text);
		Assert.True(HSController.haspostedscore);
		Assert.Equal((1f, false), (Time.timeScale, _InitialSettings.isPaused));
		// At 2.9 s the level is still unchanged; after 0.2 s more the ad has shown and MainMenu is
		// loaded.
		Do("wait 2.9");
		Assert.Equal("", Application.loadedLevelName);
		Do("wait 0.2", "_InitialSettings.Gamemode = HighRise", "HighScore.OnSelectionChange Gap Stack");
		Assert.Contains("interstitial", output.ToString());
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal("Di\n", Example.scores.hsName.text);
	}
}
