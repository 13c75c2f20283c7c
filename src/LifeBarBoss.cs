/*
 * Boss health bar that grows from its current width to m_SizeFull on Start and can shrink back and
 * destroy itself through Dissapear. Each frame it sets the fill scale to the linked enemy's HP
 * divided by its max HP. SetSize keeps the back, fill, right cap and content offset consistent
 * with a single width value.
 */
using UnityEngine;
using System.Collections;

public class LifeBarBoss : MonoBehaviour {

	public GameObject m_Left;
	public GameObject m_Right;
	public GameObject m_Back;
	public GameObject m_Fill;
	public GameObject m_Cnt;
	public GameObject m_fillCnt;

	public float m_SizeFull = 370f;
	public float m_Size;

	public float m_LifePercent = 1f;
    public float m_ApparitionTime = 1.5f;

	Ennemy m_AssociatedEnnemy;

    public void SetEnnemy(Ennemy e)
    {
        m_AssociatedEnnemy = e;
    }

	// Use this for initialization
	void Start () {
		Appear ();
	}

	public void Dissapear()
	{
		StartCoroutine (DissapearWithTime (m_ApparitionTime));
	}

	public void Appear()
	{
		StartCoroutine (AppearWithTime (m_ApparitionTime));
	}
	
	IEnumerator DissapearWithTime(float time)
	{
		while (m_Size > 0) {
			// The width changes by m_SizeFull/time per second of custom time; for example, 370
			// over 1.5 s is about 247 per second, in either direction.
			SetSize(m_Size - m_SizeFull * CustomDelta.INSTANCE.GetDeltaTime () * (1/time));
			yield return new WaitForEndOfFrame();

		}
		Destroy (gameObject);
	}

	IEnumerator AppearWithTime(float time)
	{
		while (m_Size < m_SizeFull) {
			SetSize(m_Size + m_SizeFull * CustomDelta.INSTANCE.GetDeltaTime () * (1/time));
			yield return new WaitForEndOfFrame();
			
		}
		
	}

	public void SetLifePercentage (float percent)
	{
		m_fillCnt.transform.localScale = new Vector3 (percent, 1f, 1f);
	}

	public void SetSize (float Size)
	{

		m_Back.transform.localScale = new Vector3 (Size, 1f, 1f);
		m_Fill.transform.localScale = new Vector3 (Size, 1f, 1f);
		m_Right.transform.localPosition = new Vector3 ((Size*0.03125f), 0f, 0f);
		// The content offset is minus half of the right cap's offset, which keeps the bar centered
		// as it resizes.
		m_Cnt.transform.localPosition = new Vector3 (-Size/2 * 0.03125f, 0f, 0f);

		m_Size = Size;		
	}

	// Update is called once per frame
	void Update () {
		if (m_AssociatedEnnemy) {
			SetLifePercentage(m_AssociatedEnnemy.m_CurrentHP/m_AssociatedEnnemy.m_MaxHP);	
		}
	}
}
