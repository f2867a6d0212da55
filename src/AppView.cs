using System;
using System.Collections.Generic;
using LuaFramework;
using UnityEngine;

/// <summary>
/// The view on the GameManager object that passes the update's messages on: the lobby's to the
/// loading view at once, a game's to the lobby script one a frame, as LoadingView does; a game's
/// failure at once, since the failing update destroys this object.
/// </summary>
public class AppView : View
{
	private string message;
	private readonly List<IMessage> list = new List<IMessage>();

	private List<string> MessageList
	{
		get { return new List<string> { "UPDATE_ALL_COUNT", "UPDATE_FINISH_ONE", "UPDATE_COMPLETE", "UPDATE_FAILED", "UPDATE_PROGRESS" }; }
	}

	void Awake()
	{
		RemoveMessage(this, MessageList);
		RegisterMessage(this, MessageList);
	}

	public override void OnMessage(IMessage message)
	{
		if ("Lobby".Equals(message.Body))
		{
			switch (message.Name)
			{
				case "UPDATE_ALL_COUNT":
					facade.SendMessageCommand("LOBBY_UPDATE_ALL_COUNT", AppConst.updateAllCountList["Lobby"]);
					break;
				case "UPDATE_FINISH_ONE":
					facade.SendMessageCommand("LOBBY_UPDATE_FINISH_ONE", message.Body);
					break;
				case "UPDATE_COMPLETE":
					facade.SendMessageCommand("LOBBY_UPDATE_COMPLETED", message.Body);
					break;
				case "UPDATE_FAILED":
					facade.SendMessageCommand("LOBBY_UPDATE_FAILED", message.Body);
					break;
			}
			return;
		}
		if (message.Name == "UPDATE_FAILED")
		{
			Util.CallMethod("AppView", "OnMessage", message.Name, message.Body);
			return;
		}
		list.Add(message);
	}

	/// <summary>
	/// A finished file is counted in the game's prefs against its total, whose prefs go once they
	/// meet; the lobby script gets the percent with it.
	/// </summary>
	private void Update()
	{
		if (list.Count == 0)
		{
			return;
		}
		IMessage message = list[0];
		if (message.Name == "UPDATE_FINISH_ONE")
		{
			string code = (string)message.Body;
			string saved = PlayerPrefs.GetString(code + "_DownLoadCount");
			int count = (saved == string.Empty ? 0 : Convert.ToInt32(saved)) + 1;
			int total = AppConst.updateAllCountList[code];
			PlayerPrefs.SetString(code + "_DownLoadCount", count.ToString());
			if (count == total)
			{
				PlayerPrefs.DeleteKey(code + "_Total");
				PlayerPrefs.DeleteKey(code + "_DownLoadCount");
			}
			Util.CallMethod("AppView", "OnMessage", message.Name, message.Body, Math.Floor(Math.Min((float)count / total, 1f) * 100f));
		}
		else
		{
			Util.CallMethod("AppView", "OnMessage", message.Name, message.Body);
		}
		list.RemoveAt(0);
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
