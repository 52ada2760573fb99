using System;
using WebSocketSharp;

namespace SocketIO
{
	/// <summary>
	/// Text frame to Packet: 0{"sid":..} OPEN, 3 PONG, 40 CONNECT, 42[..] EVENT, 431[..] ACK of packet 1.
	/// Runs on the receive thread, so an unreadable frame gives a NOOP packet instead of an exception.
	/// </summary>
	public class Decoder
	{
		public Packet Decode(MessageEventArgs e)
		{
			try
			{
				string data = e.Data;
				int i = 1;
				EnginePacketType enginePacketType = (EnginePacketType)(data[0] - '0');
				if (enginePacketType != EnginePacketType.MESSAGE)
					return new Packet(enginePacketType, SocketPacketType.CONNECT, 0, "/", -1, Json(data, i));

				SocketPacketType socketPacketType = (SocketPacketType)(data[i++] - '0');

				string nsp = "/";
				if (i < data.Length && data[i] == '/')
				{
					int end = data.IndexOf(',', i);
					if (end < 0)
						end = data.Length;
					nsp = data.Substring(i, end - i);
					i = end + 1;
				}

				int start = i;
				while (i < data.Length && char.IsDigit(data[i]))
					i++;
				int id = i > start ? int.Parse(data.Substring(start, i - start)) : -1;

				return new Packet(enginePacketType, socketPacketType, 0, nsp, id, Json(data, i));
			}
			catch (Exception)
			{
				return new Packet(EnginePacketType.NOOP);
			}
		}

		private static JSONObject Json(string data, int i)
		{
			return i < data.Length ? new JSONObject(data.Substring(i)) : null;
		}
	}
}
