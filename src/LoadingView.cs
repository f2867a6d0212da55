/*
 * Shows lobby update progress on the loading view, driven by framework messages. Awake builds the
 * UI and subscribes to four message names. OnMessage only queues each message, and Update handles
 * at most one per frame, oldest first. Messages for each finished item advance a counter, which
 * UpdateProgress turns into a fill amount and a percentage while saving the counts in PlayerPrefs.
 * Reaching the total, or receiving the completed message, calls GameManager.InitResource.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

using LuaFramework;

public class LoadingView : View
{
	
	string message;
	private GameObject logo;
	private GameObject LoadingPanel;
	private Text LoadingText;
	private Image LoadingProgress;
	private int updateNowCount;
	private int updateAllCount;

	/// <summary>
	/// Queue filled by OnMessage and emptied one item per frame by Update.
	/// </summary>
	private List<IMessage> list = new List<IMessage>();
	/// <summary>
	/// Builds a new list on each read; Awake passes it to both the removal call and the
	/// registration call.
	/// </summary>
	private List<string> MessageList
	{
		get
		{
			List<string> list = new List<string>();
			list.Add("LOBBY_UPDATE_FINISH_ONE");
			list.Add("LOBBY_UPDATE_ALL_COUNT");
			list.Add("LOBBY_UPDATE_FAILED");
			list.Add("LOBBY_UPDATE_COMPLETED");

			return list;
		}

	}
	void Awake()
	{
		InitUI ();
		RemoveMessage (this, MessageList);
		RegisterMessage(this,MessageList);

		Application.targetFrameRate = 30;
		//获取语言初始化配置，做翻译需求，必须启动时运行
		LocalizationManager localization = LocalizationManager.GetInstance;
	}

	/// <summary>
	/// 初始化UI
	/// </summary>
	private void InitUI()
	{
		LoadingPanel = GameObject.Find ("LoadingView");
		LoadingText = GameObject.Find ("loading_text").GetComponent<Text> ();
		LoadingProgress = GameObject.Find ("loaderbar").GetComponent<Image> ();

		Text VerText = GameObject.Find ("textVer").GetComponent<Text> ();
		string version = LocalizationManager.GetInstance.GetValue("CURRENT_VERSION");

		//显示版本号
		VerText.text = version;
		// Overwrites the text set just above, adding the resource manager's mode in upper case.
		VerText.text = version + " " + LuaHelper.GetResManager().Mode.ToString().ToUpper();
	

		GameObject.Find("LoadingView/loaderbar_bg/loading_text").GetComponent<Text>().text = 
			LocalizationManager.GetInstance.GetValue("CHECK_UPDATE");  
		GameObject.Find("LoadingView/loaderbar_bg/tips").GetComponent<Text>().text = 
			LocalizationManager.GetInstance.GetValue("LOADING_TIPS"); 

		logo = LoadingPanel.transform.Find ("logo").gameObject;

		SetLogoVisible (AppConst.ShowLogo);
	}

	public void SetLogoVisible(bool visible){
		// Both operands are literals and the second comparison holds, so the logo is shown
		// whatever value is passed.
		if("live".Equals("dev") || "live".Equals("live")) {
			visible = true;
		}
		logo.SetActive (visible);
	}

	public override void OnMessage(IMessage message)
	{
		list.Add (message);
	}

	private void Update()
	{
		if (list.Count > 0)
		{
			IMessage message = list[0];
			string name = message.Name;
			object body = message.Body;

			this.message = message.Name;

			switch (name)
			{
				//状态改变消息处理
				case "LOBBY_UPDATE_FINISH_ONE":
					
					updateNowCount++;
					UpdateProgress ();
					break;

				case "LOBBY_UPDATE_ALL_COUNT":
					// The body must be a boxed int, or the unboxing cast throws.
					updateAllCount = (int)body;

					break;

				case "LOBBY_UPDATE_COMPLETED":
					
					PlayerPrefs.DeleteKey ("Lobby_Total");
					PlayerPrefs.DeleteKey ("Lobby_DownLoadCount");

					AppFacade.Instance.GetManager<GameManager> ("GameManager").InitResource ();

					break;
				
				case "LOBBY_UPDATE_FAILED":

					//加载失败
					GameObject canvas = GameObject.Find ("Canvas");
					Transform textObject = canvas.transform.Find ("LoadingView/loaderbar_bg/loading_text");
					textObject.GetComponent<Text> ().text = LocalizationManager.GetInstance.GetValue ("DOWNLOAD_FAILED"); 

					break;
			}

			// The message is removed only after its case has run, so it stays at the front of the
			// queue until then.
			list.RemoveAt (0);
		}
	}
	public void UpdateProgress()
	{
		// If a total was saved earlier, the saved counts take precedence. With Lobby_Total 40 and
		// Lobby_DownLoadCount 9, updateNowCount becomes 10, 10 is written back, and the bar shows
		// 25%. Without a saved total, the counts in memory are used as they are.
		if(PlayerPrefs.GetString("Lobby_Total") != string.Empty){
			
			updateAllCount = Convert.ToInt32(PlayerPrefs.GetString("Lobby_Total"));

			string text = PlayerPrefs.GetString ("Lobby_DownLoadCount");
			if (text != string.Empty) {
				updateNowCount = Convert.ToInt32 (text)+1;
			}
			PlayerPrefs.SetString("Lobby_DownLoadCount",updateNowCount.ToString());
		}
		float progress = (float)updateNowCount / (float)updateAllCount;
		LoadingProgress.fillAmount = progress;

		GameObject canvas = GameObject.Find ("Canvas");
		// The clamp applies only to the text; fillAmount has already received the unclamped ratio.
		progress = progress > 1f ? 1f : progress;
		canvas.transform.Find ("LoadingView/loaderbar_bg/loading_text").GetComponent<Text> ().text = LocalizationManager.GetInstance.GetValue ("LOADING_RESOURCE")+ Math.Floor(progress * 100f)+"%";

		// Completion is detected by exact equality with the total. The saved counts are then
		// cleared, as for LOBBY_UPDATE_COMPLETED.
		if (updateNowCount == updateAllCount) {

			PlayerPrefs.DeleteKey ("Lobby_Total");
			PlayerPrefs.DeleteKey ("Lobby_DownLoadCount");

			AppFacade.Instance.GetManager<GameManager> ("GameManager").InitResource ();
		}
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
}
