/*
 * Builds a frame in the order Decoder reads it: engine digit, socket digit for messages, namespace
 * and comma, ack id, JSON.
 */
namespace SocketIO
{
	/// <summary>
	/// Packet to text frame: 42["ev",{...}], 421["ev"], 2, 41, 1.
	/// </summary>
	public class Encoder
	{
		public string Encode(Packet packet)
		{
			string s = ((int)packet.enginePacketType).ToString();
			if (packet.enginePacketType == EnginePacketType.MESSAGE)
				s += (int)packet.socketPacketType;
			if (packet.nsp != "/")
				s += packet.nsp + ",";
			if (packet.id != -1)
				s += packet.id;
			return s + packet.json;
		}
	}
}
