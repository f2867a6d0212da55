// Stand-in for the Unity engine, the host program these scripts run in: objects, the hierarchy and
// components, with no rendering. Host.cs drives the lifecycle messages frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Host.destroyQueue.Add(obj);
			}
		}

		/// <summary>
		/// For a component, Copy clones only that component, with the same gameObject. Unity
		/// instead clones the component's whole GameObject and returns the copy's component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Object copy = original.Copy(null);
			copy.name = original.name + "(Clone)";
			return copy;
		}

		internal virtual Object Copy(Transform parent)
		{
			return CopyFields();
		}

		internal Object CopyFields()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
			{
				// The root of the hierarchy is marked in this stub, where Unity only keeps root
				// objects and warns for others.
				go.transform.root.gameObject.keepOnLoad = true;
			}
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && destroyed;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		/// <summary>
		/// An object outside the world is a prefab: found by no search and given no messages.
		/// </summary>
		internal GameObject(string name, bool inWorld)
		{
			this.name = name;
			// Every object here gets a RectTransform, where Unity gives a plain Transform unless
			// the object is a UI element.
			components.Add(new RectTransform { gameObject = this });
			if (inWorld)
			{
				Host.objects.Add(this);
			}
			else
			{
				active = false;
			}
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
			{
				return;
			}
			active = value;
			if (value)
			{
				Host.Activate(this);
			}
			else
			{
				Host.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component
		{
			if (typeof(Transform).IsAssignableFrom(typeof(T)))
			{
				return GetComponent<T>();
			}
			T component = (T)Activator.CreateInstance(typeof(T), true);
			component.gameObject = this;
			components.Add(component);
			if (activeInHierarchy)
			{
				Host.Awaken(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T)
				{
					return (T)(object)component;
				}
			}
			return default(T);
		}

		/// <summary>
		/// An active object by name; "a/b/c" finds c whose parent is b whose parent is a.
		/// </summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (GameObject go in Host.objects)
			{
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.name == path[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0 && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			return Host.objects.Find(go => go.tag == tag && go.activeInHierarchy);
		}

		internal override Object Copy(Transform parent)
		{
			GameObject copy = new GameObject(name);
			copy.tag = tag;
			copy.active = active;
			copy.components.Clear();
			foreach (Component component in components)
			{
				Component c = (Component)component.CopyFields();
				c.gameObject = copy;
				MonoBehaviour behaviour = c as MonoBehaviour;
				if (behaviour != null)
				{
					behaviour.awoken = behaviour.started = false;
				}
				copy.components.Add(c);
			}
			copy.transform.children = new List<Transform>();
			copy.transform.parentTransform = null;
			copy.transform.SetParent(parent);
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy(copy.transform);
			}
			if (parent == null && copy.activeInHierarchy)
			{
				Host.Activate(copy);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends no OnEnable or OnDisable in this stub, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;

		public bool isActiveAndEnabled
		{
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Host.StopCoroutines(c => c.routine == routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			Host.StopCoroutines(c => c == routine);
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(c => c.owner == this);
		}
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			// The local position is kept, so the world position may change. Unity's
			// SetParent(parent) keeps the world position by default.
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
				if (gameObject.activeInHierarchy)
				{
					Host.Activate(gameObject);
				}
			}
		}

		/// <summary>
		/// A child by name, inactive ones too; "a/b" looks for b under the child a.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = parentTransform == null ? new Vector3(1, 1, 1) : parentTransform.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 s = lossyScale;
			// No rotation is applied, unlike Unity: a parent at (10,0,0) with scale 2 maps (1,1,0)
			// to (12,2,0).
			return position + new Vector3(point.x * s.x, point.y * s.y, point.z * s.z);
		}

		/// <summary>
		/// No rotation: the point less this position, divided by the scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 s = lossyScale;
			Vector3 d = point - position;
			return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition;
	}
}
