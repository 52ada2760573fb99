using System;

namespace SocketIO
{
	/// <summary>
	/// A callback waiting for the ACK of packet packetId, made at time.
	/// </summary>
	public class Ack
	{
		public int packetId;
		public DateTime time;

		private Action<JSONObject> action;

		public Ack(int packetId, Action<JSONObject> action)
		{
			this.packetId = packetId;
			this.time = DateTime.Now;
			this.action = action;
		}

		public void Invoke(JSONObject ev)
		{
			action(ev);
		}
	}
}
