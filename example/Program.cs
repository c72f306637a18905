// The host's part, playing Unity's: it builds the match scene as the scripts expect it (or, with the
// argument "samples", a scene for iTween's samples and Mouse Look), reads commands from standard input,
// runs frames of 0.02 s and prints what the scene shows after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// One frame's length in seconds. Run turns wait S into round(S / FrameTime) frames, so wait
	/// 4.2 runs 210 frames. wait 0.01 gives round(0.5), which rounds to even and so runs no frame.
	/// </summary>
	public const float FrameTime = 0.02f;
	/// <summary>
	/// Set by Build. It chooses what Show reports: the three transforms of the samples scene, or
	/// the match state. The samples report also leaves sounds out.
	/// </summary>
	private static bool samples;
	/// <summary>
	/// How many Engine.log entries earlier blocks have already printed, so each block prints only
	/// the new ones. Build sets it back to 0 when Engine.Reset empties the log.
	/// </summary>
	private static int logged;

	public static void Main(string[] args)
	{
		// The scene is built once. Each later non-blank input line is one command, echoed after ">
		// " and followed by its block.
		Build(args.Length > 0 && args[0] == "samples");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim() != "")
			{
				Console.Write("> " + line.Trim() + "\n" + Run(line));
			}
		}
	}

	public static void Build(bool samplesScene)
	{
		// Parsed command numbers and the printed vectors then use a dot as the decimal separator,
		// whatever the machine's culture.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Reset empties the objects, log, saved ints, input and time, so tests can call Build
		// again without leftovers.
		Engine.Reset();
		samples = samplesScene;
		logged = 0;
		Application.platform = RuntimePlatform.Android;
		Screen.width = 480;
		Screen.height = 854;
		if (samples)
		{
			// Frame calls Awake on every object before any Start, so Path1 is registered on the
			// first frame ahead of the samples' Start methods.
			iTweenPath path = new GameObject("Path1").AddComponent<iTweenPath>();
			path.pathName = "Path1";
			path.nodes.AddRange(new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 2), new Vector3(4, 0, 0), new Vector3(6, 0, 2) });
			new GameObject("Mover").AddComponent<MoveSample>();
			new GameObject("Rotator").AddComponent<RotateSample>();
			new GameObject("Info").AddComponent<SampleInfo>();
			GameObject look = new GameObject("Camera");
			look.AddComponent<Rigidbody>();
			look.AddComponent<MouseLook>();
			return;
		}
		GameObject data = new GameObject("data") { tag = "data" };
		ManData md = data.AddComponent<ManData>();
		// Each sound is a prefab kept out of Engine.objects. The hitsd prefab is tagged hitcount,
		// so its copies can be counted with FindGameObjectsWithTag. A length of 1 makes a played
		// copy stop reporting isPlaying one second later.
		foreach (string sound in new[] { "buttons", "inhole", "failsd", "sucesssd", "hitsd" })
		{
			GameObject prefab = Engine.Prefab(sound);
			prefab.AddComponent<AudioSource>().clip = new AudioClip { name = sound, length = 1 };
			prefab.tag = sound == "hitsd" ? "hitcount" : prefab.tag;
			md.AudioList.Add(new ManData.AudioData { AudioName = sound, go = prefab });
		}
		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(1.2f, 7, 2.4f);
		CreateGame cg = camera.AddComponent<CreateGame>();
		cg.PlayerObj = Engine.Prefab("Player");
		cg.AiObj = Engine.Prefab("Ai");
		cg.ParObj = Engine.Prefab("Spark");
		camera.AddComponent<gamead>();
		GuiScript gui = new GameObject("GUI").AddComponent<GuiScript>();
		gui.PausePic = new Texture { name = "pause" };
		gui.WinPic = new Texture { name = "win" };
		gui.LostPic = new Texture { name = "lost" };
		gui.RatePic = new Texture { name = "rate" };
		gui.ResumeStyle = new GUIStyle { name = "Resume" };
		gui.MenuStype = new GUIStyle { name = "Menu" };
		gui.ReplayStyle = new GUIStyle { name = "Replay" };
		gui.RateY = new GUIStyle { name = "Yes" };
		gui.RateN = new GUIStyle { name = "No" };
		// Five named elements followed by nums1_0 to nums1_7, thirteen in all. Shown maps a
		// sprite's index back to these names.
		exAtlas atlas = new exAtlas { elements = new[] { "s_countdown1", "s_countdown2", "s_countdown3", "s_goal", "s_goal_computer" }.Concat(Enumerable.Range(0, 8).Select(n => "nums1_" + n)).ToArray() };
		foreach (string sprite in new[] { "NumTime", "GameResult", "Num1", "Num2" })
		{
			new GameObject(sprite).AddComponent<exSprite>().atlas = atlas;
		}
		GameObject.Find("GameResult").transform.position = new Vector3(1.2f, 0.1f, 2.4f);
		new GameObject("Back");
		new GameObject("Par");
		// Eight border glows, BorderLU1Glow to BorderRL1Glow, then sptex2, pltex2 and Aitex2. Show
		// lists those whose glow is above 0.
		foreach (string glow in "LU LT LB LL RU RT RB RL".Split(' ').Select(side => "Border" + side + "1Glow").Concat(new[] { "sptex2", "pltex2", "Aitex2" }))
		{
			new GameObject(glow).AddComponent<itfade>();
		}
		// The puck's starting motion, which a test expects back unchanged after a pause and
		// resume.
		Rigidbody puck = new GameObject("Sphere").AddComponent<Rigidbody>();
		puck.velocity = new Vector3(0.5f, 0, 1.5f);
		puck.angularVelocity = new Vector3(0, 2, 0);
		new GameObject("GooglePlayAd").AddComponent<PlayMy>();
	}

	// wait SECONDS, key NAME, click X Y, mouse DX DY, or OBJECT.METHOD [ARG...]; then the frames and the block.
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string result = "";
		try
		{
			// Every command, including key, click and mouse, runs at least one frame. Engine.Frame
			// clears the input at the end of that frame, so input lasts exactly one frame.
			int frames = 1;
			switch (words[0])
			{
				case "wait":
					// For example, wait 0.3 gives 15 frames.
					frames = (int)Math.Round(float.Parse(words[1]) / FrameTime);
					break;
				case "key":
					Input.key = Enum.Parse<KeyCode>(words[1]);
					break;
				case "click":
					Input.tap = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
					break;
				case "mouse":
					Input.axes["Mouse X"] = float.Parse(words[1]);
					Input.axes["Mouse Y"] = float.Parse(words[2]);
					break;
				default:
					// Anything else is OBJECT.METHOD. A returned value is printed ahead of the
					// block.
					result = Call(line.Trim());
					break;
			}
			for (int i = 0; i < frames; i++)
			{
				Engine.Frame(FrameTime);
			}
		}
		catch (Exception e)
		{
			// An error skips the frames still to run, but the block is still printed. Reflection's
			// Invoke wraps a thrown exception in TargetInvocationException, so the inner message
			// is the one shown.
			result = "error: " + (e.InnerException ?? e).Message + "\n";
		}
		return result + Show();
	}

	private static string Call(string line)
	{
		// Only the first dot splits, so names with spaces such as Main Camera work. A line with no
		// dot looks for an object with an empty name.
		int dot = Math.Max(line.IndexOf('.'), 0);
		// Engine.objects also holds inactive objects, which GameObject.Find would skip.
		GameObject go = Engine.objects.FirstOrDefault(o => o.name == line.Substring(0, dot)) ?? throw new ArgumentException("no object named " + line.Substring(0, dot));
		string[] words = line.Substring(dot + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The first component with a public instance method of that name is used. If the method is
		// overloaded, GetMethod throws AmbiguousMatchException, which Run reports as an error.
		foreach (Component c in go.components)
		{
			MethodInfo m = c.GetType().GetMethod(words[0], BindingFlags.Instance | BindingFlags.Public);
			if (m != null)
			{
				// Optional parameters left out take their defaults.
				object[] values = m.GetParameters().Select((p, i) => i + 1 < words.Length ? Parse(words[i + 1], p.ParameterType) : p.DefaultValue).ToArray();
				object returned = m.Invoke(c, values);
				return m.ReturnType == typeof(void) ? "" : words[0] + " returned " + returned + "\n";
			}
		}
		throw new ArgumentException("no method " + words[0] + " on " + go.name);
	}

	private static object Parse(string word, Type type)
	{
		// A Vector3 argument is written x,y,z with no spaces, as in 1,0,6.
		if (type == typeof(Vector3))
		{
			float[] v = word.Split(',').Select(float.Parse).ToArray();
			return new Vector3(v[0], v[1], v[2]);
		}
		// Other types go through Convert.ChangeType, so true becomes a bool and 200 an int.
		return Convert.ChangeType(word, type);
	}

	/// <summary>
	/// Looks among inactive objects too. Gives null when there is no such object, or when it has no
	/// component of that type.
	/// </summary>
	private static T Get<T>(string name) where T : Component => (T)Engine.objects.FirstOrDefault(o => o.name == name)?.GetComponent(typeof(T));

	// The element that the sprite of that name shows, or null.
	public static string Shown(string name)
	{
		exSprite s = Get<exSprite>(name);
		// Object's implicit bool is false for null and for a destroyed sprite.
		return s && s.index >= 0 ? s.atlas.elements[s.index] : null;
	}

	private static string Show()
	{
		List<string> lines = new List<string>();
		// Null once the camera is destroyed, for example by LoadLevel. The report then falls back
		// to listing object names.
		CreateGame cg = Get<CreateGame>("Main Camera");
		if (samples)
		{
			foreach (string name in new[] { "Mover", "Rotator", "Camera" })
			{
				Transform t = GameObject.Find(name).transform;
				lines.Add($"{name}: position {t.position}, angles {t.localEulerAngles}");
			}
		}
		else if (cg)
		{
			lines.Add($"GameState {cg.GameState}, goals: computer {cg.AiNum}, player {cg.PlayNum}");
			// Only active objects whose sprite shows an element are listed. GameResult also gets
			// its x scale, with at most five decimals.
			lines.Add("sprites: " + string.Join(", ", Engine.objects.Where(o => o.active && Shown(o.name) != null).Select(o => o.name + " " + Shown(o.name) + (o.name == "GameResult" ? " scale " + o.transform.localScale.x.ToString("0.#####") : ""))));
			lines.Add("Back " + (Engine.objects.First(o => o.name == "Back").active ? "on" : "off"));
			Rigidbody puck = Get<Rigidbody>("Sphere");
			lines.Add($"puck: velocity {puck.velocity}, spin {puck.angularVelocity}, kinematic {puck.isKinematic}");
			lines.Add($"paddles: player {cg.PlayerObj.transform.position}, computer {cg.AiObj.transform.position}");
			lines.Add("glows: " + string.Join(", ", Engine.objects.Where(o => o.GetComponent(typeof(itfade)) is itfade f && f.glow > 0).Select(o => o.name)));
		}
		else
		{
			lines.Add("objects: " + string.Join(", ", Engine.objects.Select(o => o.name)));
		}
		if (!samples)
		{
			Transform data = GameObject.Find("data").transform;
			// Playing sound copies are children of data; a looping one is marked (loop).
			lines.Add("sounds: " + string.Join(", ", Enumerable.Range(0, data.childCount).Select(i => (AudioSource)data.GetChild(i).GetComponent(typeof(AudioSource))).Where(s => s.isPlaying).Select(s => s.clip.name + (s.loop ? " (loop)" : ""))));
		}
		lines.Add("gui: " + string.Join("; ", Engine.drawn));
		lines.AddRange(Engine.log.Skip(logged));
		logged = Engine.log.Count;
		return string.Join("\n", lines) + "\n";
	}
}
