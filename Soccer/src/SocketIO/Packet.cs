namespace SocketIO
{
	/// <summary>
	/// One frame: id -1 means no ack id, nsp "/" the default namespace, json null no payload.
	/// </summary>
	public class Packet
	{
		public EnginePacketType enginePacketType;
		public SocketPacketType socketPacketType;
		public int attachments;
		public string nsp;
		public int id;
		public JSONObject json;

		public Packet(EnginePacketType enginePacketType) : this(enginePacketType, SocketPacketType.CONNECT, 0, "/", -1, null) {}

		public Packet(EnginePacketType enginePacketType, SocketPacketType socketPacketType, int attachments, string nsp, int id, JSONObject json)
		{
			this.enginePacketType = enginePacketType;
			this.socketPacketType = socketPacketType;
			this.attachments = attachments;
			this.nsp = nsp;
			this.id = id;
			this.json = json;
		}
	}
}
