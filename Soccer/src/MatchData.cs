/// <summary>
/// One match relay message: the sender's puid, the PlayAct code and nine text parameters, joined
/// with '@' by ScenePlay.
/// </summary>
public class MatchData
{
	public int sender = 0;
	public int act = 0;
	public string param1 = string.Empty;
	public string param2 = string.Empty;
	public string param3 = string.Empty;
	public string param4 = string.Empty;
	public string param5 = string.Empty;
	public string param6 = string.Empty;
	public string param7 = string.Empty;
	public string param8 = string.Empty;
	public string param9 = string.Empty;
}
