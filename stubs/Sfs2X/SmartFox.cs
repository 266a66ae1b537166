// Stand-in for the SmartFox 2X client: the connection the game holds, talking to the in-process server; events wait in a queue until ProcessEvents.
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Server;

namespace Sfs2X
{
	public class SmartFox
	{
		readonly bool m_debug;
		readonly Dictionary<string, List<EventListenerDelegate>> m_listeners = new Dictionary<string, List<EventListenerDelegate>>();
		readonly Dictionary<LogLevel, List<EventListenerDelegate>> m_logListeners = new Dictionary<LogLevel, List<EventListenerDelegate>>();
		readonly Queue<BaseEvent> m_events = new Queue<BaseEvent>();

		public SmartFox(bool debug)
		{
			m_debug = debug;
		}

		public bool ThreadSafeMode { get; set; }
		public bool IsConnected { get; internal set; }
		public bool IsConnecting { get; private set; }
		public bool IsJoining { get; private set; }
		public string SessionToken { get; internal set; }
		public string CurrentZone { get; internal set; }
		public User MySelf { get; internal set; }
		public Room LastJoinedRoom { get; internal set; }

		public void AddEventListener(string eventType, EventListenerDelegate listener)
		{
			if (!m_listeners.ContainsKey(eventType))
			{
				m_listeners[eventType] = new List<EventListenerDelegate>();
			}
			m_listeners[eventType].Add(listener);
		}

		public void RemoveAllEventListeners()
		{
			m_listeners.Clear();
		}

		public void AddLogListener(LogLevel level, EventListenerDelegate listener)
		{
			if (!m_logListeners.ContainsKey(level))
			{
				m_logListeners[level] = new List<EventListenerDelegate>();
			}
			m_logListeners[level].Add(listener);
		}

		/// <summary>Nothing is dialled: host and port are only logged, and the in-process server takes the connection.</summary>
		public void Connect(string host, int port)
		{
			Log(LogLevel.INFO, "Connecting to the in-process server (" + host + ":" + port + " is not dialled)");
			IsConnecting = true;
			LocalServer.Connect(this);
		}

		public void Disconnect()
		{
			if (IsConnected)
			{
				Log(LogLevel.INFO, "Disconnecting");
				LocalServer.Disconnect(this, "manual");
			}
		}

		/// <summary>As the client's own test hook: the connection drops abruptly, as when the network goes.</summary>
		public void KillConnection()
		{
			if (IsConnected)
			{
				LocalServer.Disconnect(this, "unknown");
			}
		}

		public void InitUDP(string udpHost, int udpPort)
		{
			Raise(SFSEvent.UDP_INIT, "success", true);
		}

		/// <summary>As the client does, a request made while not connected is not sent: it is only logged.</summary>
		public void Send(IRequest request)
		{
			if (!IsConnected)
			{
				Log(LogLevel.WARN, "Not connected: " + request.GetType().Name + " is not sent");
				return;
			}
			Log(LogLevel.DEBUG, "Sending " + request.GetType().Name);
			if (request is JoinRoomRequest)
			{
				IsJoining = true;
			}
			LocalServer.Handle(this, request);
		}

		/// <summary>Delivers the events queued before this call to the listeners added for them.</summary>
		public void ProcessEvents()
		{
			BaseEvent[] events = m_events.ToArray();
			m_events.Clear();
			foreach (BaseEvent evt in events)
			{
				if (evt.Type == SFSEvent.CONNECTION)
				{
					IsConnecting = false;
					IsConnected = (bool)evt.Params["success"];
				}
				else if (evt.Type == SFSEvent.ROOM_JOIN || evt.Type == SFSEvent.ROOM_JOIN_ERROR)
				{
					IsJoining = false;
				}
				List<EventListenerDelegate> listeners;
				if (m_listeners.TryGetValue(evt.Type, out listeners))
				{
					foreach (EventListenerDelegate listener in listeners.ToArray())
					{
						listener(evt);
					}
				}
			}
		}

		/// <summary>Queues an event with its parameters given as key, value, key, value...</summary>
		internal void Raise(string type, params object[] keysAndValues)
		{
			Hashtable parameters = new Hashtable();
			for (int i = 0; i < keysAndValues.Length; i += 2)
			{
				parameters[keysAndValues[i]] = keysAndValues[i + 1];
			}
			m_events.Enqueue(new BaseEvent(type, parameters));
		}

		void Log(LogLevel level, string message)
		{
			if (m_debug)
			{
				Console.WriteLine("[SFS " + level + "] " + message);
			}
			List<EventListenerDelegate> listeners;
			if (m_logListeners.TryGetValue(level, out listeners))
			{
				Hashtable parameters = new Hashtable();
				parameters["message"] = message;
				foreach (EventListenerDelegate listener in listeners)
				{
					listener(new BaseEvent("log", parameters));
				}
			}
		}
	}
}
