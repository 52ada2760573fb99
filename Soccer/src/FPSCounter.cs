using UnityEngine;

/// <summary>
/// Frames per second, measured over each half second.
/// </summary>
public class FPSCounter : MonoBehaviour
{
	public int FramesPerSec { get; private set; }

	private int iFrames = 0;
	private float fTime_start = 0;

	void Update()
	{
		iFrames++;
		float f = Time.time - fTime_start;
		if (f >= 0.5f) {
			FramesPerSec = (int)(iFrames / f + 0.5f);
			iFrames = 0;
			fTime_start = Time.time;
		}
	}
}
