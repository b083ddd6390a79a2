/*
 * Reports each analytics event to AppMetrica as the event's Name plus a string-keyed dictionary of
 * its fields. Every method ignores a null event. Any exception from building or reporting the
 * event is logged and swallowed, so it never reaches the game code. Pause and rate-me events are
 * reported with an empty dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnalyticImplAppMetrica : MonoBehaviour, IAnalyticImplementation
{
    #region Implementation of IAnalyticImplementation

    #region Implementation of IAnalyticBase

    public void SendShowPageEvent(ShowPageEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            Dictionary<string, object> eventPayload = new Dictionary<string, object>();
            // Values go in as objects: the page as its enum value and the island as an int,
            // without string conversion.
            eventPayload.Add("page", aEvent.Page);
            eventPayload.Add("island", aEvent.IslandID);
            AppMetrica.Instance.ReportEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }


    public void SendRealPaymentEvent(RealPaymentEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            Dictionary<string, object> eventPayload = new Dictionary<string, object>();
            eventPayload.Add("transaction_id", aEvent.TransactionID);
            eventPayload.Add("currency", aEvent.Currency);
            // Price goes in as a float, the currency as a separate string.
            eventPayload.Add("price", aEvent.Price);
            eventPayload.Add("product_name", aEvent.ProductName);
            AppMetrica.Instance.ReportEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    public void SendLevelCompleteEvent(LevelCompleteEvent aEvent)
    {
        if (aEvent == null) return;

        try
        {
            Dictionary<string, object> eventPayload = new Dictionary<string, object>();
            eventPayload.Add("level", aEvent.Level);
            eventPayload.Add("island", aEvent.Island);
            eventPayload.Add("victory", aEvent.IsVictory);
            AppMetrica.Instance.ReportEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    public void SendPauseGameEvent(PauseGameEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            Dictionary<string, object> eventPayload = new Dictionary<string, object>();
            // Empty payload; the event name alone is reported.
            AppMetrica.Instance.ReportEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    /// <summary>
    /// Реализует отправку события в AppMetrica, о том, пользователь решил поставить оценку или же отменил просмотр диалога
    /// </summary>
    /// <param name="aEvent">Класс ивента</param>
    public void SendRateMeClickEvent(RateMeClickEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            Dictionary<string, object> eventPayload = new Dictionary<string, object>();
            // Only the name is reported; Intent and Stars are not put into the dictionary.
            AppMetrica.Instance.ReportEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    #endregion


    #endregion
}
