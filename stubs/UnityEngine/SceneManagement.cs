// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are builders registered by the host
// (SceneManager.RegisterScene); loading runs the builder, then Awake/OnEnable of the new scene's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal bool done;
		internal Action activate;
		public bool allowSceneActivation = true;

		public AsyncOperation()
		{
		}

		public bool isDone => done;
		/// <summary>
		/// progress stays at 0.9 from the moment the operation is made until the scene is built,
		/// whereas Unity's progress rises from 0 while loading goes on.
		/// </summary>
		public float progress => done ? 1f : 0.9f;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	internal sealed class SceneData
	{
		internal string name;
		internal int buildIndex;
		internal bool loaded;
	}

	public struct Scene
	{
		internal readonly SceneData data;

		internal Scene(SceneData data)
		{
			this.data = data;
		}

		public string name => data?.name;
		public int buildIndex => data == null ? -1 : data.buildIndex;
		public bool isLoaded => data != null && data.loaded;
		public bool IsValid() => data != null;
	}

	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> builders = new List<KeyValuePair<string, Action>>();
		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
		internal static readonly SceneData dontDestroyScene = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
		internal static SceneData activeScene = NewUntitled();
		internal static SceneData building;

		static SceneData NewUntitled()
		{
			SceneData d = new SceneData { name = "", buildIndex = -1, loaded = true };
			scenes.Add(d);
			return d;
		}

		// Host-facing: the scene `name` is made by running `build`.
		public static void RegisterScene(string name, Action build)
		{
			builders.RemoveAll(b => b.Key == name);
			builders.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static Scene GetActiveScene() => new Scene(activeScene);
		public static Scene GetSceneByName(string name) => new Scene(scenes.Find(s => s.name == name));

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.data == null || !scene.data.loaded)
			{
				Debug.LogError("SetActiveScene: the scene is not loaded");
				return false;
			}
			activeScene = scene.data;
			return true;
		}

		public static void LoadScene(string name) => LoadScene(name, LoadSceneMode.Single);

		// Unlike Unity (which loads on the next frame), the scene is built at once.
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			AsyncOperation op = LoadSceneAsync(name, mode);
			if (op != null)
			{
				pending.Remove(op);
				op.activate();
			}
		}

		public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(name, LoadSceneMode.Single);

		// The scene is built on the first frame on which allowSceneActivation is true.
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			int index = builders.FindIndex(b => b.Key == name);
			if (index < 0)
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			SceneData scene = new SceneData { name = name, buildIndex = index };
			scenes.Add(scene);
			AsyncOperation op = new AsyncOperation();
			op.activate = () =>
			{
				if (mode == LoadSceneMode.Single)
				{
					activeScene = scene;
					scenes.FindAll(s => s != scene).ForEach(s => Unload(s));
				}
				building = scene;
				try
				{
					builders[index].Value();
				}
				finally
				{
					building = null;
				}
				scene.loaded = true;
				op.done = true;
				Engine.AwakeScene(scene);
			};
			pending.Add(op);
			return op;
		}

		internal static void ActivatePending()
		{
			foreach (AsyncOperation op in pending.FindAll(p => p.allowSceneActivation))
			{
				pending.Remove(op);
				op.activate();
			}
		}

		[Obsolete]
		public static bool UnloadScene(string name) => Unload(scenes.Find(s => s.name == name && s.loaded));

		[Obsolete]
		public static bool UnloadScene(Scene scene) => Unload(scene.data);

		static bool Unload(SceneData scene)
		{
			if (scene == null || !scenes.Remove(scene))
			{
				return false;
			}
			foreach (GameObject g in Engine.objects.ToArray())
			{
				if (!g.destroyed && g.transform.parent == null && g.sceneData == scene)
				{
					Engine.DestroyNow(g);
				}
			}
			scene.loaded = false;
			if (activeScene == scene)
			{
				activeScene = scenes.Find(s => s.loaded) ?? NewUntitled();
			}
			return true;
		}
	}
}
