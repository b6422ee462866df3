using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game. It builds the scenes, runs frames of 1/30 s of
/// game time and takes typed commands, one a line, printing what the screen would show.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Session session = new Session(args);
		session.Start();
		string line;
		while (!session.HasQuit && (line = Console.In.ReadLine()) != null)
		{
			Console.Write(session.Execute(line));
		}
		if (!session.HasQuit)
		{
			Console.Write(session.Execute("quit"));
		}
		return 0;
	}
}

/// <summary>
/// One run of the game: the options of the start command, the frame loop and the commands.
/// </summary>
public class Session
{
	public const float FrameTime = 1f / 30f;
	// Game time that every input command runs after its input, so its effects have played out.
	public const float SettleTime = 1f;

	public bool HasQuit;
	private string dataDir = "userdata";
	private string serverFile = "server.json";
	private bool offline;
	private int? seed;

	public Session(params string[] args)
	{
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
			case "--data": dataDir = args[++i]; break;
			case "--server": serverFile = args[++i]; break;
			case "--offline": offline = true; break;
			case "--seed": seed = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
			default: throw new ArgumentException("unknown option " + args[i]);
			}
		}
	}

	public void Start()
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Nothing leaves this machine: web requests the code makes by itself go to a closed local port.
		WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:9");
		Directory.CreateDirectory(dataDir);
		Application.persistentDataPath = Path.GetFullPath(dataDir);
		UnityEngine.Debug.logFilePath = Path.Combine(Application.persistentDataPath, "Player.log");
		PlayFab.PlayFabServer.FilePath = Path.GetFullPath(serverFile);
		if (seed.HasValue)
		{
			UnityEngine.Random.InitState(seed.Value);
		}
		Application.internetReachability = offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		Scenes.Register();
		SceneManager.LoadScene("Load");
		// The loader runs until Main is the active scene, then its closing half second.
		float time = 0;
		while (SceneManager.GetActiveScene().name != "Main" && time < 120f)
		{
			Engine.RunFrame(FrameTime);
			time += FrameTime;
		}
		Wait(1f);
	}

	public void Wait(float seconds)
	{
		for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime); i++)
		{
			Engine.RunFrame(FrameTime);
		}
	}

	/// <summary>
	/// Runs one command line and returns what it prints.
	/// </summary>
	public string Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
		{
			return string.Empty;
		}
		try
		{
			switch (words[0])
			{
			case "key":
				Input.PressKey(ParseKey(words[1]));
				Wait(SettleTime);
				return string.Empty;
			case "swipe":
				Swipe(words[1]);
				return string.Empty;
			case "tap":
				Tap(int.Parse(words[1]), int.Parse(words[2]));
				return string.Empty;
			case "click":
				return Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null);
			case "wait":
				Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
				return string.Empty;
			case "show":
				return Show();
			case "quit":
				Quit();
				return string.Empty;
			default:
				return "unknown command: " + words[0] + "\n";
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			return "bad command: " + line + "\n";
		}
	}

	private static KeyCode ParseKey(string name)
	{
		KeyCode key;
		if (Enum.TryParse(name + "Arrow", true, out key) || Enum.TryParse(name, true, out key))
		{
			return key;
		}
		throw new FormatException(name);
	}

	/// <summary>
	/// A finger's drag from the middle of the board, 300 units over five frames.
	/// </summary>
	private void Swipe(string direction)
	{
		Vector2 step;
		switch (direction.ToLowerInvariant())
		{
		case "left": step = new Vector2(-60, 0); break;
		case "right": step = new Vector2(60, 0); break;
		case "up": step = new Vector2(0, 60); break;
		case "down": step = new Vector2(0, -60); break;
		default: throw new FormatException(direction);
		}
		Vector3 point = Grid.Instance.GetComponent<BoxCollider2D>().bounds.center;
		Input.SetPointer(true, Camera.main.WorldToScreenPoint(point));
		Engine.RunFrame(FrameTime);
		for (int i = 0; i < 5; i++)
		{
			point += (Vector3)step;
			Input.SetPointer(true, Camera.main.WorldToScreenPoint(point));
			Engine.RunFrame(FrameTime);
		}
		Input.SetPointer(false, Camera.main.WorldToScreenPoint(point));
		Wait(SettleTime);
	}

	private void Tap(int x, int y)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(Grid.Instance.Cells[x][y].transform.position);
		Input.SetPointer(true, point);
		Engine.RunFrame(FrameTime);
		Input.SetPointer(false, point);
		Wait(SettleTime);
	}

	/// <summary>
	/// Calls a public method on the active object of that name, as the button wired to it would. A
	/// hidden view under a shown parent counts too: the button that opens it sits elsewhere.
	/// </summary>
	private string Click(string name, string method, string arg)
	{
		List<GameObject> named = Engine.AllGameObjects.Where(o => o.name == name).ToList();
		foreach (GameObject go in named.Where(o => o.activeInHierarchy).Concat(named.Where(o => !o.activeSelf && (o.transform.parent == null || o.transform.parent.gameObject.activeInHierarchy))).Take(1))
		{
			Button button = go.GetComponent<Button>();
			if (button != null && !button.interactable)
			{
				return name + " is not interactable\n";
			}
			foreach (MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>())
			{
				MethodInfo info = behaviour.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
					.FirstOrDefault(m => m.Name == method && m.GetParameters().Length == (arg == null ? 0 : 1));
				if (info == null)
				{
					continue;
				}
				object[] args = null;
				if (arg != null)
				{
					Type type = info.GetParameters()[0].ParameterType;
					args = new[] { type == typeof(string) ? arg : Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) };
				}
				// Called as the engine calls scripts (an exception is logged and the frames go on); a
				// method that returns IEnumerator runs as a coroutine, as Unity runs it.
				IEnumerator routine = Engine.Call(behaviour, info, args) as IEnumerator;
				if (routine != null)
				{
					behaviour.StartCoroutine(routine);
				}
				Wait(SettleTime);
				return string.Empty;
			}
			return "no method " + method + " on " + name + "\n";
		}
		return "no active object " + name + "\n";
	}

	/// <summary>
	/// The open views, the board's cake levels (row 0 on top) and every active text.
	/// </summary>
	public string Show()
	{
		StringBuilder screen = new StringBuilder();
		UIManager ui = GameCore.uiManager;
		if (ui != null)
		{
			IEnumerable<string> views = typeof(UIManager).GetFields()
				.Where(f => f.FieldType == typeof(bool) && f.Name.StartsWith("Is") && (bool)f.GetValue(ui))
				.Select(f => f.Name);
			screen.AppendLine("views: " + string.Join(" ", views));
		}
		if (Grid.Instance != null && Grid.Instance.Cells != null && Grid.Instance.Cells.Count == Constant.curGridx)
		{
			screen.AppendLine("board:");
			for (int y = 0; y < Constant.curGridy; y++)
			{
				screen.AppendLine("  " + string.Join(" ", Enumerable.Range(0, Constant.curGridx).Select(x => Grid.Instance.Cells[x][y].level.ToString().PadLeft(2))));
			}
		}
		foreach (GameObject go in Engine.AllGameObjects.Where(o => o.activeInHierarchy))
		{
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
			{
				screen.AppendLine(PathOf(go.transform) + ": " + text.text.Replace("\n", " "));
			}
		}
		return screen.ToString();
	}

	private static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	public void Quit()
	{
		Engine.SendToAll("OnApplicationPause", true);
		Engine.SendToAll("OnApplicationQuit", null);
		PlayerPrefs.Save();
		HasQuit = true;
	}
}
