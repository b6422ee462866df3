// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, positions (parent position + local position;
// rotation and scale are not composed into positions), rect data of UI elements.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentTf;
		internal List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Quaternion localRot = Quaternion.identity;
		internal Vector3 localScl = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition
		{
			get { return localPos; }
			set { localPos = value; }
		}

		public Vector3 position
		{
			get { return parentTf == null ? localPos : parentTf.position + localPos; }
			set { localPos = parentTf == null ? value : value - parentTf.position; }
		}

		public Quaternion rotation
		{
			get { return parentTf == null ? localRot : parentTf.rotation * localRot; }
			set { localRot = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localScale
		{
			get { return localScl; }
			set { localScl = value; }
		}

		public Transform parent
		{
			get { return parentTf; }
			set { SetParent(value, true); }
		}

		public Transform root => parentTf == null ? this : parentTf.root;
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			p = IsNull(p) ? null : p;
			if (p == parentTf || destroyed)
			{
				return;
			}
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a transform a child of itself or of its own child");
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			SceneData scene = go.Scene_;
			parentTf?.children.Remove(this);
			parentTf = p;
			if (p != null)
			{
				p.children.Add(this);
			}
			else
			{
				go.sceneData = scene;
			}
			// Only position and rotation are kept; the local scale is left as it was, whereas
			// Unity also changes the local scale so that the world scale stays the same.
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
			}
			Engine.HierarchyChanged(go);
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentTf)
			{
				if (t == p)
				{
					return true;
				}
			}
			return false;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t?.children.Find(c => c.go.name == part);
			}
			return t;
		}

		internal void ReplaceWith(Transform t)
		{
			t.parentTf = parentTf;
			t.children = children;
			t.localPos = localPos;
			t.localRot = localRot;
			t.localScl = localScl;
			if (parentTf != null)
			{
				parentTf.children[parentTf.children.IndexOf(this)] = t;
			}
			children.ForEach(c => c.parentTf = t);
			GameObject g = go;
			g.comps.Remove(this);
			destroyed = true;
			g.Attach(t);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		// The anchored position is taken as the local position (anchors are not laid out).
		public Vector2 anchoredPosition
		{
			get { return localPos; }
			set { localPos = new Vector3(value.x, value.y, localPos.z); }
		}

		public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
	}
}
