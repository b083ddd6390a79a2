/*
 * Passes each analytics event on to every IAnalyticImplementation component found on this
 * GameObject in Awake. EventFire tests the event's runtime type in a fixed order and calls the
 * matching Send method on each service, skipping null entries. An event of any other type is
 * dropped without a message. Components added after Awake are not reached.
 */
using UnityEngine;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    #region Private vars

    private IAnalyticImplementation[] m_implList;

    #endregion

    #region Private functions

    void Awake ()
    {
        // Captures the components present now; if there are none, the array is empty and EventFire
        // sends nothing.
        m_implList = this.GetComponents<IAnalyticImplementation>();
	}
	

	/// <summary>
    /// Отправить событие в систему аналитики
    /// </summary>
    /// <param name="aEvent">Экземпляр класса наследующего AnalyticEvent</param>
	public void EventFire(AnalyticEvent aEvent)
	{
	    if (aEvent == null) return;
        // Each branch casts with "as" right after the matching "is" check, so the cast result is
        // never null.
        if (aEvent is ShowPageEvent)
	    {
	        for (int i = 0; i < m_implList.Length; i++)
	        {
	            if (m_implList[i] == null)
	                continue;
                m_implList[i].SendShowPageEvent(aEvent as ShowPageEvent);
            }     
	    }
	    else if (aEvent is LevelCompleteEvent)
	    {
	        for (int i = 0; i < m_implList.Length; i++)
	        {
	            if (m_implList[i] == null)
	                continue;
                m_implList[i].SendLevelCompleteEvent(aEvent as LevelCompleteEvent);
            }
        }
	    else if (aEvent is PauseGameEvent)
	    {
	        for (int i = 0; i < m_implList.Length; i++)
	        {
	            if (m_implList[i] == null)
	                continue;
                m_implList[i].SendPauseGameEvent(aEvent as PauseGameEvent);
            }
        }
	    else if (aEvent is RateMeClickEvent)
	    {
	        for (int i = 0; i < m_implList.Length; i++)
	        {
	            if (m_implList[i] == null)
	                continue;
                m_implList[i].SendRateMeClickEvent(aEvent as RateMeClickEvent);
            }
        }
        else if (aEvent is RealPaymentEvent)
        {
            for (int i = 0; i < m_implList.Length; i++)
            {
                if (m_implList[i] == null)
                    continue;
                m_implList[i].SendRealPaymentEvent(aEvent as RealPaymentEvent);
            }
        }
    }

    #endregion
}
