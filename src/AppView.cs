using System.Collections.Generic;
using LuaFramework;
using UnityEngine;

/// <summary>
/// The view on the GameManager object that keeps the update's messages for the lobby script.
/// </summary>
public class AppView : View
{
	private string message;
	private readonly List<IMessage> list = new List<IMessage>();

	public override void OnMessage(IMessage message)
	{
		list.Add(message);
	}

	public void ClearList()
	{
		list.Clear();
	}

	/// <summary>
	/// Drops the game's queued messages; a progress message's body starts with the code and ':'.
	/// </summary>
	public void ClearH5List(string code)
	{
		list.RemoveAll(m => m.Body is string && ((string)m.Body == code || ((string)m.Body).StartsWith(code + ":")));
	}

	public void UpdateMessage(string data)
	{
		message = data;
	}

	public void UpdateExtract(string data)
	{
		message = data;
	}

	public void UpdateDownload(string data)
	{
		message = data;
	}

	public void UpdateProgress(string data)
	{
		message = data;
	}
}
