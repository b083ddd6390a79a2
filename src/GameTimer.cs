/*
 * Raises OnSecondTimer once per elapsed second of Time.time while enabled. StartTimer restarts the
 * second from the moment of the call.
 */
using System;
using UnityEngine;

public class GameTimer : MonoBehaviour
{
    public Action OnSecondTimer;

    private float m_startTime;

    private bool m_enabled;

    public void StartTimer()
    {
        this.m_enabled = true;
        this.m_startTime = Time.time;
    }

    public void StopTimer()
    {
        this.m_enabled = false;
    }

    private void Update()
    {
        if (this.m_enabled && Time.time - this.m_startTime >= 1f)
        {
            if (this.OnSecondTimer != null)
            {
                this.OnSecondTimer();
            }
            // Resetting to the current time drops any overshoot, so each tick can lag by up to a
            // frame.
            this.m_startTime = Time.time;
        }
    }
}
