/*
 * Countdown bar: Timer_start records the start time, Update shrinks the bar to the remaining
 * fraction (10 s max, 4 s gone gives 0.6), plays the timer sound once when 2 s remain, and on
 * expiry stops and calls the delegate with "0". Timer_stop resets without calling it.
 */
using UnityEngine;

public class TimerProgress : MonoBehaviour
{
	public delegate void dl_TimeOver(string s);
	
	float Time_max;
	float Time_start;
	dl_TimeOver m_del_time_over;
	
	bool bActive;
	bool bWarning;
	
	public UIProgressBar kProgress;

	void Start ()
	{
		Time_start = 0;
		
		kProgress.value = 0;
	}

	void Update ()
	{
		if (bActive)
		{
			float elapsed = Time.time - Time_start;
			kProgress.value = Mathf.Clamp((Time_max-elapsed)/Time_max, 0, 1);

			if (bWarning == false)
			{
				if (Time.time >= Time_start + Time_max - 2)
				{
					CGameSnd.instance.PlaySound(eSound.timer);
					bWarning = true;
				}
			}

			if (Time.time >= Time_start + Time_max)
			{
				bActive = false;
				
				if (m_del_time_over != null)
					m_del_time_over("0");

				return;
			}
		}
	}
	
	public void Timer_start(float _time_max, dl_TimeOver _dl)
	{
		Time_max = _time_max;
		Time_start = Time.time;
		m_del_time_over = _dl;
		
		kProgress.value = 0;
		
		bActive = true;
		bWarning = false;
	}
	
	public void Timer_stop()
	{
		kProgress.value = 0;
		bActive = false;
	}
}
