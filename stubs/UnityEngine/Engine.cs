// Stand-in for the Unity player loop (host-facing, no Unity counterpart): object registry, lifecycle messages,
// coroutines, Invoke, SendMessage, Instantiate and destruction, and RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Host-driven player loop. RunFrame advances time, activates pending scenes and gives each
	/// newly live MonoBehaviour its Start. It then runs Update, due Invokes, frame-waiting
	/// coroutines, Animation and AudioSource time, LateUpdate and end-of-frame coroutines, then
	/// performs queued destructions and drops destroyed entries. Lifecycle messages and SendMessage
	/// targets are found by reflection and cached per type, and exceptions thrown by script methods
	/// are logged.
	/// </summary>
	public static class Engine
	{
		internal sealed class Messages
		{
			/// <summary>
			/// FixedUpdate is not among these, and RunFrame has no fixed physics step, so scripts
			/// get no FixedUpdate calls, unlike in Unity.
			/// </summary>
			internal MethodInfo Awake, Start, Update, LateUpdate, OnEnable, OnDisable, OnDestroy;
		}

		internal sealed class InvokeEntry
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;
		}

		const double Eps = 1e-5;
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static int lastId;
		static bool inFrame;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		public static IEnumerable<GameObject> AllGameObjects => objects.FindAll(g => !g.destroyed);
		internal static int NextId() => ++lastId;
		internal static void Register(Component c) => components.Add(c);

		internal static void Register(GameObject g)
		{
			g.order = NextId();
			g.sceneData = SceneManager.building ?? SceneManager.activeScene;
			g.buildScene = SceneManager.building;
			objects.Add(g);
		}

		public static void RunFrame(float deltaTime)
		{
			inFrame = true;
			Time.Advance(deltaTime);
			SceneManager.ActivatePending();
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.started && mb.isOn && !mb.destroyed)
				{
					mb.started = true;
					if (Call(mb, MessagesOf(mb.GetType()).Start, null) is IEnumerator e)
					{
						StartCoroutine(mb, e, "Start");
					}
				}
			}
			CallAll(true);
			RunInvokes();
			RunCoroutines(false);
			foreach (Component c in components.ToArray())
			{
				if (c.isOn && !c.destroyed)
				{
					(c as Animation)?.Advance(Time.deltaTime);
					(c as AudioSource)?.Advance(Time.unscaledDeltaTime);
				}
			}
			CallAll(false);
			RunCoroutines(true);
			foreach (KeyValuePair<Object, double> d in destroyQueue.ToArray())
			{
				if (d.Value <= Time.t + Eps)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
			}
			objects.RemoveAll(g => g.destroyed);
			components.RemoveAll(c => c.destroyed);
			Input.EndFrame();
			inFrame = false;
		}

		static void CallAll(bool update)
		{
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour mb && mb.started && mb.isOn && !mb.destroyed)
				{
					Call(mb, update ? MessagesOf(mb.GetType()).Update : MessagesOf(mb.GetType()).LateUpdate, null);
				}
			}
		}

		// Calls `message` (with `arg` where the method takes one parameter) on every MonoBehaviour of active objects.
		public static void SendToAll(string message, object arg)
		{
			foreach (GameObject g in objects.ToArray())
			{
				if (!g.destroyed && g.activeInHierarchy)
				{
					foreach (Component c in g.comps.ToArray())
					{
						if (c is MonoBehaviour mb && !mb.destroyed)
						{
							object[] args;
							Call(mb, Pick(mb.GetType(), message, arg, true, out args) ?? Pick(mb.GetType(), message, null, false, out args), args);
						}
					}
				}
			}
		}


		// ---- lifecycle

		internal static void Refresh(Component c)
		{
			GameObject g = c.go;
			if (g == null || c.destroyed || c.dying || g.dying || (SceneManager.building != null && g.buildScene == SceneManager.building))
			{
				return;
			}
			bool act = g.activeInHierarchy;
			if (act && !c.awoken)
			{
				c.awoken = true;
				c.EngineAwake();
				if (c.destroyed || c.dying)
				{
					return;
				}
				act = g.activeInHierarchy;
			}
			bool on = act && c.EngineEnabled;
			if (on != c.isOn)
			{
				c.isOn = on;
				if (on)
				{
					c.EngineEnable();
				}
				else
				{
					c.EngineDisable();
				}
			}
		}

		internal static void HierarchyChanged(GameObject g)
		{
			if (g.destroyed)
			{
				return;
			}
			bool act = g.activeInHierarchy;
			foreach (Component c in g.comps.ToArray())
			{
				Refresh(c);
				if (!act && c is MonoBehaviour mb)
				{
					StopCoroutines(mb, null);
				}
			}
			foreach (Transform child in g.tf.children.ToArray())
			{
				HierarchyChanged(child.go);
			}
		}

		// Awake and OnEnable of every active component of a scene just built, in creation order.
		internal static void AwakeScene(SceneData scene)
		{
			// Unity sets no order for Awake across objects; here it is always creation order, so
			// code that works here may still depend on an order Unity does not keep.
			List<Component> list = components.FindAll(c => !c.destroyed && c.go.buildScene == scene);
			list.Sort((a, b) => a.order.CompareTo(b.order));
			list.ForEach(Refresh);
		}

		internal static void QueueDestroy(Object o, float t) => destroyQueue.Add(new KeyValuePair<Object, double>(o, Time.t + t));

		internal static void DestroyNow(Object o)
		{
			if (Object.IsNull(o) || o.dying)
			{
				return;
			}
			if (o is GameObject g)
			{
				List<GameObject> nodes = new List<GameObject>();
				CollectTree(g, nodes);
				nodes.ForEach(n => n.dying = true);
				nodes.ForEach(n => Array.ForEach(n.comps.ToArray(), Disable));
				foreach (GameObject n in nodes)
				{
					Array.ForEach(n.comps.ToArray(), Kill);
					n.destroyed = true;
				}
				g.tf.parentTf?.children.Remove(g.tf);
			}
			else if (o is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (o is Component c)
			{
				c.dying = true;
				Disable(c);
				Kill(c);
				c.go.comps.Remove(c);
			}
			else
			{
				o.destroyed = true;
			}
		}

		static void Disable(Component c)
		{
			if (c.isOn)
			{
				c.isOn = false;
				c.EngineDisable();
			}
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, null);
			}
			if (c.awoken)
			{
				c.EngineDestroy();
			}
			c.destroyed = true;
		}

		static void CollectTree(GameObject g, List<GameObject> nodes)
		{
			nodes.Add(g);
			g.tf.children.ForEach(t => CollectTree(t.go, nodes));
		}

		// Live components (or transforms) of the type on active objects, enabled ones only, in creation order.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			IEnumerable<Component> all = typeof(Transform).IsAssignableFrom(type) ? objects.Select(g => (Component)g.tf) : components;
			return all.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy && c.EngineEnabled).ToList();
		}

		// ---- Instantiate

		internal static Object Clone(Object original, Transform parent, bool setPos, Vector3 pos, Quaternion rot)
		{
			if (Object.IsNull(original))
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(src, null, map);
			foreach (Object k in map.Values.ToArray())
			{
				if (k is Component c && !(c is Transform))
				{
					RemapFields(c, map);
					c.EngineCloned();
				}
			}
			root.name = src.name + "(Clone)";
			root.tf.localPos = src.tf.position;
			root.tf.localRot = src.tf.rotation;
			if (parent != null)
			{
				root.tf.parentTf = parent;
				parent.children.Add(root.tf);
				root.tf.localPos = src.tf.localPos;
				root.tf.localRot = src.tf.localRot;
			}
			if (setPos)
			{
				root.tf.position = pos;
				root.tf.rotation = rot;
			}
			HierarchyChanged(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, inactive = src.inactive };
			Register(g);
			map[src] = g;
			foreach (Component c in src.comps)
			{
				Component k = (Component)c.CloneRaw();
				k.awoken = k.isOn = false;
				if (k is MonoBehaviour mb)
				{
					mb.started = false;
				}
				if (k is Transform t)
				{
					t.children = new List<Transform>();
					t.parentTf = parent;
					parent?.children.Add(t);
				}
				g.Attach(k);
				map[c] = k;
			}
			src.tf.children.ForEach(child => CopyTree(child.go, g.tf, map));
			return g;
		}

		// Points references to objects of the cloned tree at their clones; arrays and lists are copied.
		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			FieldInfo[] fields;
			if (!fieldCache.TryGetValue(c.GetType(), out fields))
			{
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type t = c.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					list.AddRange(t.GetFields(Declared));
				}
				fieldCache[c.GetType()] = fields = list.ToArray();
			}
			foreach (FieldInfo f in fields)
			{
				object v = f.GetValue(c), r = Remap(v, map);
				if (!ReferenceEquals(v, r))
				{
					f.SetValue(c, r);
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object r;
			if (v is Object o)
			{
				return map.TryGetValue(o, out r) ? r : o;
			}
			if (v is Array a && a.Rank == 1)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
				{
					copy.Add(Remap(e, map));
				}
				return copy;
			}
			return v;
		}

		// ---- messages

		// Instance methods of that name, private ones too, from the type up to (not including) MonoBehaviour.
		internal static MethodInfo[] MethodsNamed(Type type, string name)
		{
			MethodInfo[] found;
			if (!methodCache.TryGetValue((type, name), out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				{
					list.AddRange(t.GetMethods(Declared).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
				}
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		internal static Messages MessagesOf(Type type)
		{
			Messages m;
			if (!messageCache.TryGetValue(type, out m))
			{
				Func<string, MethodInfo> find = n => MethodsNamed(type, n).FirstOrDefault(x => x.GetParameters().Length == 0);
				messageCache[type] = m = new Messages { Awake = find("Awake"), Start = find("Start"), Update = find("Update"), LateUpdate = find("LateUpdate"),
					OnEnable = find("OnEnable"), OnDisable = find("OnDisable"), OnDestroy = find("OnDestroy") };
			}
			return m;
		}

		// Calls the method as Unity calls scripts: an exception is logged, not passed on.
		public static object Call(object target, MethodInfo m, object[] args)
		{
			try
			{
				return m?.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// The overload of `name` that takes `value` as its one parameter, or (hasValue false) no parameter.
		static MethodInfo Pick(Type type, string name, object value, bool hasValue, out object[] args)
		{
			args = hasValue ? new[] { value } : null;
			foreach (MethodInfo m in MethodsNamed(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (hasValue ? ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) : ps.Length == 0)
				{
					return m;
				}
			}
			args = null;
			return null;
		}

		internal static void SendMessage(GameObject g, string name, object value, bool hasValue, SendMessageOptions options)
		{
			if (g.destroyed || !g.activeInHierarchy)
			{
				return;
			}
			bool received = false;
			foreach (Component c in g.comps.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					object[] args = null;
					MethodInfo m = (hasValue ? Pick(mb.GetType(), name, value, true, out args) : null) ?? Pick(mb.GetType(), name, null, false, out args);
					received |= m != null;
					Call(mb, m, args);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// An animation event: the parameter passed is the one that fits the method's parameter type.
		internal static void SendEvent(GameObject g, AnimationEvent e, string clipName)
		{
			bool received = false;
			foreach (Component c in g.comps.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed)
				{
					continue;
				}
				foreach (MethodInfo m in MethodsNamed(mb.GetType(), e.functionName))
				{
					ParameterInfo[] ps = m.GetParameters();
					Type p = ps.Length == 1 ? ps[0].ParameterType : null;
					object v = p == null ? null : p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter : p == typeof(string) ? e.stringParameter
						: p == typeof(AnimationEvent) ? e : p.IsEnum ? Enum.ToObject(p, e.intParameter) : (object)e.objectReferenceParameter;
					if (ps.Length <= 1 && (v == null || p.IsInstanceOfType(v)))
					{
						received = true;
						Call(mb, m, p == null ? null : new[] { v });
						break;
					}
				}
			}
			if (!received)
			{
				Debug.LogError("'" + g.name + "' AnimationEvent '" + e.functionName + "' on animation '" + clipName + "' has no receiver! Are you missing a component?");
			}
		}

		// ---- Invoke: fires on inactive objects too, not on destroyed ones

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.Where(e => e.due <= Time.t + Eps).OrderBy(e => e.due).ToList())
			{
				if (!invokes.Contains(e))
				{
					continue;
				}
				if (e.rate > 0 && !e.owner.destroyed)
				{
					e.due += e.rate;
				}
				else
				{
					invokes.Remove(e);
				}
				if (e.owner.destroyed)
				{
					continue;
				}
				MethodInfo m = MethodsNamed(e.owner.GetType(), e.method).FirstOrDefault(x => x.GetParameters().Length == 0);
				if (m == null)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				}
				Call(e.owner, m, null);
			}
		}

		// ---- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (mb.go == null || mb.destroyed || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.go?.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, method = method, routine = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines)
			{
				if (c.owner == (object)mb && (match == null || match(c)))
				{
					c.done = true;
				}
			}
		}

		// Runs the coroutine to its next yield; a nested IEnumerator runs inside it.
		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.done = true;
					break;
				}
				if (c.done)
				{
					break;
				}
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0)
					{
						c.done = true;
						// Like Unity, a coroutine waiting on this one goes on at once.
						foreach (Coroutine waiting in coroutines.ToArray())
						{
							if (waiting.wait == c && !waiting.done)
							{
								waiting.wait = null;
								Step(waiting);
							}
						}
					}
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.stack.Push(nested);
					continue;
				}
				c.wait = y;
				// Host input between frames counts as the next frame's Update, where Unity handles a press.
				c.waitFrame = Time.frameCount + (inFrame ? 0 : 1);
				c.eof = y is WaitForEndOfFrame;
				c.waitUntil = y is WaitForSeconds w ? Time.t + w.seconds : 0;
				break;
			}
		}

		static bool Ready(Coroutine c)
		{
			object w = c.wait;
			if (w is Coroutine || w is WWW || w is AsyncOperation)
			{
				return (w as Coroutine)?.done ?? (w as WWW)?.isDone ?? ((AsyncOperation)w).isDone;
			}
			return Time.frameCount > c.waitFrame && Time.t + Eps >= c.waitUntil;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.eof != endOfFrame)
				{
					continue;
				}
				if (c.owner.destroyed)
				{
					c.done = true;
				}
				else if (endOfFrame || Ready(c))
				{
					c.eof = false;
					Step(c);
				}
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
