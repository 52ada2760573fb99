/// <summary>
/// The four lobby match cards (item1..item4), used as matchtype table ids. Match_2 is the
/// friend match whose prize doubles with each raise.
/// </summary>
public enum eMatch_ID
{
	Match_1 = 1,
	Match_2 = 2,
	Match_3 = 3,
	Match_4 = 4,
}
