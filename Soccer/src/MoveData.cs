using System.Globalization;

/// <summary>
/// One recorded move: who started moving when, from where, in which direction and how fast, and
/// what it hit. Special names "record_goal" and "record_end" mark a goal and the end of a shot.
/// </summary>
public class MoveData
{
	public float time;
	public string name = string.Empty;
	public float pos_x;
	public float pos_y;
	public float pos_z;
	public float dir_x;
	public float dir_y;
	public float dir_z;
	public float speed;
	public string collidername = string.Empty;

	/// <summary>
	/// Wire text sent inside match:data: ten fields joined by '|', numbers in the invariant
	/// culture, so it never holds the '@' that ScenePlay joins its parameters with.
	/// </summary>
	public override string ToString()
	{
		return string.Join("|", new string[] {
			F(time), name, F(pos_x), F(pos_y), F(pos_z), F(dir_x), F(dir_y), F(dir_z), F(speed), collidername });
	}

	public void SetString(string data)
	{
		string[] d = data.Split('|');
		int i = 0;
		time = P(d[i++]);
		name = d[i++];
		pos_x = P(d[i++]);
		pos_y = P(d[i++]);
		pos_z = P(d[i++]);
		dir_x = P(d[i++]);
		dir_y = P(d[i++]);
		dir_z = P(d[i++]);
		speed = P(d[i++]);
		collidername = d[i++];
	}

	static string F(float f)
	{
		return f.ToString("R", CultureInfo.InvariantCulture);
	}

	static float P(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
}
