/// <summary>
/// Sound table ids (table/sound column 0): each member plays the row with its value.
/// </summary>
public enum eSound
{
	bgm_intro = 1,
	bgm_play = 2,
	button = 3,
	popupon = 4,
	popupoff = 5,
	start = 6,
	whistle = 7,
	turn = 8,
	timer = 9,
	goal = 10,
	goalwin = 11,
	goalarea = 12,
	foul = 13,
	hit_p2p = 14,
	hit_p2b = 15,
	hit_p2b1 = 16,
	hit_b2g = 17,
	get_item = 18,
	get_gold = 19,
	firework = 20,
	levelup = 21,
	matching1 = 22,
	matching2 = 23,
	matching3 = 24,
}
