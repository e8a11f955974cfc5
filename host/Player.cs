// The player's side of the host: one action a line, frames run after it, and the screen as text (every Text in an
// active hierarchy as `path: text`).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
	/// <summary>
	/// Frame length, one thirtieth of a second, handed to every EngineHost frame call here; the
	/// trailing half-second run after an action is fifteen of these.
	/// </summary>
	public const float step = 1f / 30f;

	// Runs one line; returns false for quit.
	public static bool perform(string line)
	{
		// Splits once only, so the action is the first word and everything after it stays whole:
		// "press New Game" gives the label "New Game".
		string[] words = line.Trim().Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			// A blank line does nothing and skips the half-second run at the end.
			case "":
				return true;
			case "quit":
				return false;
			case "wait":
				// Returns straight away, so "wait 2" runs exactly two seconds with no extra half
				// second added.
				EngineHost.Run(number(rest), step);
				return true;
			case "tap":
				tap(rest);
				break;
			case "press":
				// Matches the label case-insensitively and takes the last active button in scene
				// order when several share it.
				Button button = buttons().LastOrDefault(b => labelOf(b).Equals(rest, StringComparison.OrdinalIgnoreCase));
				if (button == null)
				{
					throw new ArgumentException("no active button labelled " + rest);
				}
				button.onClick.Invoke();
				break;
			case "key":
				// The name must match a KeyCode member, and the key is held down for exactly one
				// frame.
				KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest);
				Input.SetKey(key, true);
				EngineHost.Frame(step);
				Input.SetKey(key, false);
				break;
			case "click":
				EngineHost.Click(named(rest));
				break;
			case "touch":
				touch(rest);
				break;
			case "tilt":
				// Only x is set, with z at -1; the tilt stays until the next tilt action.
				Input.acceleration = new Vector3(number(rest), 0f, -1f);
				break;
			case "type":
				InputField field = EngineHost.SceneObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<InputField>()).LastOrDefault(f => f != null);
				// If the keyboard host does not take the text, it goes to the last active
				// InputField instead.
				if (!TouchScreenKeyboard.HostType(rest))
				{
					if (field == null)
					{
						throw new ArgumentException("no keyboard is open");
					}
					field.text = rest;
				}
				break;
			case "send":
				send(rest);
				break;
			case "away":
				UnbiasedTime.timeAway += TimeSpan.FromSeconds(number(rest));
				EngineHost.Away(number(rest));
				break;
			default:
				throw new ArgumentException("unknown action " + words[0]);
		}
		// Lets the action's effects play out for half a second before the screen is read.
		EngineHost.Run(0.5f, step);
		return true;
	}

	public static string screen()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in EngineHost.SceneObjects())
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && go.activeInHierarchy && text.text.Length > 0)
			{
				// Newlines become " / " so each Text stays on one output line.
				sb.Append(pathOf(go.transform)).Append(": ").AppendLine(text.text.Replace("\n", " / "));
			}
		}
		return sb.ToString();
	}

	public static IEnumerable<Button> buttons()
	{
		return EngineHost.SceneObjects().Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Button>()).Where(b => b != null);
	}

	public static string labelOf(Button button)
	{
		Text label = button.GetComponentInChildren<Text>();
		return label != null ? label.text : button.name;
	}

	private static string pathOf(Transform t)
	{
		// Builds "root/child/leaf" by recursing up to the top parent.
		return t.parent == null ? t.name : pathOf(t.parent) + "/" + t.name;
	}

	private static float number(string s)
	{
		// Invariant culture, so "0.5" parses the same under any locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	private static GameObject named(string name)
	{
		GameObject go = EngineHost.SceneObjects().LastOrDefault(o => o.name == name && o.activeInHierarchy);
		if (go == null)
		{
			throw new ArgumentException("no active object named " + name);
		}
		return go;
	}

	// tap Type.method [arg]: a UI handler on the scene's component of that type (or a static one).
	private static void tap(string rest)
	{
		string[] parts = rest.Split(' ', 2);
		// "tap Menu.open 2" splits at the last dot into type "Menu" and method "open"; with no
		// dot, Substring throws.
		int dot = parts[0].LastIndexOf('.');
		Type type = typeof(GameController).Assembly.GetType(parts[0].Substring(0, dot), true);
		call(type, parts[0].Substring(dot + 1), parts.Length > 1 ? parts[1] : null);
	}

	// send OBJECT method [arg]: a native plugin's message, to a GameObject's scripts, or to a plugin's delivery method.
	private static void send(string rest)
	{
		string[] parts = rest.Split(' ', 3);
		// Found by name whether active or not; only when no object has that name is the text taken
		// as a type.
		GameObject go = EngineHost.SceneObjects().LastOrDefault(o => o.name == parts[0]);
		string arg = parts.Length > 2 ? parts[2] : null;
		if (go != null)
		{
			go.SendMessage(parts[1], arg);
			return;
		}
		call(typeof(PlayGameServices).Assembly.GetType(parts[0], true), parts[1], arg);
	}

	private static void call(Type type, string name, string arg)
	{
		MethodInfo method = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
			.Where(m => m.Name == name).OrderBy(m => m.GetParameters().Length).First();
		ParameterInfo[] ps = method.GetParameters();
		// Splits into at most as many pieces as there are parameters, so the last takes the rest:
		// for (int, string), "3 hello world" gives 3 and "hello world".
		string[] args = ps.Length == 0 ? new string[0] : (arg ?? "").Split(' ', ps.Length);
		object[] values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			Type t = ps[i].ParameterType;
			values[i] = t.IsEnum ? Enum.Parse(t, args[i]) : Convert.ChangeType(args[i], t, CultureInfo.InvariantCulture);
		}
		object target = null;
		if (!method.IsStatic)
		{
			// Uses the last component of that type in the scene, active or not.
			target = EngineHost.SceneObjects().Select(o => o.GetComponent(type)).LastOrDefault(c => c != null);
			if (target == null)
			{
				throw new ArgumentException("no " + type.Name + " in the scene");
			}
		}
		// Exceptions thrown inside the method arrive wrapped, which is why the main loop prints
		// the inner message.
		method.Invoke(target, values);
	}

	// touch X Y [DX DY] [X2 Y2 DX2 DY2]: fingers down at screen points, moved by the deltas, for one frame;
	// touch up: every finger lifted.
	private static void touch(string rest)
	{
		if (rest == "up")
		{
			Input.SetTouches();
			return;
		}
		float[] n = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(number).ToArray();
		List<Touch> touches = new List<Touch>();
		// Each finger takes four numbers: "touch 100 200 10 0" puts one at (110,200), moved by
		// (10,0); "touch 100 200" makes a new touch at (100,200) with no movement.
		for (int i = 0; i + 1 < n.Length; i += 4)
		{
			Vector2 delta = i + 3 < n.Length ? new Vector2(n[i + 2], n[i + 3]) : Vector2.zero;
			touches.Add(new Touch { position = new Vector2(n[i], n[i + 1]) + delta, deltaPosition = delta, phase = delta == Vector2.zero ? TouchPhase.Began : TouchPhase.Moved });
		}
		Input.SetTouches(touches.ToArray());
	}
}
