/*
 * Jitters a camera around the local position captured in OnEnable while a shake timer runs, and
 * restores that position when the timer reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public float shakeAmount = 0.7f;
	public static CameraShake INSTANCE;
	public Transform camTransform;
	private float shake = 0f;
	public float shakeDuration;
	public float decreaseFactor = 1.0f;
	public float BigshakeDuration;
	public float SmallshakeDuration;
	public float BigShakeAmount = 0.7f;
	public float SmallShakeAmount = 0.7f;

	Vector3 originalPos;

	void Awake() {
		INSTANCE = this;
		if(camTransform == null) {
			camTransform = GetComponent(typeof(Transform)) as Transform;
		}
	}
	public void Shake()
	{
		shake = shakeDuration;
	}
	public void BigShake()
	{
		shake = BigshakeDuration;
		shakeAmount = BigShakeAmount;
	}
	public void SmallShake()
	{
		shake = SmallshakeDuration;
		shakeAmount = SmallShakeAmount;
	}

	void OnEnable()
	{
		originalPos = camTransform.localPosition;
	}
	void Update()
	{
		if (shake > 0)
		{
			// The offset scales with the time scale, so a scale of 0 leaves the camera at its rest
			// position.
			camTransform.localPosition = originalPos + Random.insideUnitSphere * CustomDelta.INSTANCE.GetTimeScale() * shakeAmount;
			// The timer also uses the scaled delta, so it does not run down while time is stopped.
			shake -= CustomDelta.INSTANCE.GetDeltaTime() * decreaseFactor;
		}
		else
		{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}

	}
}
