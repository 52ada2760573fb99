namespace SocketIO
{
	/// <summary>
	/// ["name", data] to an event; data is null when the array has only the name.
	/// </summary>
	public class Parser
	{
		public SocketIOEvent Parse(JSONObject json)
		{
			return new SocketIOEvent(json.list[0].str, json.Count > 1 ? json.list[1] : null);
		}
	}
}
