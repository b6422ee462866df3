// Stand-in helper (no SDK counterpart): runs a stand-in SDK's callback on the next frame, as the
// real SDK answers later than the call that asked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StandIns
{
	public class StandInRunner : MonoBehaviour
	{
		static StandInRunner runner;
		readonly List<KeyValuePair<int, Action>> due = new List<KeyValuePair<int, Action>>();

		public static void NextFrame(Action action)
		{
			if (runner == null)
			{
				runner = new GameObject("StandInRunner").AddComponent<StandInRunner>();
			}
			runner.due.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			List<Action> now = new List<Action>();
			for (int i = 0; i < due.Count; i++)
			{
				if (due[i].Key < Time.frameCount)
				{
					now.Add(due[i].Value);
					due.RemoveAt(i--);
				}
			}
			foreach (Action action in now)
			{
				action();
			}
		}
	}
}
