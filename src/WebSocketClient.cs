/*
 * Wraps a WebSocketSharp connection and turns its callbacks into events queued on NetworkManager
 * under the Protocal codes. OnRegister must run first to validate and store a ws or wss URL.
 * SendConnect then opens a fresh socket asynchronously unless one is already open. Messages, open,
 * error and close are forwarded as Message, Connect, Exception and Disconnect. SendMessage and
 * GetSocketState report the socket's state as integers, and Close drops the socket.
 */
using LuaFramework;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using WebSocketSharp;

public class WebSocketClient
{
    protected WebSocket m_socket;

    protected object m_connectLock = new object();
    protected object m_msgLock = new object();

    protected Uri m_url;


    public WebSocketClient() { }

    /// <summary>
    /// 注册网络消息
    /// </summary>
    public void OnRegister(string url)
    {
        // new Uri throws for a malformed string, and any scheme other than ws or wss is rejected
        // with ArgumentException.
        m_url = new Uri(url);

        //'wss'表示is connected via a secure WebSocket server.
        //'ws'表示is connected via a WebSocket server
        string protocol = m_url.Scheme;
        if (!protocol.Equals("ws") && !protocol.Equals("wss"))
        {
            throw new ArgumentException("Unsupported protocol: " + protocol);
        }
    }

    public void OnRemove()
    {
        Close();
    }

    private void ConnectServer()
    {
        // An open socket is reused; any other existing socket, whether connecting or closed, is
        // closed and replaced.
        if (m_socket != null && m_socket.ReadyState == WebSocketState.Open)
        {
            return;
        }
        Close();//清空websocket连接对象

        Debug.Log("connect:" + m_url);

        m_socket = new WebSocket(m_url.ToString());


        lock (m_connectLock)
        {
            m_socket.OnMessage += (sender, e) =>
            {

                lock (m_msgLock)
                {
                    Debug.Log("websocket OnMessage");
                    // The local queue receives only this frame, so the '{}' default is always
                    // replaced by the frame decoded as UTF-8.
                    Queue<byte[]> m_recvBuffer = new Queue<byte[]>();
                    m_recvBuffer.Enqueue(e.RawData);

                    string msg = "{}";
                    if (m_recvBuffer.Count > 0)
                    {
                        byte[] buffer = m_recvBuffer.Dequeue();
                        msg = Encoding.UTF8.GetString(buffer);
                    }


                    Debug.Log("OnMessage: " + msg);


                    NetworkManager.AddEvent(Protocal.Message, msg);
                }
            };

            m_socket.OnOpen += (sender, e) =>
            {
                //socket打开时的协议function
                NetworkManager.AddEvent(Protocal.Connect, "onOpen");
                
            };

            m_socket.OnError += (sender, e) =>
            {
                NetworkManager.AddEvent(Protocal.Exception, "OnError");
            };

            m_socket.OnClose += (sender, e) =>
            {
                NetworkManager.AddEvent(Protocal.Disconnect, "OnClose");
            };


            //asynchronized connect
            m_socket.ConnectAsync();
        }
    }


    /// <summary>
    /// 关闭链接
    /// </summary>
    public void Close()
    {
        if (m_socket != null)
        {
            m_socket.Close();
            // With the field cleared, SendMessage returns 2 and GetSocketState reports Closed.
            m_socket = null;
        }
    }

    public void SendConnect()
    {
        ConnectServer();
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <returns></returns>
    public int SendMessage(string buffer)
    {
        // Return codes: 0 means sent; 1 means the socket exists but is connecting or closing; 2
        // means there is no socket or it is closed.
        if (m_socket != null && m_socket.ReadyState == WebSocketState.Open)
        {
            m_socket.Send(buffer);
            return 0;
        }
        else
        {
            if (m_socket == null || m_socket.ReadyState == WebSocketState.Closed)
            {
                return 2;
            }
            return 1;
        }
    }

    /// <summary>
    /// 获取socket链接状态
    /// </summary>
    public int GetSocketState()
    {
        if (m_socket == null)
        {
            // A missing socket yields the same integer as a closed one, since the result is the
            // numeric WebSocketState value.
            return (int)WebSocketState.Closed;
        }
        return ((int)m_socket.ReadyState);
    }
}
