/// <summary>
/// Effect table ids (table/fx column 0): each member plays the row with its value.
/// </summary>
public enum eFx
{
	fx_ball = 1,
	fx_goal = 2,
	fx_foul = 3,
	fx_win = 4,
	fx_lose = 5,
	fx_logo = 6,
	fx_match = 7,
	fx_prize_l = 8,
	fx_prize_r = 9,
}
