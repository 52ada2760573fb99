/// <summary>
/// Aim state of the indicator (shooter, dummy position, direction, pull length); the play scene
/// keeps the last sent copy so an unchanged aim is not sent again.
/// </summary>
public class IndicatorInfo
{
	public string shooter = string.Empty;
	public float x;
	public float y;
	public float z;
	public float direc_x;
	public float direc_y;
	public float direc_z;
	public float distance;
}
