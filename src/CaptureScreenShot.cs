/*
 * Saves numbered screenshots on the T key and, when m_Auto is set, every m_SkipFrame frames; both
 * kinds share one counter.
 */
using UnityEngine;

public class CaptureScreenShot : MonoBehaviour {

	private int m_ScreenCount;

	public int m_SkipFrame = 5;
	private int m_CurrentSkip;

	public bool m_Auto;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.T)) {
			Application.CaptureScreenshot("Screen_"+m_ScreenCount.ToString()+".png");
			m_ScreenCount++;
		}

		if (m_Auto) {
			m_CurrentSkip++;
			if (m_SkipFrame == m_CurrentSkip)
			{
				Application.CaptureScreenshot("Bullets_"+m_ScreenCount.ToString()+".png");
				m_ScreenCount++;
				m_CurrentSkip = 0;
			}
		}
	}
}
