// The start (host's part): registers the scene and prefab builders, runs the engine stand-in's player loop and
// executes the commands typed on standard input at the start of a frame.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

static class Program
{
	static ConcurrentQueue<string> kLines = new ConcurrentQueue<string>();
	static float fWait_until = 0;

	static void Main()
	{
		Build.Register();
		Thread t = new Thread(() => {
			string s;
			while ((s = Console.ReadLine()) != null) kLines.Enqueue(s);
		});
		t.IsBackground = true;
		t.Start();
		Player.Run(OnFrame);
	}

	// One command a frame, so a press and a release never fall in the same frame.
	static void OnFrame()
	{
		string line;
		if (Time.time < fWait_until || kLines.TryDequeue(out line) == false) return;
		string[] w = line.Trim().Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		if (w[0] == "type" || w[0] == "show" || w[0] == "click") w = line.Trim().Split(new char[] { ' ' }, w[0] == "type" ? 3 : 2, StringSplitOptions.RemoveEmptyEntries);
		try { Command(w); }
		catch (Exception e) { Console.WriteLine(line + ": " + (e.InnerException ?? e).Message); }
	}

	static string Arg(string[] w, int i)
	{
		return w.Length > i ? w[i] : string.Empty;
	}

	static float Num(string s)
	{
		return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
	}

	static void Command(string[] w)
	{
		GameObject go;
		switch (w[0])
		{
		case "click":
			go = GameObject.Find(Arg(w, 1));
			if (go == null) Console.WriteLine("no active object " + Arg(w, 1));
			else go.SendMessage("OnClick");
			break;
		case "send":
			Send(Arg(w, 1), Arg(w, 2), w.Length > 3 ? w[3] : null);
			break;
		case "type":
			go = Find(Arg(w, 1));
			UIInput input = go == null ? null : go.GetComponent<UIInput>();
			if (input == null) { Console.WriteLine("no input " + Arg(w, 1)); break; }
			input.value = Arg(w, 2);
			if (input.label != null) input.label.text = Arg(w, 2);
			break;
		case "key":
			Player.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), Arg(w, 1), true));
			break;
		case "mouse":
			float x = Num(Arg(w, 2)), y = Num(Arg(w, 3));
			if (w[1] == "down") Player.MouseDown(x, y);
			else if (w[1] == "up") Player.MouseUp(x, y);
			else Player.MouseMove(x, y);
			break;
		case "show":
			StringBuilder sb = new StringBuilder();
			if (w.Length > 1) {
				go = GameObject.Find(w[1]);
				if (go == null) Console.WriteLine("no active object " + w[1]);
				else Show(sb, go.transform, 0);
			}
			else foreach (GameObject r in Player.Roots) Show(sb, r.transform, 0);
			Console.Write(sb.ToString());
			break;
		case "wait":
			fWait_until = Time.time + Num(Arg(w, 1));
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Console.WriteLine("unknown command " + w[0]);
			break;
		}
	}

	static void Show(StringBuilder sb, Transform t, int depth)
	{
		if (t.gameObject.activeSelf == false) return;
		sb.Append(' ', depth * 2).Append(t.name);
		UILabel label = t.GetComponent<UILabel>();
		if (label != null) sb.Append(" \"").Append((label.text ?? "").Replace("\n", "\\n")).Append('"');
		if (t.GetComponent<Collider>() != null) sb.Append(string.Format(System.Globalization.CultureInfo.InvariantCulture, " at {0:0.###} {1:0.###}", t.position.x, t.position.z));
		sb.Append('\n');
		for (int i = 0; i < t.childCount; i++) Show(sb, t.GetChild(i), depth + 1);
	}

	// By name or path among the active objects, else by name among all scene objects (panels start inactive).
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null) return go;
		foreach (GameObject r in Player.Roots)
			foreach (Transform t in r.GetComponentsInChildren<Transform>(true))
				if (t.name == name) return t.gameObject;
		return null;
	}

	// Calls the method on each script of the object that has it, as the inspector's button binding would: the first
	// GameObject parameter gets the object named by the argument (without one, the object itself), the first string
	// parameter the argument, the others their defaults.
	static void Send(string obj, string method, string arg)
	{
		GameObject go = Find(obj);
		if (go == null) { Console.WriteLine("no object " + obj); return; }
		bool bFound = false;
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = null;
			foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (mi.Name == method && (m == null || mi.GetParameters().Length < m.GetParameters().Length)) m = mi;
			if (m == null) continue;
			bFound = true;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = new object[ps.Length];
			bool bObj = true, bArg = arg != null;
			for (int i = 0; i < ps.Length; i++) {
				Type pt = ps[i].ParameterType;
				if (bObj && pt == typeof(GameObject)) {
					args[i] = arg == null ? go : Find(arg);
					if (args[i] == null) { Console.WriteLine("no object " + arg); return; }
					bObj = false;
				}
				else if (bArg && pt == typeof(string)) { args[i] = arg; bArg = false; }
				else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
				else args[i] = pt.IsValueType ? Activator.CreateInstance(pt) : null;
			}
			m.Invoke(mb, args);
		}
		if (bFound == false) Console.WriteLine("no method " + method + " on " + obj);
	}
}
