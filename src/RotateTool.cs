/*
 * Spins a UI element clockwise at 400 degrees per second, starting in Awake, until StopRotate is
 * called; StartRotate resumes it.
 */
using UnityEngine;

public class RotateTool : MonoBehaviour
{
    private bool m_rotating;

    private RectTransform m_rectTr;

    private float m_currentAngle;

    private float m_speed = 400f;

    private void Awake()
    {
        this.m_rectTr = (RectTransform)this.transform;
        this.StartRotate();
    }

    private void Update()
    {
        if (!this.m_rotating)
        {
            return;
        }
        // This is the per-frame step, not a running angle, so the 360 reset only applies to a
        // frame longer than 0.9 s.
        this.m_currentAngle = Time.deltaTime * this.m_speed;
        if (this.m_currentAngle >= 360f)
        {
            this.m_currentAngle = 0f;
        }
        this.m_rectTr.Rotate(Vector3.back, this.m_currentAngle);
    }

    public void StartRotate()
    {
        if (this.m_rotating)
        {
            return;
        }
        this.m_rotating = true;
    }

    public void StopRotate()
    {
        this.m_rotating = false;
    }
}
