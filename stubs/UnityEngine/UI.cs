// Stand-in for UnityEngine.UI: graphics keep their data (nothing is drawn; a rebuild runs the mesh effects over a
// quad), buttons, and a ScrollRect whose normalized positions come from the content and viewport rects.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;

		public RectTransform rectTransform => transform as RectTransform;
		public Canvas canvas => GetComponentInParent<Canvas>();
		public virtual void SetAllDirty() => SetVerticesDirty();

		public virtual void SetVerticesDirty()
		{
			if (go == null)
			{
				return;
			}
			// The quad is built and every mesh effect runs at once on each call, whereas Unity
			// only marks the graphic dirty and rebuilds its mesh later, in the canvas update.
			VertexHelper vh = new VertexHelper();
			Rect r = rectTransform != null ? rectTransform.rect : new Rect();
			foreach (Vector2 p in new[] { r.min, new Vector2(r.xMin, r.yMax), r.max, new Vector2(r.xMax, r.yMin) })
			{
				vh.AddVert(new UIVertex { position = p, color = color });
			}
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
			foreach (BaseMeshEffect e in GetComponents<BaseMeshEffect>())
			{
				e.ModifyMesh(vh);
			}
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		float fill = 1f;
		public Sprite sprite;
		public Type type;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}

		public void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class Mask : UIBehaviour
	{
		public bool showMaskGraphic = true;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled)
			{
				onClick.Invoke();
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public bool inertia = true;
		public float decelerationRate = 0.135f;
		public Vector2 velocity;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();

		RectTransform View => viewport != null ? viewport : transform as RectTransform;
		public Vector2 normalizedPosition => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);

		// (view min - content min) / (content size - view size) along one axis, in world space.
		float Get(int axis)
		{
			float cMin = content.position[axis] + content.rect.min[axis], vMin = View.position[axis] + View.rect.min[axis];
			float free = content.rect.size[axis] - View.rect.size[axis];
			return free <= 0f ? (vMin > cMin ? 1f : 0f) : (vMin - cMin) / free;
		}

		void Set(int axis, float value)
		{
			float cMin = content.position[axis] + content.rect.min[axis], vMin = View.position[axis] + View.rect.min[axis];
			Vector3 p = content.localPosition;
			p[axis] += vMin - value * Mathf.Max(0f, content.rect.size[axis] - View.rect.size[axis]) - cMin;
			content.localPosition = p;
			onValueChanged.Invoke(normalizedPosition);
		}

		public float horizontalNormalizedPosition
		{
			get { return content == null ? 0f : Get(0); }
			set
			{
				if (content != null)
				{
					Set(0, value);
				}
			}
		}

		public float verticalNormalizedPosition
		{
			get { return content == null ? 0f : Get(1); }
			set
			{
				if (content != null)
				{
					Set(1, value);
				}
			}
		}

		// Inertia: the content keeps moving with a velocity that decays each frame.
		protected virtual void LateUpdate()
		{
			if (content == null || velocity == Vector2.zero)
			{
				return;
			}
			float dt = Time.unscaledDeltaTime;
			velocity = inertia ? velocity * Mathf.Pow(decelerationRate, dt) : Vector2.zero;
			velocity = velocity.magnitude < 1f ? Vector2.zero : velocity;
			// The content is never clamped or pulled back inside the view, whereas Unity's default
			// elastic movement springs it back.
			content.localPosition += (Vector3)(new Vector2(horizontal ? velocity.x : 0f, vertical ? velocity.y : 0f) * dt);
			onValueChanged.Invoke(normalizedPosition);
		}
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public class VertexHelper
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();

		public int currentVertCount => verts.Count;
		public void AddVert(UIVertex v) => verts.Add(v);
		public void AddTriangle(int a, int b, int c) => indices.AddRange(new[] { a, b, c });
		public void PopulateUIVertex(ref UIVertex v, int i) => v = verts[i];
		public void SetUIVertex(UIVertex v, int i) => verts[i] = v;

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			indices.ForEach(i => stream.Add(verts[i]));
		}
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic => GetComponent<Graphic>();
		public abstract void ModifyMesh(VertexHelper vh);
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() => isActiveAndEnabled;
	}
}
