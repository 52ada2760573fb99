/// <summary>
/// A social-network friend; reward is "ok" once the server lists the friend as a player.
/// </summary>
public class FriendInfo
{
	public string social_id = string.Empty;
	public string name = string.Empty;
	public string reward = string.Empty;
}
