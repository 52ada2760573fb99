/*
 * Connect creates the websocket, hooks its four callbacks and starts NetworkThread with it. Close
 * undoes this: it sends the disconnect packets, joins the thread, then closes the socket. Incoming
 * frames are decoded into engine packets, and socket-level EVENTs and open or close signals become
 * SocketIOEvents for the callbacks registered with On. An Emit with an ack stores a callback keyed
 * by packet id; a matching ACK later runs it on the network thread, not the game thread.
 * Connection and ping state live in volatile flags shared by the game thread, the network thread
 * and the websocket callbacks, and Awake must run first because it creates every collection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WebSocketSharp;

using System;
using System.Net;
using System.Text;
using System.Threading;

namespace SocketIO
{
	/// <summary>
	/// Socket.IO client over websocket-sharp. A background thread handles connect retries, ack
	/// expiry and heartbeat pings. Websocket callbacks fill eventQueue, and the game thread drains
	/// it through ProcessNetworkEvent.
	/// </summary>
	public class SharpSocketIO : MonoBehaviour
	{
		/// <summary>
		/// Set from the "sid" field of the engine OPEN packet in HandleOpen; null until that packet
		/// arrives.
		/// </summary>
		public string sid { get; set;}

		/// <summary>
		/// These flags are volatile because the game thread, NetworkThread and websocket callbacks
		/// all read and write them; connecting keeps the thread loop alive from Connect until
		/// Close.
		/// </summary>
		private volatile bool connecting;
		/// <summary>
		/// While true and not yet connected, ProcessConnect keeps retrying; a connect, a close or a
		/// connect timeout clears it, and Reconnect sets it again.
		/// </summary>
		private volatile bool startCon;
		private volatile bool thPinging;
		/// <summary>
		/// thPinging marks a PING awaiting reply and thPong records that one came; OnMessage treats
		/// any incoming packet as that reply.
		/// </summary>
		private volatile bool thPong;
		/// <summary>
		/// Guards the connect and disconnect events so each is queued once, since both OnOpen and
		/// an engine OPEN packet can report the same connection.
		/// </summary>
		private volatile bool wsConnected;

		/// <summary>
		/// Start of the current attempt window, checked against connectTimeout; NetworkThread and
		/// Reconnect reset it.
		/// </summary>
		private DateTime connectStart;
		/// <summary>
		/// Time of the last retry, checked against reconnectDelay.
		/// </summary>
		private DateTime connectRetry;
		/// <summary>
		/// Time of the last PING sent or the last packet received; both the interval and the
		/// timeout are measured from it.
		/// </summary>
		private DateTime pingStart;

		private Thread networkThread;
		private WebSocket ws;

		private Encoder encoder;
		private Decoder decoder;
		private Parser parser;

		/// <summary>
		/// Keyed by event name; EmitEvent runs the callbacks in the order they were added.
		/// </summary>
		private Dictionary<string, List<Action<SocketIOEvent>>> handlers;
		/// <summary>
		/// Pending ack callbacks in send order, so index 0 is always the oldest; locked because the
		/// game thread adds while other threads match and remove.
		/// </summary>
		private List<Ack> ackList;
		/// <summary>
		/// Incremented before each ack-bearing emit, so the first ack id is 1; emits without an ack
		/// send -1.
		/// </summary>
		private int packetId;

		/// <summary>
		/// Written by websocket callbacks and NetworkThread, drained one item per
		/// ProcessNetworkEvent call.
		/// </summary>
		private Queue<SocketIOEvent> eventQueue;
		/// <summary>
		/// Holds ACK packets whose id matched a pending ack when they arrived.
		/// </summary>
		private Queue<Packet> ackQueue;

		/// <summary>
		/// Applied to the socket before the first connect, each retry and each Reconnect.
		/// </summary>
		private Dictionary<string, string> cookieList;

		public int reconnectDelay = 5; 		// seconds 
		/// <summary>
		/// Connect overwrites this with its timeout argument, which defaults to 25.
		/// </summary>
		public int connectTimeout = 30;		// seconds

		/// <summary>
		/// An ack older than this is dropped without being run; ProcessAck removes at most one per
		/// 100 ms pass.
		/// </summary>
		public float ackExpirationTime = 30f;	// seconds 
		public float pingInterval = 30f;		// seconds
		public float pingTimeout = 300f;		// seconds

		/// <summary>
		/// True from Connect until Close, including while the socket is open.
		/// </summary>
		public bool IsConnecting { get { return ws != null && connecting; } }
		public bool IsConnected { get { return ws != null && ws.ReadyState == WebSocketState.Open; } }
		public WebSocket WS { get { return ws; } }

		/// <summary>
		/// DontDestroyOnLoad keeps this socket alive across scene loads.
		/// </summary>
		public void Awake()
		{
			encoder = new Encoder();
			decoder = new Decoder();
			parser = new Parser();

            handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
			ackList = new List<Ack>();
			cookieList = new Dictionary<string, string>();

			sid = null;
			packetId = 0;

			eventQueue = new Queue<SocketIOEvent>();
			ackQueue = new Queue<Packet>();

			connecting = false;
			startCon = false;

			DontDestroyOnLoad(this);
		}

		public void OnDestroy()
		{
			// Close clears connecting, so the thread loop ends and Join returns.
			Close();
			if (networkThread != null)
				networkThread.Join();
		}

		public void OnApplicationQuit()
		{
			Close();
		}

		/// <summary>
		/// An active session is closed first so only one thread polls. The new socket is handed to
		/// the thread as its start argument.
		/// </summary>
		public void Connect(string url = "ws://127.0.0.1:5000/socket.io/?EIO=3&transport=websocket", int timeout = 25) 
		{
			if (connecting)
				Close();

			connectTimeout = timeout;
			ws = new WebSocket(url);

			ws.OnOpen += OnOpen;
			ws.OnMessage += OnMessage;
			ws.OnError += OnError;
			ws.OnClose += OnClose;
	
			On("set-env", HandleSetEnv);

			// All three flags are set before the thread starts, so its first loop check sees
			// connecting as true.
			connecting = true;
			startCon = true;
			wsConnected = false;


		// set cookies
			if (cookieList.Count > 0)
			{
				// Cookies must be on the socket before the thread makes its first Connect call.
				foreach (var ck in cookieList)
					ws.SetCookie( new WebSocketSharp.Net.Cookie(ck.Key, ck.Value));
			}


			networkThread = new Thread(NetworkThread);
			networkThread.Start(ws);
		}

		/// <summary>
		/// Works only between Connect and Close. All three timers are reset, so the timeout window
		/// and the ping interval start again, and startCon re-enables retries after a
		/// connect_timeout. ws.Connect runs on the calling thread.
		/// </summary>
		public void Reconnect()
		{
			if (connecting)
			{
				pingStart = connectRetry = connectStart = DateTime.Now;

			// set cookies
				if (cookieList.Count > 0)
				{
					foreach (var ck in cookieList)
						ws.SetCookie( new WebSocketSharp.Net.Cookie(ck.Key, ck.Value));
				}

				ws.Connect();
				startCon = true;
			}
		}

		/// <summary>
		/// The order matters: the disconnect packets go out while the socket is still open;
		/// connecting is cleared before Join so the loop can exit, which may take up to one 100 ms
		/// sleep; and ws.Close runs last, so the thread never uses a closed socket.
		/// </summary>
		public void Close() 
		{
			if (connecting)
			{
				if (IsConnected)
					EmitClose();
				
				connecting = false;
				startCon = false;
				wsConnected = false;
				networkThread.Join();

				ws.Close();
			}
		}

		public string GetProtocolVersion()
		{
			return 170.ToString();
		}

		/// <summary>
		/// Adds the cookie or replaces it by name; it takes effect only on the next connect or
		/// retry.
		/// </summary>
		public void SetCookie(string name, string value)
		{
			try {
				cookieList.Add(name, value);
			}
			catch (System.ArgumentException) {
				cookieList[name] = value;
			}
		}

        /// <summary>
        /// Several callbacks may share an event, and adding the same callback twice makes it run
        /// twice.
        /// </summary>
        public void On(string ev, Action<SocketIOEvent> callback) {
            if (!handlers.ContainsKey(ev))
                handlers[ev] = new List<Action<SocketIOEvent>>();
            
            handlers[ev].Add(callback);
        }

        /// <summary>
        /// Removes one occurrence of the callback and drops the event key once its list is empty.
        /// </summary>
        public void Off(string ev, Action<SocketIOEvent> callback) {
            if (!handlers.ContainsKey(ev))
                return;
            
            List<Action<SocketIOEvent>> l = handlers[ev];
            
            if (!l.Contains(callback))
                return;
            
            l.Remove(callback);
            
            if (l.Count == 0)
                handlers.Remove(ev);
        }

		public void Emit(string ev)
		{
			EmitMessage(-1, string.Format("[\"{0}\"]", ev));
		}

        public void Emit(string ev, Action<JSONObject> action) {
            // The ack is registered under the incremented packetId before it is sent, so a quick
            // reply finds it. With data the payload is ["ev",{...}].
			lock (ackList)
				ackList.Add(new Ack(++packetId, action));
            EmitMessage(packetId, string.Format("[\"{0}\"]", ev));
		}

		/// <summary>
		/// data is written into the payload through its ToString, so it must render as JSON.
		/// </summary>
		public void Emit(string ev, JSONObject data)
		{
            EmitMessage(-1, string.Format("[\"{0}\",{1}]", ev, data));
		}

        public void Emit(string ev, JSONObject data, Action<JSONObject> action) {
			lock (ackList)
				ackList.Add(new Ack(++packetId, action));
            EmitMessage(packetId, string.Format("[\"{0}\",{1}]", ev, data));
		}

		/// <summary>
		/// Dispatches at most one queued event per call, so the game must call this every frame;
		/// handlers run on the calling thread.
		/// </summary>
		public void ProcessNetworkEvent()
		{
			SocketIOEvent ev;
			if(eventQueue.Dequeue(out ev))
				EmitEvent(ev);
		}

		/// <summary>
		/// Runs on NetworkThread, so ack callbacks run there too. Expiry checks only the oldest
		/// ack. For example, with ackExpirationTime 30, an ack sent 31 s ago is removed without
		/// being run, and the next ack is checked on the following pass.
		/// </summary>
		private void ProcessAck()
		{
        	Packet packet;

			// ack
			while(ackQueue.Dequeue(out packet))
				InvokeAck(packet);

			lock (ackList)
			{
				if (ackList.Count == 0)
					return;

				if (DateTime.Now.Subtract(ackList[0].time).TotalSeconds < ackExpirationTime)
					return;

				ackList.RemoveAt(0);
			}
		}

		/// <summary>
		/// With connectTimeout 25 and reconnectDelay 5, it retries about every 5 s. Once more than
		/// 25 s have passed, it queues connect_timeout and clears startCon, which stops retries
		/// until Reconnect.
		/// </summary>
		private void ProcessConnect(WebSocket webSocket)
		{
			if (DateTime.Now.Subtract(connectStart).TotalSeconds > connectTimeout)
			{
		// connect timeout event
				eventQueue.Enqueue(new SocketIOEvent("connect_timeout"));
				startCon = false; 
			}
			else
			if (DateTime.Now.Subtract(connectRetry).TotalSeconds > reconnectDelay)
			{
			// set cookies
				if (cookieList.Count > 0)
				{
					foreach (var ck in cookieList)
						ws.SetCookie( new WebSocketSharp.Net.Cookie(ck.Key, ck.Value));
				}

				// retry connect
				connectRetry = DateTime.Now;
				webSocket.Connect();
			}
		}

		/// <summary>
		/// Sends an engine PING every pingInterval seconds. If no reply arrives within pingTimeout
		/// after the ping, it queues "disconnect" once and ends that ping.
		/// </summary>
		private void ProcessPing(WebSocket webSocket)
		{
			if (!thPinging)
			{
				// ping
				if (DateTime.Now.Subtract(pingStart).TotalSeconds > pingInterval)
				{
					thPinging = true;
					thPong = false;

					EmitPacket(new Packet(EnginePacketType.PING));
					// Because pingStart is reset after the send, the timeout below counts from the
					// PING.
					pingStart = DateTime.Now;
				}
			}
			
			if (thPinging && !thPong)
			{
				// ping timeout
				if (DateTime.Now.Subtract(pingStart).TotalSeconds > pingTimeout)
				{
		// disconnect event
					eventQueue.Enqueue(new SocketIOEvent("disconnect"));
					thPinging = false;
				}
			}
		}

		// thread loop
		private void NetworkThread(object obj)
		{
			WebSocket webSocket = (WebSocket) obj;
			
			pingStart = connectRetry = connectStart = DateTime.Now;
			webSocket.Connect();
			
			while(connecting)
			{
				// ack
				if (webSocket.ReadyState == WebSocketState.Open)
					ProcessAck();

				// connect
				if (wsConnected != true && startCon)
					ProcessConnect(webSocket);
				
				// heartbeat ping
				if (webSocket.ReadyState == WebSocketState.Open)
					ProcessPing(webSocket);

				// Every timing check in this class therefore resolves to about 0.1 s.
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Wraps raw as a Socket.IO EVENT on namespace "/"; raw is parsed into a JSONObject before
		/// encoding.
		/// </summary>
		private void EmitMessage(int id, string raw)
		{
			EmitPacket(new Packet(EnginePacketType.MESSAGE, SocketPacketType.EVENT, 0, "/", id, new JSONObject(raw)));
		}

		/// <summary>
		/// Sends the socket-level DISCONNECT before the engine CLOSE.
		/// </summary>
		private void EmitClose()
		{
			EmitPacket(new Packet(EnginePacketType.MESSAGE, SocketPacketType.DISCONNECT, 0, "/", -1, new JSONObject(string.Empty)));
			EmitPacket (new Packet(EnginePacketType.CLOSE));
		}

		/// <summary>
		/// Runs on whichever thread calls it: the game thread for Emit, NetworkThread for PING and
		/// the websocket thread for PONG.
		/// </summary>
		private void EmitPacket(Packet packet)
		{
			try
			{
				// A send on a socket that is not open throws; it is logged here.
				ws.Send(encoder.Encode(packet));
			}
			catch(Exception ex)
			{
				Debug.Log(ex.Message);
			}
		}

		/// <summary>
		/// OnOpen and HandleOpen can both report the same connection; whichever comes first queues
		/// "connect" and the other does nothing.
		/// </summary>
		private void OnOpen(object sender, EventArgs e) 
		{	
			if (wsConnected != true)
			{
				wsConnected = true;
				startCon = false;

				// connect event
				eventQueue.Enqueue(new SocketIOEvent("connect")); 
			}
		}

		/// <summary>
		/// The error text becomes the event data as a JSON string.
		/// </summary>
		private void OnError(object sender, ErrorEventArgs e)
		{
			eventQueue.Enqueue(new SocketIOEvent("error", JSONObject.CreateStringObject(e.Message)));
		}

		/// <summary>
		/// A close during a failed attempt changes nothing, so retries continue. A close after a
		/// connection queues "disconnect" and clears startCon, so Reconnect is needed to try again.
		/// </summary>
		private void OnClose(object sender, CloseEventArgs e) 
		{
			if (wsConnected != false)
			{
				wsConnected = false;
				startCon = false;
		
				// disconnect event
				eventQueue.Enqueue(new SocketIOEvent("disconnect")); 
			}
	    }
		
		/// <summary>
		/// Runs on the websocket's thread; engine packet types not listed here are ignored.
		/// </summary>
		private void OnMessage(object sender, MessageEventArgs e) 
		{
			Packet packet = decoder.Decode(e);

			switch(packet.enginePacketType)
			{
				case EnginePacketType.OPEN:
					HandleOpen(packet);
					break;				
				case EnginePacketType.CLOSE:
					HandleClose(packet);
					break;
				case EnginePacketType.PING:
					HandlePing();
					break;
				case EnginePacketType.PONG:
					HandlePong();
					break;
				case EnginePacketType.MESSAGE:
					HandleMessage(packet);
					break;
			}

			// Any incoming packet, not only PONG, ends the outstanding ping and restarts the
			// interval.
			if (thPinging != false)
			{
				thPong = true;
				thPinging = false;
				pingStart = DateTime.Now;
			}
		}

		private void HandleOpen(Packet packet)
		{
			sid = packet.json["sid"].str;
 
			if (wsConnected != true)
			{
				wsConnected = true;
				startCon = false;

				// connect event
				eventQueue.Enqueue(new SocketIOEvent("connect")); 
			}
		}

		private void HandleClose(Packet packet)
		{
			if (wsConnected != false)
			{
				wsConnected = false;
				startCon = false;
		
				// disconnect event
				eventQueue.Enqueue(new SocketIOEvent("disconnect")); 
			}
		}
			
		/// <summary>
		/// Answers a server PING straight away from the websocket thread.
		/// </summary>
		private void HandlePing()
		{
			EmitPacket(new Packet(EnginePacketType.PONG));
		}
		
		private void HandlePong()
		{
			thPong = true;
			thPinging = false;
		}

        /// <summary>
        /// For data {"env":[{"name":"a","value":"b"}]} it stores cookie a=b. Entries lacking either
        /// field are skipped, and the stored cookies apply only to later connects.
        /// </summary>
        private void HandleSetEnv(SocketIOEvent e)
        {
			if (e.data != null && e.data.HasField("env"))
			{
				JSONObject env = e.data.GetField("env");
				List<JSONObject> entries = env.list;

				string name = string.Empty;
				string val = string.Empty;

				if (entries != null && entries.Count > 0)
				{
					foreach (var entry in entries)
					{
						if (entry.GetField(ref name, "name", null) && entry.GetField(ref val, "value", null))
						{
							SetCookie(name, val);
						}
					}
				}
			}
        }


		/// <summary>
		/// Packets with null json are ignored. An ACK is queued only if its id matches a pending
		/// ack, otherwise it is dropped. EVENT packets are parsed into a SocketIOEvent, and other
		/// socket packet types are ignored.
		/// </summary>
		private void HandleMessage(Packet packet)
		{			
			if(packet.json == null)
				return;
		
			// ACK
			if(packet.socketPacketType == SocketPacketType.ACK)
			{
				lock (ackList)
				for(int i = 0; i < ackList.Count; i++)
				{	
					if(ackList[i].packetId != packet.id)
						continue;
		
					ackQueue.Enqueue(packet);
					return;
				}
			}

			// EVENT
			if(packet.socketPacketType == SocketPacketType.EVENT)
			{
				SocketIOEvent e = parser.Parse(packet.json);
				eventQueue.Enqueue(e);
			}
		}

		
		private void EmitEvent(string type)
		{
			EmitEvent(new SocketIOEvent(type));
		}
		
		/// <summary>
		/// A handler's exception is logged and later handlers still run. Calling On or Off for the
		/// same event from inside a handler changes the list being enumerated, and List&lt;T&gt;
		/// then throws.
		/// </summary>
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
		/// The ack is removed before it runs, so each callback runs at most once. The lock is still
		/// held during the callback; an ack-bearing Emit inside it re-enters the lock on the same
		/// thread, which Monitor allows.
		/// </summary>
		private void InvokeAck(Packet packet)
		{
			lock (ackList)
			for(int i = 0; i < ackList.Count; i++)
			{	
				if(ackList[i].packetId != packet.id)
					continue;
		
				Ack ack = ackList[i];			
				ackList.RemoveAt(i);
				ack.Invoke(packet.json);
				
				return;
			}
		}
	}
}
