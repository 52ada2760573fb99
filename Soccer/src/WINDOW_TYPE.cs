/// <summary>
/// Kind of a CWindow; every window starts as None.
/// </summary>
public enum WINDOW_TYPE
{
	None = 0,
}
