/*
 * Bobs a UI element up and down around its starting anchored Y along a sine wave. Each instance
 * gets a random phase and a small random addition to Speed, so several copies drift out of sync.
 */
using UnityEngine;

public class UIFloatAnimation : MonoBehaviour {

	public float Speed = 5;
	public float Amplitude = 1.5f;

	float m_startPosY;
	float m_phase;
	float m_rndSpeed;
	RectTransform m_rectTransform;

	// Use this for initialization
	void Start () {

		m_rectTransform = (RectTransform)transform;
		m_startPosY = m_rectTransform.anchoredPosition.y;
		m_phase = UnityEngine.Random.Range(0.0f, 1000f);
		m_rndSpeed = UnityEngine.Random.Range(0, 1.0f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// animate
		float offset = Mathf.Sin(Time.time+m_phase)*(Speed+m_rndSpeed);
		// The added speed scales the height, not the frequency; the period stays 2π seconds and
		// peak displacement is (Speed + m_rndSpeed) * Amplitude, e.g. (5 + 0.5) * 1.5 = 8.25
		// units.
		m_rectTransform.anchoredPosition = new Vector2(m_rectTransform.anchoredPosition.x, m_startPosY + offset*Amplitude);
	}
}
