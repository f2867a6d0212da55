// Stand-in for the Unity engine: the UI components, their events and pointer events, with no
// rendering; the host clicks or drags by calling an EventTrigger's handlers.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			new List<UnityAction>(listeners).ForEach(call => call());
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			new List<UnityAction<T0>>(listeners).ForEach(call => call(arg0));
		}
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerClick = 4,
		Drag = 5,
		BeginDrag = 13,
		EndDrag = 14
	}

	public class BaseEventData
	{
	}

	/// <summary>
	/// Made here with no argument, while Unity's PointerEventData constructor requires an
	/// EventSystem.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 pressPosition;
		public GameObject pointerPress;
		public GameObject lastPress;
	}

	/// <summary>
	/// Each handler runs the entries of its event type.
	/// </summary>
	public class EventTrigger : MonoBehaviour
	{
		public class TriggerEvent : Events.UnityEvent<BaseEventData>
		{
		}

		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		private void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in new List<Entry>(triggers))
			{
				if (entry.eventID == id)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerClick, eventData);
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.BeginDrag, eventData);
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.Drag, eventData);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			Execute(EventTriggerType.EndDrag, eventData);
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		/// <summary>
		/// A plain field in this stub, so an unset material reads as null; Unity's Graphic.material
		/// property gives the default material instead.
		/// </summary>
		public Material material;
	}

	public class Text : Graphic
	{
		public string text;
		public int fontSize = 14;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;

		/// <summary>
		/// The size becomes the sprite's.
		/// </summary>
		public void SetNativeSize()
		{
			// This stub copies the sprite's pixel size straight into sizeDelta, while Unity
			// divides it by the image's pixels per unit and also sets anchorMax to anchorMin.
			if (sprite != null)
			{
				((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
			}
		}
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class CanvasScaler : MonoBehaviour
	{
		public float matchWidthOrHeight;
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector3 tangent;
		public Color32 color;
		public Vector2 uv0;
	}

	/// <summary>
	/// Vertices plus a triangle index list.
	/// </summary>
	public class VertexHelper
	{
		private readonly List<UIVertex> vertices = new List<UIVertex>();
		private readonly List<int> indices = new List<int>();

		public int currentVertCount
		{
			get { return vertices.Count; }
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = vertices[i];
		}

		public void SetUIVertex(UIVertex vertex, int i)
		{
			vertices[i] = vertex;
		}

		/// <summary>
		/// One vertex per index.
		/// </summary>
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			indices.ForEach(i => stream.Add(vertices[i]));
		}

		public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
		{
			vertices.AddRange(verts);
			this.indices.AddRange(indices);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			foreach (UIVertex v in verts)
			{
				indices.Add(vertices.Count);
				vertices.Add(v);
			}
		}

		public void Clear()
		{
			vertices.Clear();
			indices.Clear();
		}
	}
}
