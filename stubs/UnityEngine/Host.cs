// Stand-in for the Unity engine: the host's part (no Unity name), used by the start and by the
// tests. Frame() runs one frame of the lifecycle as Unity orders it; Reset() empties the world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frameCount;
		internal static float time;

		/// <summary>
		/// Start for new behaviours, Update, coroutines, end-of-frame coroutines, destroys; then game
		/// and real time move on by one frame.
		/// </summary>
		public static void Frame()
		{
			frameCount++;
			Input.BeginFrame();
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.awoken && !b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					b.started = true;
					IEnumerator routine = Send(b, "Start") as IEnumerator;
					if (routine != null)
					{
						StartCoroutine(b, routine);
					}
				}
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && b.isActiveAndEnabled && !b.destroyed)
				{
					// Only Start, Update, Awake and OnDestroy are sent; unlike Unity, LateUpdate,
					// FixedUpdate, OnEnable and OnDisable never are.
					Send(b, "Update");
				}
			}
			Resume(false);
			Resume(true);
			while (destroyQueue.Count > 0)
			{
				List<Object> queue = new List<Object>(destroyQueue);
				destroyQueue.Clear();
				queue.ForEach(DestroyNow);
			}
			Input.EndFrame();
			// Time.realtimeSinceStartup reads this value, so it moves by a fixed step rather than
			// with the wall clock as in Unity. With targetFrameRate reset to -1, each frame adds
			// 1/60 s, and WaitForSeconds(0.5f) resumes after 30 frames.
			time += 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
		}

		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			frameCount = 0;
			time = 0;
			PlayerPrefs.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			SceneManager.Reset();
			AndroidJavaObject.Reset();
		}

		/// <summary>
		/// Names the scene the host has built, without loading anything.
		/// </summary>
		public static void SetScene(string name)
		{
			SceneManager.activeScene = name;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in new List<GameObject>(objects))
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Calls the message as Unity does: the parameterless method of that name, of any visibility,
		/// on the most derived type that declares one. An exception is logged and the frame goes on.
		/// </summary>
		internal static object Send(MonoBehaviour b, string message)
		{
			for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null)
				{
					try
					{
						return m.Invoke(b, null);
					}
					catch (TargetInvocationException e)
					{
						Debug.LogError(e.InnerException);
					}
					return null;
				}
			}
			return null;
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
			}
		}

		internal static void Activate(GameObject go)
		{
			if (!go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in new List<Component>(go.components))
			{
				Awaken(c);
			}
			foreach (Transform child in new List<Transform>(go.transform.children))
			{
				Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject go)
		{
			// Deactivation stops the object's coroutines, as in Unity, but sends no OnDisable.
			StopCoroutines(c => c.owner.gameObject == go);
			foreach (Transform child in go.transform.children)
			{
				Deactivate(child.gameObject);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				foreach (Transform child in new List<Transform>(go.transform.children))
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in new List<Component>(go.components))
				{
					DestroyComponent(c);
				}
				go.transform.SetParent(null);
				objects.Remove(go);
			}
			else if (component != null && !(component is Transform))
			{
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				// A destroyed behaviour is sent OnDestroy but not OnDisable, which Unity would
				// send first.
				StopCoroutines(co => co.owner == b);
				if (b.awoken && !b.destroyed)
				{
					Send(b, "OnDestroy");
				}
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.FindAll(match))
			{
				c.done = true;
			}
			coroutines.RemoveAll(match);
		}

		/// <summary>
		/// Runs the coroutine to its next yield; a nested IEnumerator starts at once and is waited for.
		/// </summary>
		private static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e);
				c.done = true;
			}
			if (c.done)
			{
				coroutines.Remove(c);
				return;
			}
			object wait = c.routine.Current;
			if (wait is IEnumerator)
			{
				wait = StartCoroutine(c.owner, (IEnumerator)wait);
			}
			if (wait is WaitForSeconds)
			{
				c.resumeTime = time + ((WaitForSeconds)wait).seconds;
			}
			c.wait = wait;
			c.frame = frameCount;
		}

		private static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in new List<Coroutine>(coroutines))
			{
				if (c.done || (c.wait is WaitForEndOfFrame) != endOfFrame)
				{
					continue;
				}
				bool ready = endOfFrame || c.frame < frameCount;
				if (c.wait is Coroutine)
				{
					ready = ready && ((Coroutine)c.wait).done;
				}
				else if (c.wait is WaitForSeconds)
				{
					ready = ready && time >= c.resumeTime;
				}
				if (ready)
				{
					Step(c);
				}
			}
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal float resumeTime;
		internal int frame;
		internal bool done;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
