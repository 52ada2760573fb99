using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Time helpers: per-slot retry delays that block repeated presses, countdown and date texts,
/// and the date text of the local save.
/// </summary>
public class CGameTime : MonoBehaviour
{
	// Slot -> Time.time when its delay ends.
	private Dictionary<int, float> kRetryDelay = new Dictionary<int, float>();

	/// <summary>
	/// True while the delay last set for _slot is still running.
	/// </summary>
	public bool RetryDelay_is(int _slot)
	{
		float fEnd;
		return kRetryDelay.TryGetValue(_slot, out fEnd) && Time.time < fEnd;
	}

	public void RetryDelay_set(int _slot, float _sec)
	{
		kRetryDelay[_slot] = Time.time + _sec;
	}

	/// <summary>
	/// Time left until _target as "hh:mm:ss" (hours may pass 24); "00:00:00" once it has passed.
	/// </summary>
	public string GetRemainTime(DateTime _target)
	{
		TimeSpan ts = _target - DateTime.Now;
		if (ts < TimeSpan.Zero) ts = TimeSpan.Zero;
		return string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
	}

	/// <summary>
	/// The local date and time that lies _remain seconds from now, e.g. an expiry date.
	/// </summary>
	public string GetTimeFromRemain(int _remain)
	{
		return DateTime.Now.AddSeconds(_remain).ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// DateToString and StringToDate are one pair in CTimePoint.datePatt; text that does not parse
	/// gives now.
	/// </summary>
	public string DateToString(DateTime _date)
	{
		return _date.ToString(CTimePoint.datePatt, CultureInfo.InvariantCulture);
	}

	public DateTime StringToDate(string _str)
	{
		DateTime date;
		if (DateTime.TryParseExact(_str, CTimePoint.datePatt, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			return date;
		return DateTime.Now;
	}
}
