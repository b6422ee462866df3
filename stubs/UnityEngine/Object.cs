// Stand-in for UnityEngine.Object, GameObject and Component: fake null, destruction, cloning, component lookup.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		// No field initialisers here or in Component: components may be made with GetUninitializedObject.
		internal bool destroyed, dying;
		string objectName;

		public Object()
		{
		}

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other == null ? IsNull(this) : ReferenceEquals(this, other) || (other is Object o && IsNull(this) && IsNull(o));
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);

		internal Object CloneRaw()
		{
			Object c = (Object)MemberwiseClone();
			c.destroyed = c.dying = false;
			return c;
		}

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				Engine.QueueDestroy(obj, t);
			}
		}

		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (IsNull(go))
			{
				return;
			}
			if (go.tf.parentTf != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.sceneData = SceneManager.dontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, Vector3.zero, Quaternion.identity);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, Vector3.zero, Quaternion.identity);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (Object o in Engine.FindAll(typeof(T)))
			{
				return (T)o;
			}
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Engine.FindAll(typeof(T)))
			{
				list.Add((T)o);
			}
			return list.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tf;
		internal bool inactive;
		internal SceneData sceneData, buildScene;
		internal int order;
		string goName;
		string goTag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name, params Type[] components)
		{
			goName = name;
			Attach(components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			Engine.Register(this);
			foreach (Type t in components ?? Type.EmptyTypes)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
				{
					AddComponent(t);
				}
			}
		}

		internal GameObject(string name, bool raw)
		{
			goName = name;
		}

		public override string name
		{
			get { return goName; }
			set { goName = value; }
		}

		public string tag
		{
			get { return goTag; }
			set { goTag = value ?? "Untagged"; }
		}

		/// <summary>
		/// This stub only compares strings, so a tag that is not defined simply gives false,
		/// whereas Unity reports an error for a tag that is not defined.
		/// </summary>
		public bool CompareTag(string t) => goTag == t;
		public Transform transform => tf;
		public GameObject gameObject => this;
		public Scene scene => new Scene(Scene_);
		public bool activeSelf => !inactive;

		internal SceneData Scene_
		{
			get
			{
				Transform t = tf;
				while (t.parentTf != null)
				{
					t = t.parentTf;
				}
				return t.go.sceneData;
			}
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = tf; t != null; t = t.parentTf)
				{
					if (t.go.inactive || t.go.destroyed)
					{
						return false;
					}
				}
				return !destroyed;
			}
		}

		[Obsolete]
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (inactive == value && !destroyed)
			{
				inactive = !value;
				Engine.HierarchyChanged(this);
			}
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.order = Engine.NextId();
			if (c is Transform t)
			{
				tf = t;
				comps.Insert(0, t);
				return;
			}
			comps.Add(c);
			Engine.Register(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			if (destroyed)
			{
				Debug.LogError("AddComponent on a destroyed GameObject");
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(tf is RectTransform))
				{
					tf.ReplaceWith(new RectTransform());
				}
				return tf;
			}
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (MissingMethodException)
			{
				c = (Component)RuntimeHelpers.GetUninitializedObject(type);
			}
			Attach(c);
			Engine.Refresh(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps)
			{
				if (c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
		public Component[] GetComponents(Type type) => comps.FindAll(type.IsInstanceOfType).ToArray();
		public T[] GetComponents<T>() => comps.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(tf, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (includeInactive || t.go.activeInHierarchy)
			{
				list.AddRange(t.go.GetComponents<T>());
				foreach (Transform child in t.children)
				{
					Collect(child, includeInactive, list);
				}
			}
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = tf; t != null; t = t.parentTf)
			{
				T c = t.go.activeInHierarchy ? t.go.GetComponent<T>() : default(T);
				if (c != null)
				{
					return c;
				}
			}
			return default(T);
		}

		public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, true, options);
		public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, false, options);
		/// <summary>
		/// This stub matches the whole name only, whereas Unity treats a name that contains '/' as
		/// a path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.Find(go => !go.destroyed && go.goName == name && go.activeInHierarchy);
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, isOn;
		internal int order;

		public Component()
		{
		}

		public GameObject gameObject => go;
		public Transform transform => go.tf;

		public override string name
		{
			get { return go != null ? go.name : base.name; }
			set
			{
				if (go != null)
				{
					go.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public string tag
		{
			get { return go.tag; }
			set { go.tag = value; }
		}

		public bool CompareTag(string t) => go.CompareTag(t);
		internal virtual bool EngineEnabled => true;

		internal virtual void EngineAwake()
		{
		}

		internal virtual void EngineEnable()
		{
		}

		internal virtual void EngineDisable()
		{
		}

		internal virtual void EngineDestroy()
		{
		}

		internal virtual void EngineCloned()
		{
		}

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public Component[] GetComponents(Type type) => go.GetComponents(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public void SendMessage(string methodName) => go.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
	}
}
