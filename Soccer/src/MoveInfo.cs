using System.Collections.Generic;

/// <summary>
/// Record and replay buffer of one shot. The shooter records every move while bRecord is set;
/// the peer gets record 0 in the Shoot packet (ToString) and the rest as MoveData packets, then
/// replays them in order while bSimulate is set. get_count is the replay read cursor.
/// </summary>
public class MoveInfo
{
	public bool bRecord = false;
	public bool bSimulate = false;
	public int get_count = 0;

	private List<MoveData> kList = new List<MoveData>();

	public void Init()
	{
		kList.Clear();
		get_count = 0;
		bRecord = false;
		bSimulate = false;
	}

	public void Add(MoveData data)
	{
		kList.Add(data);
	}

	/// <summary>
	/// Record at index, or null past the end (not received yet).
	/// </summary>
	public MoveData Get(int index)
	{
		if (index < 0 || index >= kList.Count) return null;
		return kList[index];
	}

	/// <summary>
	/// Next record at the cursor, or null when none has arrived yet; the cursor only moves on a hit.
	/// </summary>
	public MoveData Get()
	{
		MoveData data = Get(get_count);
		if (data != null) get_count++;
		return data;
	}

	public MoveData Get_first()
	{
		get_count = 0;
		return Get();
	}

	/// <summary>
	/// The header sent with the shot: record 0 as MoveData wire text, empty when nothing was recorded.
	/// </summary>
	public override string ToString()
	{
		MoveData data = Get(0);
		return data == null ? string.Empty : data.ToString();
	}

	public void SetString(string data)
	{
		if (string.IsNullOrEmpty(data)) return;
		MoveData kData = new MoveData();
		kData.SetString(data);
		Add(kData);
	}
}
