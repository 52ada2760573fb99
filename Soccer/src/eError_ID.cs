/// <summary>
/// Result codes of local checks such as CGameDef.IsCanMatch; none means ok.
/// </summary>
public enum eError_ID
{
	none = 0,
}
