/*
 * Cycles an Image through m_Sprites, showing the next sprite every m_TimeAnimate seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateUi : MonoBehaviour
{
	private Image m_img;

	public Sprite[] m_Sprites;

	private int m_CurIndex = 0;

	private float m_CurTimeAnim = 0.0f;

	public float m_TimeAnimate = 0.2f;

	void Start ()
	{
		m_img = GetComponent<Image>();

		// Start sets no sprite, so the first change comes one interval in and shows index 1.
		m_CurTimeAnim = m_TimeAnimate;
	}

	// Update is called once per frame
	void Update ()
	{
		m_CurTimeAnim -= Time.deltaTime;

		if(m_CurTimeAnim <= 0.0f)
		{
			m_CurTimeAnim = m_TimeAnimate;

			m_CurIndex += 1;

			// With three sprites the shown index runs 1, 2, 0, 1.
			if(m_CurIndex >= m_Sprites.Length)
				m_CurIndex = 0;

			m_img.sprite = m_Sprites[m_CurIndex];
		}
	}
}
