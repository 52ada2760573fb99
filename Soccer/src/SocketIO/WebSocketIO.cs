/*
 * Offers SharpSocketIO's Connect, Emit and On calls but forwards them to static Socket* methods.
 * Events come back as single strings through OnWebEvent, whose method name and root object name On
 * hands to SocketOn. Each string is parsed into a SocketIOEvent and pushed on a stack, and Update
 * dispatches one event per frame to the callbacks registered with On.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WebSocketSharp;

using System;

namespace SocketIO
{
	public class WebSocketIO : MonoBehaviour
	{
        Dictionary<string, List<Action<SocketIOEvent>>> handlers;
        /// <summary>
        /// Separates the event name from its JSON payload in strings passed to OnWebEvent.
        /// </summary>
        private static readonly char[] Delimiter = new char[] { ';' };

		/// <summary>
		/// A stack, so when several events are waiting, the newest is dispatched first.
		/// </summary>
		private Stack<SocketIOEvent> eventStack;
		/// <summary>
		/// True only when SocketIsConnected returns 1.
		/// </summary>
		public bool IsConnected { get { return SocketIsConnected() == 1; } }

		public void Awake()
		{
            handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();		
			eventStack = new Stack<SocketIOEvent>();

            DontDestroyOnLoad(this);
		}

		public void Update()
		{
            ProcessNetworkEvent();
		}
			
		public void OnApplicationQuit()
		{
			Close();
		}

        #region static log code
        private static void SocketConnect(string url)
        {
            Debug.Log("Not Implemented!!!");
        }

        private static void SocketClose()
        {
            Debug.Log("Not Implemented!!!");
        }

        private static void SocketReconnect()
        {
            Debug.Log("Not Implemented!!!");
        }

        private static void SocketEmit(string evt, string msg)
        {
            Debug.Log("Not Implemented!!!");
        }

        private static void SocketOn(string evt, string objname, string fnname)
        {
            Debug.Log("Not Implemented!!!");
        }

        private static int SocketIsConnected()
        {
            Debug.Log("Not Implemented!!!");

            return 0;
        }
#endregion


        public void Connect(string url)
        {
            SocketConnect(url);
        }

        public void Reconnect()
        {
            SocketReconnect();
        }

        public void Close()
        {
            SocketClose();
        }

        public void Emit(string evt, string msg) 
        {
            SocketEmit(evt, msg);
        }

        public void Emit(string ev, JSONObject data)
        {
            SocketEmit(ev, data.ToString());
        }

        public void Emit(string ev)
        {
            SocketEmit(ev, string.Empty);
        }

        /// <summary>
        /// SocketOn is called on every registration, even repeats for the same event. It receives
        /// the root GameObject name and the method name "OnWebEvent", so renaming that method
        /// breaks delivery.
        /// </summary>
        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev))
                handlers[ev] = new List<Action<SocketIOEvent>>();
            
            handlers[ev].Add(callback);

            SocketOn(ev, transform.root.gameObject.name, "OnWebEvent");
        }

        /// <summary>
        /// "goal;{\"a\":1}" gives event "goal" with the parsed object, while "goal" or "goal;"
        /// gives null data. Splitting happens at every ';', so a ';' inside the JSON cuts the
        /// payload short, and tokens after the second are ignored. If parsing fails, the error is
        /// logged and the event is dropped.
        /// </summary>
        public void OnWebEvent(string webevt)
        {
            Debug.Log("web event :" + webevt);

            string[] tokens = webevt.Split(Delimiter);

            if (tokens.Length > 0)
            {
                if (tokens.Length == 1)
                {
                    eventStack.Push(new SocketIOEvent(tokens[0], null));
                    return;
                }

                if (tokens[1].Length == 0)
                {
                    eventStack.Push(new SocketIOEvent(tokens[0], null));
                    return;
                }

                try
                {
                    JSONObject jsobj = new JSONObject(tokens[1]);
                    eventStack.Push(new SocketIOEvent(tokens[0], jsobj));
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.Message);
                }
            }
            else
            {
                Debug.Log("OnWebEvent: Invalid param :" + webevt);
            }
        }

		public string GetProtocolVersion()
		{
            return 170.ToString();
		}
		
		private void EmitEvent(SocketIOEvent ev)
		{	
			if (!handlers.ContainsKey(ev.name))
				return;
			
			foreach(Action<SocketIOEvent> handler in handlers[ev.name])
			{
				try
				{
					handler(ev);
				}
				catch(Exception ex)
				{
					Debug.Log(ex.Message);
				}
			}
		}
		
		/// <summary>
		/// Pops at most one event per call, so a burst of events drains over several frames.
		/// </summary>
		private void ProcessNetworkEvent()
		{
			SocketIOEvent ev;
			if(eventStack.Pop(out ev))
				EmitEvent(ev);
		}
	}
}
