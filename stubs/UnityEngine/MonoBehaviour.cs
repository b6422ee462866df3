// Stand-in for UnityEngine.Behaviour and MonoBehaviour (messages found by reflection, coroutines, Invoke) and the
// yield instructions.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool disabled;

		public bool enabled
		{
			get { return !disabled; }
			set
			{
				if (disabled == value)
				{
					disabled = !value;
					Engine.Refresh(this);
				}
			}
		}

		public bool isActiveAndEnabled => !disabled && go != null && go.activeInHierarchy;
		internal override bool EngineEnabled => !disabled;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public MonoBehaviour()
		{
		}

		internal override void EngineAwake() => Engine.Call(this, Engine.MessagesOf(GetType()).Awake, null);
		internal override void EngineEnable() => Engine.Call(this, Engine.MessagesOf(GetType()).OnEnable, null);
		internal override void EngineDisable() => Engine.Call(this, Engine.MessagesOf(GetType()).OnDisable, null);
		internal override void EngineDestroy() => Engine.Call(this, Engine.MessagesOf(GetType()).OnDestroy, null);
		public static void print(object message) => Debug.Log(message);
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			foreach (MethodInfo m in Engine.MethodsNamed(GetType(), methodName))
			{
				int n = m.GetParameters().Length;
				if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType) && n <= 1)
				{
					return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, n == 0 ? null : new[] { value }), methodName);
				}
			}
			Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
			return null;
		}

		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.method == methodName);
		public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.routine == routine);
		public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add(new Engine.InvokeEntry { owner = this, method = methodName, due = Time.t + time, rate = repeatRate });
		public void CancelInvoke() => Engine.invokes.RemoveAll(e => e.owner == (object)this);
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(e => e.owner == (object)this && e.method == methodName);
		public bool IsInvoking(string methodName) => Engine.invokes.Exists(e => e.owner == (object)this && e.method == methodName);
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string method;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal double waitUntil;
		internal bool done, eof;

		internal Coroutine()
		{
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
