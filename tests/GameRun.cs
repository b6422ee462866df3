using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game through the host's Session, in a load context of its own, so each run
/// begins with fresh statics as a new process would. Two runs on one data folder are a quit and a
/// new start on the same device.
/// </summary>
public sealed class GameRun : IDisposable
{
	private sealed class GameContext : AssemblyLoadContext
	{
		public GameContext() : base(true)
		{
		}

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			// The formatter too: its type cache is static, and a shared one hands a later start the first start's save types.
			return name.Name == "Host" || name.Name == "Game" || name.Name == "Stubs" || name.Name == "System.Runtime.Serialization.Formatters" ? LoadFromAssemblyPath(path) : null;
		}
	}

	private readonly GameContext context = new GameContext();
	private readonly object session;
	public readonly string DataDir;
	public readonly string ServerFile;

	public GameRun(string dataDir = null, string serverFile = null, params string[] options)
	{
		DataDir = dataDir ?? NewFolder();
		ServerFile = serverFile ?? Path.Combine(NewFolder(), "server.json");
		string[] args = new[] { "--data", DataDir, "--server", ServerFile, "--seed", "7" };
		Array.Resize(ref args, args.Length + options.Length);
		options.CopyTo(args, args.Length - options.Length);
		using (context.EnterContextualReflection())
		{
			Assembly host = context.LoadFromAssemblyName(new AssemblyName("Host"));
			session = Activator.CreateInstance(host.GetType("Session"), new object[] { args });
			Call("Start");
		}
	}

	private static readonly string Root = Path.Combine(Path.GetTempPath(), "cakes-tests");

	static GameRun()
	{
		if (Directory.Exists(Root))
		{
			Directory.Delete(Root, true);
		}
	}

	public static string NewFolder()
	{
		string dir = Path.Combine(Root, Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	private object Call(string method, params object[] args)
	{
		using (context.EnterContextualReflection())
		{
			try
			{
				return session.GetType().GetMethod(method).Invoke(session, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}
	}

	/// <summary>
	/// Runs the host commands, one a line, and returns what they print.
	/// </summary>
	public string Do(params string[] lines)
	{
		string output = string.Empty;
		foreach (string line in lines)
		{
			output += (string)Call("Execute", line);
		}
		return output;
	}

	public string Show()
	{
		return Do("show");
	}

	/// <summary>
	/// The board's four rows as `show` prints them (row 0 on top), one a line.
	/// </summary>
	public string Board()
	{
		return BoardOf(Show());
	}

	public static string BoardOf(string screen)
	{
		return string.Join("\n", screen.Split('\n').SkipWhile(l => l != "board:").Skip(1).Take(4));
	}

	/// <summary>
	/// Reads a static chain of the game such as "ProgressManager.save.level".
	/// </summary>
	public object Get(string path)
	{
		object target;
		MemberInfo member = Resolve(path, out target);
		return member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
	}

	/// <summary>
	/// Sets up a test's starting point, e.g. Set("ProgressManager.save.level", 5).
	/// </summary>
	public void Set(string path, object value)
	{
		object target;
		MemberInfo member = Resolve(path, out target);
		if (member is FieldInfo)
		{
			((FieldInfo)member).SetValue(target, Convert.ChangeType(value, ((FieldInfo)member).FieldType));
		}
		else
		{
			((PropertyInfo)member).SetValue(target, Convert.ChangeType(value, ((PropertyInfo)member).PropertyType));
		}
	}

	private MemberInfo Resolve(string path, out object target)
	{
		string[] parts = path.Split('.');
		Type type = null;
		foreach (Assembly assembly in context.Assemblies)
		{
			type = type ?? assembly.GetType(parts[0]);
		}
		target = null;
		MemberInfo member = null;
		const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;
		for (int i = 1; i < parts.Length; i++)
		{
			if (member != null)
			{
				target = member is FieldInfo ? ((FieldInfo)member).GetValue(target) : ((PropertyInfo)member).GetValue(target);
				type = target.GetType();
			}
			member = (MemberInfo)type.GetField(parts[i], all) ?? type.GetProperty(parts[i], all);
			if (member == null)
			{
				throw new ArgumentException("no member " + parts[i] + " in " + path);
			}
		}
		return member;
	}

	/// <summary>
	/// Calls a public method with no parameters on the object at a static chain, with no frame run
	/// after it, as a second tap before the next frame would: Tap("GameCore.uiManager.giftView", "OnTakeIt").
	/// </summary>
	public void Tap(string path, string method)
	{
		object target = Get(path);
		using (context.EnterContextualReflection())
		{
			target.GetType().GetMethod(method, Type.EmptyTypes).Invoke(target, null);
		}
	}

	public string Log()
	{
		string path = Path.Combine(DataDir, "Player.log");
		return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
	}

	public void Dispose()
	{
		if (!(bool)session.GetType().GetField("HasQuit").GetValue(session))
		{
			Do("quit");
		}
		context.Unload();
	}
}
