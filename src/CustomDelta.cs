/*
 * A singleton clock that scales Unity's frame delta by a game time scale. SetTimeScaleBLOCK can
 * lock that scale so SetTimeScale calls are ignored until it unlocks.
 */
using UnityEngine;

public class CustomDelta : MonoBehaviour {

	public static CustomDelta INSTANCE;
	private float m_PreviousFrameTimeStart;
	private float m_DeltaTime;
	private float m_TimeSinceBegining;
	// Use this for initialization
	void Start () {
		// INSTANCE is set in Start, so it is null for any caller that runs before this Start.
		INSTANCE = this;
		m_PreviousFrameTimeStart = Time.time;
		m_DeltaTime = (1.0f/60.0f);
	}
	
	// Update is called once per frame
	void Update () {
		m_DeltaTime = Time.time - m_PreviousFrameTimeStart;
		m_PreviousFrameTimeStart = Time.time;
		// This adds up scaled time, so it stops advancing while the scale is 0.
		m_TimeSinceBegining += Time.deltaTime * m_TimeScale;
	}

	public float GetDeltaTime()
	{
		return (Time.deltaTime * m_TimeScale);
	}
	public float GetTimeSinceBegining()
	{
		return m_TimeSinceBegining;
	}
	private float m_TimeScale = 1.0f;
	private bool m_CanChangeTS = true;
	public void SetTimeScale(float scale)
	{
		
		if (m_CanChangeTS)
						m_TimeScale = scale;
	}

	public float GetTimeScale()
	{
		return m_TimeScale;
	}

	public void SetTimeScaleBLOCK(float scale, bool block)
	{
		m_CanChangeTS = !block;
		m_TimeScale = scale;
	}
}
