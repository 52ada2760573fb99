/// <summary>
/// Item codes of the two default teams (the item table's team rows).
/// </summary>
public enum eItemCode
{
	san = 30000,
	lany = 30001,
}
