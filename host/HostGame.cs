// The host's API for the program and the tests: start the game, run commands, find live components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public static class HostGame
{
	public static readonly Assembly Game = typeof(GameController).Assembly;
	static int seed;
	static Vector2 center => new Vector2(Screen.width / 2f, Screen.height / 2f);

	/// <summary>Fresh engine and plug-ins (offline), PlayerPrefs in prefsFile (a new temp file when null), seeded Random; loads scene 0 (the loader).</summary>
	public static void Start(string prefsFile = null, int seed = 0)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		PluginStandIns.Reset();
		EngineLoop.Reset(true);
		ResetStatics();
		Application.internetReachability = NetworkReachability.NotReachable;
		PlayerPrefs.FilePath = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		Random.InitState(HostGame.seed = seed);
		Resources.Missing = (path, type) => typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) ? null : Placeholders.Asset(type, path);
		SceneManager.ClearRegistrations();
		SceneManager.Register("Loader", Scenes.BuildLoader);
		SceneManager.Register("GamePlay", Scenes.BuildGamePlay);
		Scenes.RegisterPrefabs();
		SceneManager.LoadScene(0);
	}

	// What a new process would have: the game's static fields back to their first values (a type
	// initializer cannot be run again, so the values are kept from the first start).
	static Dictionary<FieldInfo, object> initialStatics;
	static void ResetStatics()
	{
		if (initialStatics == null)
			initialStatics = Game.GetTypes().Where(t => !t.ContainsGenericParameters && !t.IsEnum)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).ToDictionary(f => f, f => f.GetValue(null) is Object ? null : f.GetValue(null));
		foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
	}

	/// <summary>Runs frames until GamePlay is up and the main menu panel is shown (at most 600 frames), then seeds Random again (SettingMaterial seeds it from the clock).</summary>
	public static void ToMenu()
	{
		for (int i = 0; i < 600 && !InMenu(); i++) EngineLoop.Step();
		if (!InMenu()) throw new InvalidOperationException("the main menu did not open (a fresh player starts the tutorial: save Tutorial=False first)");
		Random.InitState(seed);
	}

	static bool InMenu()
	{
		var gui = GUIController.instance;
		return SceneManager.GetActiveScene().name == "GamePlay" && gui != null && gui.panelIni != null && gui.panelIni.activeInHierarchy;
	}

	/// <summary>The live (else any scene) component of type T.</summary>
	public static T Find<T>() where T : Object => (T)Find(typeof(T));

	static Object Find(Type t) => Object.FindObjectOfType(t) ?? Resources.FindObjectsOfTypeAll(t).FirstOrDefault(o => !(o is Component c) || !IsPrefab(c.gameObject));

	static bool IsPrefab(GameObject g) { for (var t = g.transform; t != null; t = t.parent) if (t.gameObject.IsPrefab) return true; return false; }

	/// <summary>The scene object named name, an active one first.</summary>
	static GameObject Named(string name) => Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == name && !IsPrefab(g)).OrderBy(g => !g.activeInHierarchy).FirstOrDefault()
		?? throw new ArgumentException("no object " + name);

	/// <summary>Runs command lines; returns what they and the game printed.</summary>
	public static string Run(string commands)
	{
		var sb = new StringWriter();
		var outer = EngineLoop.Out;
		EngineLoop.Out = new Tee(sb, outer);
		try
		{
			foreach (var raw in commands.Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line == "quit") { EngineLoop.Out.WriteLine("quit"); break; }
				try { Command(Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray()); }
				catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
			}
		}
		finally { EngineLoop.Out = outer; }
		return sb.ToString();
	}

	static void Command(string[] a)
	{
		var o = EngineLoop.Out;
		switch (a[0])
		{
			case "frames": EngineLoop.Run(int.Parse(a[1])); break;
			case "seconds": EngineLoop.RunSeconds(float.Parse(a[1])); break;
			case "click": Click(a[1], a.Skip(2).ToArray()); break;
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); EngineLoop.Step(); break;
			case "touch": Tap(new Vector2(float.Parse(a[1]), float.Parse(a[2]))); break;
			case "swipe": Swipe(a[1]); break;
			case "drag": Drag(Named(a[1]), a[2]); break;
			case "show": o.Write(a[1] == "gui" ? string.Concat(GUI.Labels.Select(l => l + "\n")) : a[1] == "sky" ? Sky() : Show(Named(a[1]))); break;
			case "net": Application.internetReachability = a[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; break;
			case "screen": Screen.width = int.Parse(a[1]); Screen.height = int.Parse(a[2]); break;
			case "seed": Random.InitState(int.Parse(a[1])); break;
			case "state": o.Write(State()); break;
			case "app": EngineLoop.ApplicationPause(a[1] == "pause"); break;
			case "prefs": foreach (var kv in PlayerPrefs.All.OrderBy(k => k.Key, StringComparer.Ordinal)) o.WriteLine(kv.Key + "=" + System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture)); break;
			default: o.WriteLine("unknown command: " + string.Join(" ", a)); break;
		}
	}

	/// <summary>What an NGUI button's onClick does: calls [Object:]Component.Method on the live component (of the object named Object), each argument converted to its parameter's type; prints what it returns.</summary>
	static void Click(string target, string[] arg)
	{
		int colon = target.IndexOf(':'), dot = target.LastIndexOf('.');
		string tn = target.Substring(colon + 1, dot - colon - 1), mn = target.Substring(dot + 1);
		Type t = Game.GetTypes().FirstOrDefault(x => x.Name == tn || x.FullName == tn) ?? throw new ArgumentException("no component " + tn);
		int n = arg.Length;
		var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
			.FirstOrDefault(x => x.Name == mn && x.GetParameters().Count(p => !p.IsOptional) <= n && n <= x.GetParameters().Length) ?? throw new ArgumentException("no method " + target);
		object self = m.IsStatic ? null : (colon < 0 ? Find(t) : Named(target.Substring(0, colon)).GetComponent(t)) ?? throw new ArgumentException("no live " + tn);
		object[] args = m.GetParameters().Select((p, i) => i < n ? Convert(arg[i], p.ParameterType) : p.DefaultValue).ToArray();
		EngineLoop.Out?.WriteLine("> click " + target + string.Concat(arg.Select(x => x.Contains(' ') ? " \"" + x + "\"" : " " + x)));
		object r;
		try { r = m.Invoke(self, args); }
		catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }
		if (r is IEnumerator e2 && self is MonoBehaviour mb) mb.StartCoroutine(e2);
		else if (m.ReturnType != typeof(void)) EngineLoop.Out?.WriteLine("= " + (r is Object o ? (o ? o.name : "null") : r?.GetType().GetField("name")?.GetValue(r) ?? r ?? "null"));
	}

	static object Convert(string s, Type t) =>
		t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(string) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

	static void Tap(Vector2 p)
	{
		Input.SetMouse(true, p);
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began, tapCount = 1 });
		EngineLoop.Step();
		Input.SetMouse(false, p);
		Input.SetTouches(new Touch { position = p, phase = TouchPhase.Ended, tapCount = 1 });
		EngineLoop.Step();
	}

	/// <summary>A drag of a third of the screen from the centre over 4 frames, as mouse and as one touch.</summary>
	static void Swipe(string dir)
	{
		Vector2 d = dir == "left" ? Vector2.left : dir == "right" ? Vector2.right : dir == "up" ? Vector2.up : dir == "down" ? Vector2.down : throw new ArgumentException("swipe " + dir);
		d *= Screen.width / 3f;
		for (int i = 0; i <= 4; i++)
		{
			Vector2 p = center + d * (i / 4f);
			Input.SetMouse(i < 4, p);
			Input.SetTouches(new Touch { position = p, deltaPosition = i == 0 ? Vector2.zero : d / 4f, deltaTime = EngineLoop.FrameStep, tapCount = 1, phase = i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved });
			EngineLoop.Step();
		}
	}

	/// <summary>NGUI's drag over the object: OnDragStart, OnDrag by a tenth of the screen's width over 4 frames (one step of the host's carousels), OnDragEnd.</summary>
	static void Drag(GameObject g, string dir)
	{
		var d = new Vector2(dir == "left" ? -Screen.width / 40f : dir == "right" ? Screen.width / 40f : throw new ArgumentException("drag " + dir), 0f);
		UICamera.Notify(g, "OnDragStart", null);
		for (int i = 0; i < 4; i++) { UICamera.Notify(g, "OnDrag", d); EngineLoop.Step(); }
		UICamera.Notify(g, "OnDragEnd", null);
		EngineLoop.Step();
	}

	/// <summary>The object and its active children that show something: a label's or a 3D text's text, a sprite's name and colour, a texture's or a renderer's material's name, a slider's value, an audio source's volume and pitch.</summary>
	static string Show(GameObject g)
	{
		var sb = new StringBuilder(g.name + (g.activeInHierarchy ? "" : " (inactive)") + "\n");
		void Walk(Transform t, string path)
		{
			var seen = string.Concat(t.GetComponents<Component>().Select(c => c switch
			{
				UILabel l => " label \"" + l.text + "\"",
				TextMesh tm => " text \"" + tm.text + "\"",
				UISprite s => " sprite " + s.spriteName + " " + s.color,
				UITexture x => " texture " + (x.mainTexture ? x.mainTexture.name + " " + x.mainTexture.width + "x" + x.mainTexture.height : "none"),
				Renderer r when r.sharedMaterials.Length > 0 => " material " + string.Join(",", r.sharedMaterials.Select(m => m ? m.name : "none")),
				UISlider b => FormattableString.Invariant($" slider {b.value:0.00}"),
				AudioSource u => FormattableString.Invariant($" audio volume {u.volume:0.00} pitch {u.pitch:0.00}"),
				_ => "",
			}));
			if (seen.Length > 0) sb.Append("  " + (path.Length == 0 ? "." : path) + ":" + seen + "\n");
			foreach (Transform k in t) if (k.gameObject.activeSelf) Walk(k, path.Length == 0 ? k.name : path + "/" + k.name);
		}
		Walk(g.transform, "");
		return sb.ToString();
	}

	/// <summary>The fog colour and the skybox's six face textures (the lighting settings: RenderSettings).</summary>
	static string Sky()
	{
		var m = RenderSettings.skybox;
		return "fog " + RenderSettings.fogColor + "\nskybox " + (m ? m.name + ":" + string.Concat(new[] { "Front", "Back", "Left", "Right", "Up", "Down" }
			.Select(f => " " + f + " " + (m.GetTexture("_" + f + "Tex") is Texture t && t ? t.name : "none"))) : "none") + "\n";
	}

	/// <summary>Scene, open panels (GUIController's, then the banners' pop-ups), race values, the music's volume and pitch and the listener's, saved totals and high score.</summary>
	public static string State()
	{
		var sb = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
		var gui = GUIController.instance;
		if (gui != null)
			sb.Append("panels: " + string.Join(" ", typeof(GUIController).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(f => f.Name.StartsWith("panel") && f.FieldType == typeof(GameObject) && f.GetValue(gui) is GameObject g && g && g.activeInHierarchy).Select(f => f.Name)) + "\n");
		var banners = Object.FindObjectsOfType<ShopBannerController>().Where(b => b.IsBannerOpen).Select(b => b.name).ToList();
		if (banners.Count > 0) sb.Append("banners open: " + string.Join(" ", banners) + "\n");
		var ga = GameAttribute.gameAttribute;
		if (ga != null && GameController.instance != null && GameController.instance.IsPlaying())
			sb.Append(FormattableString.Invariant($"distance: {ga.distance:0.0} speed: {ga.speed:0.00} life: {ga.life} coins: {ga.coin} bills: {ga.bill} lane: {GameController.instance.GetPlayerController()?.GetPositionStand()} tunnel: {(GameController.instance.GetPlayerController()?.IsTunnel() == true ? "yes" : "no")}\n"));
		if (BossManager.Instance != null && GameController.instance != null && GameController.instance.IsPlaying())
			sb.Append(FormattableString.Invariant($"race time: {GameController.instance.raceTime:0.0} boss: {(BossManager.Instance.BossHasAppeared ? "yes" : "no")} level: {BossManager.Instance.GameLevel}\n"));
		if (PatternSystem.instance != null && GameController.instance != null && GameController.instance.IsPlaying())
			sb.Append("items ahead: " + Object.FindObjectsOfType<Item>().Count(i => i.GetComponent<Controller>() == null && i.transform.position.z > GameController.instance.player.transform.position.z)
				+ " pattern: " + PatternSystem.instance.CurrentItemPatternIndex + " theme: " + PatternSystem.instance.CurrentThemeId + "\n");
		if (SoundManager.Instance != null && SoundManager.Instance.GetAudioWithName("MainMusic") is Audio.Audio music)
			sb.Append(FormattableString.Invariant($"music: volume {music.Volume:0.00} pitch {music.Pitch:0.00} "));
		sb.Append(FormattableString.Invariant($"listener: volume {AudioListener.volume:0.00} pause: {(AudioListener.pause ? "yes" : "no")}\n"));
		sb.Append("saved coins: " + GameData.LoadCoin() + " bills: " + GameData.LoadBill() + " high score: " + GameData.LoadHighScore() + "\n");
		return sb.ToString();
	}

	sealed class Tee : TextWriter
	{
		readonly TextWriter a, b;
		public Tee(TextWriter a, TextWriter b) { this.a = a; this.b = b; }
		public override Encoding Encoding => Encoding.UTF8;
		public override void Write(char c) { a.Write(c); b?.Write(c); }
		public override void Write(string s) { a.Write(s); b?.Write(s); }
		public override void WriteLine(string s) { a.WriteLine(s); b?.WriteLine(s); }
	}
}
