namespace SocketIO
{
	/// <summary>
	/// Socket.IO packet types: the digit after the engine MESSAGE digit.
	/// </summary>
	public enum SocketPacketType
	{
		CONNECT = 0,
		DISCONNECT = 1,
		EVENT = 2,
		ACK = 3,
		ERROR = 4,
		BINARY_EVENT = 5,
		BINARY_ACK = 6
	}
}
