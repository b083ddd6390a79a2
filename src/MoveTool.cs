/*
 * Moves a UI element back and forth between the From and To anchored positions, taking one second
 * each way. The context menu items capture the current position into From or To from the editor.
 */
using UnityEngine;

public class MoveTool : MonoBehaviour
{
    public Vector2 From;

    public Vector2 To;

    private RectTransform m_rectTr;

    private float m_curTime;

    private float m_speed = 1f;

    private int sign = 1;

    private void Start()
    {
        this.m_rectTr = (RectTransform)this.transform;
    }

    private void Update()
    {
        this.m_curTime += Time.deltaTime * this.m_speed * this.sign;
        // On the turning frame the position is not updated. m_curTime may slightly overshoot 1 or
        // 0 until the next frame brings it back.
        if ((this.sign == 1 && this.m_curTime >= 1f) || (this.sign == -1 && this.m_curTime <= 0f))
        {
            this.sign = -this.sign;
        }
        else
        {
            this.m_rectTr.anchoredPosition = Vector2.Lerp(this.From, this.To, this.m_curTime);
        }
    }

    [ContextMenu("Set From")]
    private void SetFrom()
    {
        this.From = ((RectTransform)this.transform).anchoredPosition;
    }

    [ContextMenu("Set To")]
    private void SetTo()
    {
        this.To = ((RectTransform)this.transform).anchoredPosition;
    }
}
