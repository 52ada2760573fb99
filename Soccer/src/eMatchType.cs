/// <summary>
/// Match types outside the lobby cards: cpu is offline practice (matchtype table id 0), friend is
/// the raise match, the same id as eMatch_ID.Match_2.
/// </summary>
public enum eMatchType
{
	cpu = 0,
	friend = 2,
}
