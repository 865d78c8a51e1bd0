/*
 * Stands in for the Unity runtime around the game. Boot resets the engine and every static field,
 * registers the four scene builders, routes engine output through Print and loads mainScene. Run
 * then takes one text command at a time, splits it into a verb and its arguments, drives the
 * engine or the simulated Input, and returns everything printed while that command ran. Print
 * always writes to Out and also collects lines in printed, which exists only during a Run call.
 * Quit writes PlayerPrefs out.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;

// Does Unity's part: boots a fresh program, loads the scenes and turns text commands into input.
public static class Host
{
	/// <summary>
	/// Every printed line goes here, whether or not a command is running; assigning another writer
	/// redirects all output.
	/// </summary>
	public static TextWriter Out = Console.Out;
	/// <summary>
	/// Non-null only inside Run, so lines printed outside a command, such as during Boot, reach Out
	/// but are returned by no Run call.
	/// </summary>
	static StringBuilder printed;

	public static void Boot(string prefsFolder)
	{
		// Scenes are registered and the handlers attached only after both resets, so each boot
		// starts from cleared engine and game state and the new registrations come after the
		// clearing.
		Engine.Reset(prefsFolder);
		// Both the assembly holding GUIButton and the one holding Engine are reset; if they are
		// the same assembly it is simply reset twice.
		ResetStatics(typeof(GUIButton).Assembly);
		ResetStatics(typeof(Engine).Assembly);
		Engine.RegisterScene("mainScene", MainScene.Build);
		Engine.RegisterScene("loadingScene", LoadingScene.Build);
		Engine.RegisterScene("menuScene", MenuScene.Build);
		Engine.RegisterScene("gameScene", GameScene.Build);
		Engine.SceneLoaded += name => Print("scene: " + name);
		Engine.Output = Print;
		// Loading mainScene runs MainScene.Build, which creates Main Manager and fills its pools
		// before any other scene is loaded.
		Engine.LoadSceneNow("mainScene");
	}

	// The program quits: as Unity does, PlayerPrefs are written to disk.
	public static void Quit()
	{
		PlayerPrefs.Save();
	}

	// Static fields back to their defaults, then each type initializer again (the engine's own are Engine.Reset's).
	static void ResetStatics(Assembly assembly)
	{
		foreach (Type t in assembly.GetTypes())
		{
			// Skipped are UnityEngine types, left to Engine.Reset; enums and interfaces; open
			// generic types, whose fields cannot be set without type arguments; and
			// compiler-generated types, whose names contain '<'.
			if (t.Namespace == "UnityEngine" || t.IsEnum || t.IsInterface || t.ContainsGenericParameters
				|| t.Name.Contains("<") || t.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
			// Consts and readonly statics are left alone; every other static field is overwritten
			// here, before the type initializer runs again and restores the ones it assigns.
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			if (t.TypeInitializer == null) continue;
			// Reflection runs a type initializer only once; a direct call runs it again.
			DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
			// The dynamic method is bound to t's module with visibility checks off (the final
			// true), so its IL may call the private static constructor; its body is that call
			// followed by a return.
			ILGenerator il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
	}

	/// <summary>
	/// Splits at the first space into verb and rest; args are rest's space-separated words with
	/// empties dropped. For example, "tilt 0.2 -0.5" gives verb "tilt", rest "0.2 -0.5" and args
	/// ["0.2", "-0.5"]. A missing argument or a malformed number throws from parsing or indexing
	/// instead of printing a message.
	/// </summary>
	public static string Run(string command)
	{
		// A fresh buffer for each command, so the returned text holds only what this command
		// printed.
		printed = new StringBuilder();
		string line = command.Trim(), rest = "";
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		if (space >= 0) rest = line.Substring(space + 1).Trim();
		string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (verb)
		{
			// A blank line does nothing and returns an empty string.
			case "": break;
			case "frames": Engine.Frames(int.Parse(rest)); break;
			case "click": Click(rest); break;
			// The name is everything before the last space, so names containing spaces work:
			// "slide My Slider 0.25" sets "My Slider" to 0.25. With no space in rest, LastIndexOf
			// gives -1 and Substring throws.
			case "slide": Slide(rest.Substring(0, rest.LastIndexOf(' ')).Trim(), Number(args[args.Length - 1])); break;
			case "touch": Input.SetTouch(new Vector2(Number(args[0]), Number(args[1]))); break;
			case "release": Input.ReleaseTouch(); break;
			// Only x and y come from the command; z keeps the current acceleration's z.
			case "tilt": Input.SetAcceleration(new Vector3(Number(args[0]), Number(args[1]), Input.acceleration.z)); break;
			case "key":
				KeyCode key;
				// KeyCode names match case-insensitively; Enum.TryParse also accepts a numeric
				// string.
				if (Enum.TryParse(rest, true, out key)) Input.PressKey(key); else Print(rest + ": unknown key");
				break;
			case "show": Show(rest); break;
			case "where": Where(rest); break;
			case "gamepad": Input.SetGamepad(new Vector2(Number(args[0]), Number(args[1]))); break;
			case "background": Engine.Background(); break;
			case "internet":
				// Any argument other than "off", including none at all, makes the network
				// reachable.
				Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			default: Print("unknown command: " + line); break;
		}
		string result = printed.ToString();
		// Cleared, so lines printed between commands go only to Out.
		printed = null;
		return result;
	}

	static void Click(string name)
	{
		// GameObject.Find sees only active objects, so a hidden object reports not found here;
		// Show and Where use Any, which also finds inactive ones.
		GameObject go = GameObject.Find(name);
		if (go == null) { Print(name + ": not found"); return; }
		UIButton button = go.GetComponent<UIButton>();
		// An object without a UIButton still gets the message; only a present but disabled
		// UIButton blocks it.
		if (button != null && !button.isEnabled) { Print(name + ": disabled"); return; }
		// With DontRequireReceiver, nothing is printed when no component handles OnClick.
		go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}

	static void Slide(string name, float value)
	{
		GameObject go = GameObject.Find(name);
		UISlider slider = go == null ? null : go.GetComponent<UISlider>();
		if (slider == null) { Print(name + ": not found"); return; }
		slider.value = value;
	}

	// The scene object of that name, active or not; "not found" is printed where there is none.
	static GameObject Any(string name)
	{
		GameObject go = Engine.FindAny(name);
		if (go == null) Print(name + ": not found");
		return go;
	}

	static void Show(string name)
	{
		GameObject go = Any(name);
		if (go == null) return;
		// activeInHierarchy is false when the object or any of its parents is inactive. Example
		// output: "lblBoss: inactive text=BOSS".
		string s = name + ": " + (go.activeInHierarchy ? "active" : "inactive");
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) s += " text=" + label.text;
		UISlider slider = go.GetComponent<UISlider>();
		// Invariant culture and at most three decimals, so 0.5 prints as "0.5" and 1 as "1" on any
		// locale.
		if (slider != null) s += " value=" + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
		UIButton button = go.GetComponent<UIButton>();
		if (button != null) s += " enabled=" + (button.isEnabled ? "true" : "false");
		Print(s);
	}

	static void Where(string name)
	{
		GameObject go = Any(name);
		if (go == null) return;
		Print(name + ": pos=" + go.transform.position + " rot=" + go.transform.eulerAngles);
	}

	/// <summary>
	/// Invariant culture, so "0.5" parses the same on every machine; text that is not a number
	/// throws a FormatException.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Print(string line)
	{
		Out.WriteLine(line);
		if (printed != null) printed.AppendLine(line);
	}
}
