/*
 * Holds plain row classes for data tables (system values, localized text, sounds, effects,
 * level-up steps) and CTimePoint, a counter that gains one point per fixed interval of seconds up
 * to a cap. SetTimePoint rebuilds the counter from a stored last time, crediting every whole
 * interval elapsed since then. SetTimePoint_client instead restores the current value and next-add
 * time exactly as given. UpdateTimePoint must be polled to award points as the next-add time
 * passes. All time strings use datePatt.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

//----------시스템 --------------
public class TableInfo_system
{
	public int 	iID;
	public float	fValue;	
}
//----------언어  -----------
public class TableInfo_text
{
	public int 	iID;
	/// <summary>
	/// One text column per language, all keyed by the same iID.
	/// </summary>
	public string Korean;
    public string English;
    public string Spanish;
    public string Portuguese;
    public string Turkish;
    public string Arabic;
    public string Japanese;
    public string Chinese;
}
//-----------사운드----------
public class TableInfo_sound
{
	public int 	iID;
	public string 	sDesc;
	public string 	sResource; // sound name
	public int	iType; // 0: bgm, 1:se
	public int	iLoop;
	public int	iVolume = 100;
}
//-----------이펙트----------
public class TableInfo_fx
{
	public int 	iID;
	public string 	sDesc;
	public string 	sResource; // effect resource name
	public int 	iLoop;
}
//-----------레벨업----------
public class TableInfo_levelup
{
	public int 	iID;
	public int 	iExp;
    public string	stitle;
    public string	icon;
}

//-----------타임포인트----------
public class CTimePoint
{
    /// <summary>
    /// ParseExact with this pattern throws if a stored time string has any other layout.
    /// </summary>
    public static string datePatt = "yyyy-MM-dd HH:mm:ss"; 
    int m_TimePoint_cur; 
    /// <summary>
    /// Interval length in seconds between point gains.
    /// </summary>
    int m_TimePoint_time = 10; 
    int m_TimePoint_max = 2; 
    DateTime m_timepoint_lasttime = DateTime.Now; 
    DateTime m_timepoint_addtime = DateTime.Now;

    public int GetPoint_cur()
    {
        return m_TimePoint_cur;
    }
    public void SetPoint_cur(int _value)
    {
        m_TimePoint_cur = _value;
    }
    public int GetPoint_max()
    {
        return m_TimePoint_max;
    }
    public void SetPoint_max(int _value)
    {
        m_TimePoint_max = _value;
    }
    public void SetTimePoint_time(int _value)
    {
        m_TimePoint_time = _value;
    }
    public DateTime Get_lasttime()
    {
        return m_timepoint_lasttime;
    }
    public DateTime Get_addtime()
    {
        return m_timepoint_addtime;
    }

    public void SetTimePoint(int _timepoint_time, int _timepoint_cur, int _timepoint_max, string _lasttime)
    {
        m_TimePoint_time = _timepoint_time;

        m_TimePoint_cur = _timepoint_cur;
        m_TimePoint_max = _timepoint_max;
        m_timepoint_lasttime = DateTime.ParseExact(_lasttime, datePatt, null);

        TimeSpan ts = DateTime.Now - m_timepoint_lasttime;

        // Example: interval 10 and 25 seconds elapsed gives sub_value 2, sub_sec 5 and add_sec 5,
        // so two points are credited and the next one comes in 5 seconds.
        int sub_value = (int)(ts.TotalSeconds / m_TimePoint_time);
        int sub_sec = (int)(ts.TotalSeconds - sub_value * m_TimePoint_time);
        int add_sec = m_TimePoint_time - sub_sec;

        m_timepoint_addtime = DateTime.Now.AddSeconds(add_sec);

        m_TimePoint_cur = _timepoint_cur + sub_value;
        // Credited points never push the value past the cap.
        if (m_TimePoint_cur > m_TimePoint_max)
            m_TimePoint_cur = m_TimePoint_max;
    }

    public void SetTimePoint_client(int _timepoint_time, int _timepoint_cur, int _timepoint_max, string _lasttime, string _addtime)
    {
        m_TimePoint_time = _timepoint_time;

        m_TimePoint_cur = _timepoint_cur;
        m_TimePoint_max = _timepoint_max;
        m_timepoint_lasttime = DateTime.ParseExact(_lasttime, datePatt, null);
        m_timepoint_addtime = DateTime.ParseExact(_addtime, datePatt, null);
    }

    public void UpdateTimePoint()
    {
        // The next add is rescheduled from now, not from the missed time, and at most one point is
        // added per call however late the call is.
        if ((m_timepoint_addtime - DateTime.Now).TotalSeconds <= 0)
        {
            m_timepoint_addtime = DateTime.Now.AddSeconds(m_TimePoint_time);

            if (m_TimePoint_cur < m_TimePoint_max)
                m_TimePoint_cur += 1;
        }
    }

    public string GetString_remain_time()
    {
        string remain_time = string.Empty;

        // Empty string means the counter is full and nothing is pending.
        if (m_TimePoint_cur >= m_TimePoint_max)
            return remain_time;

        TimeSpan ts = m_timepoint_addtime - DateTime.Now;

        // Only the minute and second parts are shown, so hours are not included.
        remain_time = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
        return remain_time;
    }

    string GetString_remain_time_fullcharge()
    {
        string remain_time = string.Empty;
        int add_sec = 0;

        // Counts intervals still needed after the pending one. Example: max 5 and cur 2 give 2, so
        // 20 seconds with a 10-second interval are added beyond the next-add time.
        int sub_value = m_TimePoint_max - m_TimePoint_cur - 1;
        if (sub_value > 0)
            add_sec = m_TimePoint_time * (sub_value);

        TimeSpan ts = m_timepoint_addtime.AddSeconds(add_sec) - DateTime.Now;

        remain_time = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
        return remain_time;
    }
}
