using System.Collections.Generic;
using LuaFramework;
using UnityEngine;

/// <summary>
/// Starts the managers, finds them by name and passes messages to the views registered for them.
/// </summary>
public class AppFacade
{
	private static AppFacade instance;
	private readonly Dictionary<string, Manager> managers = new Dictionary<string, Manager>();
	private readonly Dictionary<string, List<IView>> views = new Dictionary<string, List<IView>>();

	public static AppFacade Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AppFacade();
			}
			return instance;
		}
	}

	/// <summary>
	/// Makes the GameManager object, kept across scenes, with the managers and the app view.
	/// </summary>
	public void StartUp()
	{
		GameObject go = new GameObject("GameManager");
		Object.DontDestroyOnLoad(go);
		AddManager<LuaManager>(go);
		AddManager<NetworkManager>(go);
		AddManager<LoaderManager>(go);
		AddManager<UpdateManager>(go);
		AddManager<GameManager>(go);
		go.AddComponent<AppView>();
	}

	private void AddManager<T>(GameObject go) where T : Manager
	{
		managers[typeof(T).Name] = go.AddComponent<T>();
	}

	public T GetManager<T>(string name) where T : Manager
	{
		Manager manager;
		managers.TryGetValue(name, out manager);
		return manager as T;
	}

	public void RegisterMessage(IView view, List<string> messages)
	{
		foreach (string name in messages)
		{
			if (!views.ContainsKey(name))
			{
				views[name] = new List<IView>();
			}
			if (!views[name].Contains(view))
			{
				views[name].Add(view);
			}
		}
	}

	public void RemoveMessage(IView view, List<string> messages)
	{
		foreach (string name in messages)
		{
			if (views.ContainsKey(name))
			{
				views[name].Remove(view);
			}
		}
	}

	/// <summary>
	/// Each view registered for the name gets the message at once.
	/// </summary>
	public void SendMessageCommand(string name, object body = null)
	{
		List<IView> list;
		if (views.TryGetValue(name, out list))
		{
			foreach (IView view in list.ToArray())
			{
				view.OnMessage(new Message(name, body));
			}
		}
	}
}
