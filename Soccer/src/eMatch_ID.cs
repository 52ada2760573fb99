/// <summary>
/// The four lobby match cards (item1..item4), used as matchtype table ids. Martch_2 is the
/// friend match whose prize doubles with each raise.
/// </summary>
public enum eMatch_ID
{
	Martch_1 = 1,
	Martch_2 = 2,
	Martch_3 = 3,
	Martch_4 = 4,
}
