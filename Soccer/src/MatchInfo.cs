/// <summary>
/// The current match. The arrays hold both players, indexed by puid (0 or 1), and are allocated
/// here because the play scene only writes their elements.
/// </summary>
public class MatchInfo
{
	public string match_id = string.Empty;
	public int match_type = 0;
	public int raise_count = 0;
	public string other_userid = string.Empty;

	public int[] puid = new int[2];
	public string[] userid = new string[2];
	public string[] nickname = new string[2];
	public int[] level = new int[2];
	public int[] formation = new int[2];
	public int[] team = new int[2];
	// Team skills from the item table: iParam1-3.
	public int[] time = new int[2];
	public int[] force = new int[2];
	public int[] aim = new int[2];
}
