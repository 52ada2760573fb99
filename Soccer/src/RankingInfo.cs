using UnityEngine;

/// <summary>
/// One leaderboard slot; rank 0 marks it empty. go is the row built for it.
/// </summary>
public class RankingInfo
{
	public int rank = 0;
	public string id = string.Empty;
	public string nickname = string.Empty;
	public int score = 0;
	public GameObject go = null;
}
