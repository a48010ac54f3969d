// Does Unity's part for the game's scripts: builds the scene they are wired for out of the real
// classes, runs frames and turns typed lines into the events Unity and NGUI would deliver.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Example {
	/// <summary>
	/// References to the scene's key objects and scripts. Build sets them afresh; State and the
	/// tests read them, so they are only valid after Build has run.
	/// </summary>
	public static GameObject view, cannon, baseCrate, stack, clouds, beacon, panel, viewport;
	public static GameObject[] menus;
	public static UIButton[] buttons;
	public static Aim aim;
	public static HSController scores;

	/// <summary>
	/// Builds the scene once and prints its state. It then reads lines until input ends, skipping
	/// blank ones, and echoes, runs and reports each. A failing line prints an error and the loop
	/// goes on with the same scene, which is not rebuilt.
	/// </summary>
	public static void Main () {
		Build();
		Console.WriteLine(State());
		for (string line; (line = Console.ReadLine()) != null;) {
			if (line.Trim() == "")
				continue;
			Console.WriteLine("> " + line);
			try {
				Run(line);
				Console.WriteLine(State());
			} catch (Exception e) {
				// A method called through reflection wraps whatever it throws in a
				// TargetInvocationException, so the inner message is the one worth showing.
				Console.WriteLine($"error: cannot read '{line}': {(e.InnerException ?? e).Message}");
			}
		}
	}

	/// <summary>
	/// Each AddComponent wakes the object, so a script's Awake runs as soon as it is added and sees
	/// only the parts added before it. The GameObject constructor already puts the object in
	/// Engine.objects.
	/// </summary>
	static GameObject Make (string name, float x, float y, float z, params Type[] parts) {
		var made = new GameObject(name);
		made.transform.position = new Vector3(x, y, z);
		foreach (var part in parts)
			made.AddComponent(part);
		return made;
	}

	static GameObject Body (string name, float x, float y) {
		// A falling, solid box. Physics stops it on any non-trigger box it overlaps, and its size
		// is its scale.
		var body = Make(name, x, y, 0, typeof(BoxCollider), typeof(Rigidbody), typeof(Renderer));
		body.renderer.material = new Material("Wood");
		return body;
	}

	static GameObject Bust (string name) {
		// The bust is built live and then pulled out of the running scene, so it exists only as a
		// template for Instantiate to copy.
		var bust = Engine.Prefab(Make(name, 0, 0, 0, typeof(AudioSource), typeof(CrateBreakSound)));
		bust.GetComponent<CrateBreakSound>().breakSound = Clips("break", 4);
		return bust;
	}

	/// <summary>
	/// Numbers the clips from 1, so Clips("knock", 3) gives knock1, knock2 and knock3.
	/// </summary>
	static AudioClip[] Clips (string name, int count) => Enumerable.Range(1, count).Select(i => new AudioClip(name + i)).ToArray();

	static UIButton Button (string name, bool on) {
		var button = Make(name, 0, 0, 0).AddComponent<UIButton>();
		// A button made with false stays hidden until a script switches it on.
		button.gameObject.SetActive(on);
		return button;
	}

	/// <summary>
	/// The scene the scripts' public fields are wired to, with one frame run so that it has started.
	/// </summary>
	public static void Build () {
		// Only clears the engine's objects, coroutines, contacts and time. Build sets no static
		// field of the game's scripts, so values such as bonuses.CRATESINAROW carry over unless a
		// script resets them.
		Engine.Reset();
		view = Make("Main Camera", 4, 4, -11, typeof(Camera));
		// The tag makes this camera Camera.main, which screen conversions and Renderer.isVisible
		// go through.
		view.tag = "MainCamera";
		cannon = Make("Cannon", 4, 0.5f, 0);
		view.AddComponent<CameraZoom>().focusObject = cannon;
		cannon.AddComponent<CanonMovement>().canon = cannon;

		var floor = Make("Floor", 0, -0.5f, 0, typeof(BoxCollider)).AddComponent<Floor>();
		// Colliders are boxes the size of their scale. The floor therefore spans x from -50 to 50,
		// and its top is at y 0.
		floor.transform.localScale = new Vector3(100, 1, 1);
		floor.crateBustParticle = Bust("Crate Bust");
		floor.graniteBustParticle = Bust("Granite Bust");

		// Starts at y 1 and falls onto the floor, resting at y 0.5 with its centre half its height
		// above the floor's top.
		baseCrate = Body("BaseCrate", 0.2f, 1);
		baseCrate.AddComponent<AudioSource>().clip = new AudioClip("thud");
		baseCrate.AddComponent<BaseCrate>();

		var launcher = Make("Launcher", 4, 1, 0, typeof(AudioSource));
		// The parent setter keeps the world position, so the launcher stays at (4, 1) and from now
		// on moves with the cannon.
		launcher.transform.parent = cannon.transform;
		aim = launcher.AddComponent<Aim>();
		aim.crateSpawnPoint = Make("Spawn Point", 4, 2, 0).transform;
		// The spawn point sits at (4, 2) under the launcher, so crates are launched from wherever
		// the cannon has moved.
		aim.crateSpawnPoint.parent = launcher.transform;
		var crate = Body("Crate", 0, 0).AddComponent<Crate>();
		crate.tag = "Crate";
		crate.Granite = new Material("Granite");
		crate.graniteParticle = Engine.Prefab(Make("Granite Particle", 0, 0, 0));
		// The crate is taken out of the scene only after its tag and fields are set, because
		// Instantiate copies these together with its body, collider and renderer.
		aim.cratePrefab = Engine.Prefab(crate.gameObject);
		// The copy is live when made, so its Awake runs before Prefab takes it out. The copy keeps
		// the name BaseCrate.
		aim.basePrefab = Engine.Prefab((GameObject)UnityEngine.Object.Instantiate(baseCrate, Vector3.zero, Quaternion.identity));
		aim.blastParticle = Engine.Prefab(Make("Blast Particle", 0, 0, 0));
		aim.bangSound = new AudioClip("bang");
		aim.startText = new UILabel { text = "Tap to place the base crate" };

		// A trigger box 6 by 10 centred at (0.2, 5). It covers x from -2.8 to 3.2 and y from 0 to
		// 10, and sends OnTriggerEnter instead of stopping crates.
		stack = Make("Stack", 0.2f, 5, 0.25f, typeof(BoxCollider), typeof(AudioSource));
		stack.transform.localScale = new Vector3(6, 10, 0.5f);
		stack.GetComponent<BoxCollider>().isTrigger = true;
		stack.AddComponent<CrateSounds>().crateSound = Clips("knock", 3);

		clouds = Make("Clouds", 2, 5, -11, typeof(Clouds));
		beacon = Make("Beacon", 0, 0, 0, typeof(Renderer));
		beacon.AddComponent<DragBeacon>().dragBeacon = beacon;

		// Captions are parented under this object, and State lists its children.
		panel = Make("Panel", 0, 0, 0);
		var captions = Make("Fading Text", 0, 0, 0).AddComponent<FadingTextManager>();
		captions.goPrefab = Engine.Prefab(Make("GO", 0, 0, 0, typeof(FadingText)));
		captions.granitePrefab = Engine.Prefab(Make("GRANITE", 0, 0, 0, typeof(FadingText)));
		captions.panel = panel.transform;

		var gui = Make("GUI", 0, 0, 0).AddComponent<GUIpanel>();
		// The order is left arrow, right arrow, left rotation, right rotation. The arrows start
		// hidden and the rotation buttons shown, and the tests index this array in that order.
		buttons = new[] { gui.leftArrowButton = Button("Left Arrow", false), gui.rightArrowButton = Button("Right Arrow", false),
			gui.leftRotationButton = Button("Left Rotation", true), gui.rightRotationButton = Button("Right Rotation", true) };

		// All seven menus start inactive before EnablePanels is added.
		menus = Enumerable.Range(1, 7).Select(i => Make("Menu " + i, 0, 0, 0)).ToArray();
		foreach (var menu in menus)
			menu.SetActive(false);
		var enable = Make("Panels", 0, 0, 0).AddComponent<EnablePanels>();
		(enable.menu1, enable.menu2, enable.menu3, enable.menu4, enable.menu5, enable.menu6, enable.menu7) = (menus[0], menus[1], menus[2], menus[3], menus[4], menus[5], menus[6]);

		viewport = Make("UI Camera", 0, 0, -20, typeof(Camera));
		var port = viewport.AddComponent<UIViewport>();
		port.topLeft = Make("Top Left", -2, 6, 0).transform;
		// The two corners are world points, at (-2, 6) and (2, 2).
		port.bottomRight = Make("Bottom Right", 2, 2, 0).transform;

		scores = Make("High Scores", 0, 0, 0).AddComponent<HSController>();
		(scores.SubmitStatus, scores.hsName, scores.hsScore, scores.hsTime) = (new UILabel(), new UILabel(), new UILabel(), new UILabel());
		scores.resetScroll = Make("Scroll View", 0, 0, 0).AddComponent<UIScrollView>();
		var list = Make("Mode List", 0, 0, 0).AddComponent<HighScore>();
		list.HSController = scores;
		list.ShowScores = new UILabel();
		// One frame, so every script's Start has run and physics has stepped once before any line
		// is read.
		Engine.Frame();
	}

	/// <summary>
	/// Tries the bare name in each loaded assembly, then with the UnityEngine prefix, so Time
	/// resolves to UnityEngine.Time. An unknown name throws.
	/// </summary>
	static Type Find (string name) => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).FirstOrDefault(t => t != null) ?? throw new ArgumentException("no type " + name);

	/// <summary>
	/// The invariant culture reads 0.7 with a point on any machine. A string target gets the text
	/// unchanged.
	/// </summary>
	static object Parse (string text, Type type) => Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

	/// <summary>
	/// One typed line: a component's method or message, a static field or property set, the mouse,
	/// or a wait. Every line but a wait runs one frame after its event.
	/// </summary>
	public static void Run (string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words[0] == "wait") {
			// Runs round(seconds × 60) frames: wait 1 gives 60 frames and wait 0.02 gives 1, since
			// 1.2 rounds down. No extra frame is added.
			Engine.Run((float)Parse(words[1], typeof(float)));
			return;
		}
		// Only a four-word mouse line is taken as the mouse. Any other line starting with mouse is
		// looked up as a type and fails.
		if (words[0] == "mouse" && words.Length == 4)
			Engine.Mouse(words[1] == "down" ? true : words[1] == "up" ? false : throw new FormatException("mouse down or up"), (float)Parse(words[2], typeof(float)), (float)Parse(words[3], typeof(float)));
		else {
			var names = words[0].Split('.');
			var type = Find(names[0]);
			if (words.Length > 2 && words[1] == "=") {
				// The value is everything after the first '=', trimmed, so it may contain spaces.
				// A public static field is tried before a property.
				var value = line.Substring(line.IndexOf('=') + 1).Trim();
				var field = type.GetField(names[1]);
				if (field != null)
					field.SetValue(null, Parse(value, field.FieldType));
				else
					type.GetProperty(names[1]).SetValue(null, Parse(value, type.GetProperty(names[1]).PropertyType));
			} else {
				var method = type.GetMethod(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no method " + words[0]);
				// Picks the first object in Engine.objects, in creation order, that carries the
				// component, whether or not that object is active.
				var target = (MonoBehaviour)Engine.objects.Select(o => o.GetComponent(type)).First(c => c != null);
				var rest = line.Substring(words[0].Length).Trim();
				var parameters = method.GetParameters();
				// A single string parameter receives the whole rest of the line, so
				// HighScore.OnSelectionChange Gap Stack passes "Gap Stack". Otherwise each word is
				// converted to the matching parameter's type in order, and surplus words are
				// dropped.
				var args = parameters.Length == 1 && parameters[0].ParameterType == typeof(string) ? new object[] { rest }
					: rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Zip(parameters, (arg, p) => Parse(arg, p.ParameterType)).ToArray();
				// An IEnumerator result is started as a coroutine on the target and runs at once
				// to its first yield.
				if (method.Invoke(target, args) is IEnumerator routine)
					target.StartCoroutine(routine);
			}
		}
		// The event is only seen in this frame, when Frame copies the pending press or release
		// into Input.
		Engine.Frame();
	}

	/// <summary>
	/// Escapes newlines so a multi-line label stays on one line of State.
	/// </summary>
	static string Text (UILabel label) => "'" + label.text.Replace("\n", "\\n") + "'";

	/// <summary>
	/// The game's state, a line a part.
	/// </summary>
	public static string State () {
		// atan2(-up.x, up.y) gives degrees turned anticlockwise from straight up. For example, up
		// = (-0.208, 0.978) gives 12.0.
		var up = aim.transform.up;
		var zoom = view.GetComponent<Camera>();
		var port = viewport.GetComponent<Camera>();
		// Lists every object with a Crate, inactive ones included.
		var crates = Engine.objects.Where(o => o.GetComponent<Crate>() != null).Select(o => $"crate: {o.transform.position} {o.tag} mass {o.rigidbody.mass}");
		return string.Join("\n", new[] {
			$"launcher: angle {MathF.Atan2(-up.x, up.y) * 180 / MathF.PI:F1} power {Aim.powerTime:F2} clicked '{aim.whatClicked}'",
			$"cannon: x {cannon.transform.position.x:F2}",
			"buttons: " + string.Join(", ", buttons.Where(b => b.gameObject.activeSelf).Select(b => b.gameObject.name)) }
			.Concat(crates).Concat(new[] {
			$"base crate: {baseCrate.transform.position}",
			$"streak {bonuses.CRATESINAROW} highest crate {CameraZoom.highestCrate:F2}",
			$"camera: size {zoom.orthographicSize:F2} at {view.transform.position}",
			$"clouds: x {clouds.transform.position.x:F2}",
			"captions: " + string.Join(", ", Engine.objects.Where(o => o.transform.parent == panel.transform).Select(o => o.name)),
			"beacon: " + (beacon.renderer.enabled ? "on" : "off"),
			$"menus on: {menus.Count(m => m.activeSelf)}",
			$"viewport: rect ({port.rect.x:F3}, {port.rect.y:F3}, {port.rect.width:F3}, {port.rect.height:F3}) size {port.orthographicSize:F3}",
			$"scores: status {Text(scores.SubmitStatus)} names {Text(scores.hsName)} scores {Text(scores.hsScore)} times {Text(scores.hsTime)}",
			$"canpostscore {HSController.canpostscore} haspostedscore {HSController.haspostedscore} level '{Application.loadedLevelName}'" }));
	}
}
