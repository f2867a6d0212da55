/*
 * Exercises NetworkManager and WebSocketClient against a local WebSocketSharp server. Lua's
 * Network.OnSocket is bound to add, so each socket event becomes a log entry made of its protocol
 * code and message, which World.WaitFor waits for. The constructor resets the world, starts Lua
 * and clears the server's received list before each test, and Dispose stops any server a test left
 * running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using LuaFramework;
using UnityEngine;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

public class NetworkTests : IDisposable
{
	public class GameServer : WebSocketBehavior
	{
		/// <summary>
		/// The list is static so a test can read what any connection received; it is locked because
		/// messages arrive off the test thread.
		/// </summary>
		public static readonly List<string> received = new List<string>();

		protected override void OnOpen()
		{
			Send("welcome");
		}

		protected override void OnMessage(MessageEventArgs e)
		{
			lock (received)
			{
				received.Add(e.Data);
			}
		}
	}

	private const string Script = "Network = { OnSocket = add }";
	private readonly int port = World.FreePort();
	private WebSocketServer server;

	public NetworkTests()
	{
		World.Reset();
		World.Start(Script);
		GameServer.received.Clear();
		Host.Frame();
		World.Log();
	}

	public void Dispose()
	{
		if (server != null)
		{
			server.Stop();
		}
	}

	private static NetworkManager Network
	{
		get { return AppFacade.Instance.GetManager<NetworkManager>("NetworkManager"); }
	}

	[Fact]
	public void TalksToTheGameServerThroughLua()
	{
		server = new WebSocketServer("ws://127.0.0.1:" + port);
		server.AddWebSocketService<GameServer>("/game");
		server.Start();
		AppConst.SocketAddress = "ws://127.0.0.1:" + port + "/game";
		// Before any connection SendMessage returns 2; after the open it returns 0.
		Assert.Equal(2, Network.SendMessage("early"));
		Network.SendConnect();
		// The awaited text uses 101 and 104, while the expected text is built from
		// Protocal.Connect and Protocal.Message, so the two must agree.
		Assert.Equal(Protocal.Connect + " onOpen;" + Protocal.Message + " welcome", World.WaitFor("101 onOpen;104 welcome"));
		Assert.Equal(0, Network.SendMessage("bet 10"));
		// Waits up to 500 times 20 ms, about ten seconds, for the server to record the message.
		for (int i = 0; i < 500 && GameServer.received.Count == 0; i++)
		{
			Thread.Sleep(20);
		}
		Assert.Equal(new[] { "bet 10" }, GameServer.received);
		server.Stop();
		server = null;
		// Stopping the server closes the connection, which Lua hears as Disconnect with OnClose.
		Assert.Equal(Protocal.Disconnect + " OnClose", World.WaitFor("103 OnClose"));
	}

	[Fact]
	public void ConnectionFailuresAndStates()
	{
		AppConst.SocketAddress = "ws://127.0.0.1:" + port + "/game";
		Network.SendConnect();
		// With nothing listening, connecting ends in a Disconnect event instead of an exception.
		Assert.Equal(Protocal.Disconnect + " OnClose", World.WaitFor("103 OnClose"));
		AppConst.SocketAddress = "http://127.0.0.1:" + port + "/game";
		// An http address throws at once instead.
		Assert.Throws<ArgumentException>(() => Network.SendConnect());

		WebSocketClient client = new WebSocketClient();
		Assert.Equal((int)WebSocketState.Closed, client.GetSocketState());
		server = new WebSocketServer("ws://127.0.0.1:" + port);
		server.AddWebSocketService<GameServer>("/game");
		server.Start();
		client.OnRegister("ws://127.0.0.1:" + port + "/game");
		client.SendConnect();
		for (int i = 0; i < 500 && client.GetSocketState() != (int)WebSocketState.Open; i++)
		{
			Thread.Sleep(20);
		}
		Assert.Equal((int)WebSocketState.Open, client.GetSocketState());
		client.Close();
		// Close reports Closed immediately, with no wait.
		Assert.Equal((int)WebSocketState.Closed, client.GetSocketState());
	}
}
