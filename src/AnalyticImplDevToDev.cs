/*
 * Reports analytics events to DevToDev. Payments use its RealPayment call, and every other event
 * becomes a CustomEvent with string or int parameters. Each method ignores a null event and logs
 * any exception instead of throwing it.
 */
using System;
using UnityEngine;

public class AnalyticImplDevToDev : MonoBehaviour, IAnalyticImplementation {

    #region Implementation of IAnalyticImplementation

    public void SendShowPageEvent(ShowPageEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            DevToDev.CustomEventParams eventPayload = new DevToDev.CustomEventParams();
            // The enum is sent by name, so ePageType.Levels becomes "Levels".
            eventPayload.AddParam("page", aEvent.Page.ToString());
            eventPayload.AddParam("island", aEvent.IslandID);
            DevToDev.Analytics.CustomEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }


    public void SendRealPaymentEvent(RealPaymentEvent lEvent)
    {
        if (lEvent == null) return;

        try
        {
            // Uses the dedicated payment call instead of a custom event, so the event's Name is
            // not sent.
            DevToDev.Analytics.RealPayment(lEvent.TransactionID, lEvent.Price, lEvent.ProductName, lEvent.Currency);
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
            DevToDev.CustomEventParams eventPayload = new DevToDev.CustomEventParams();
            // All three values are sent as strings; IsVictory becomes "True" or "False".
            eventPayload.AddParam("level", aEvent.Level.ToString());
            eventPayload.AddParam("victory", aEvent.IsVictory.ToString());
            eventPayload.AddParam("island", aEvent.Island.ToString());
            DevToDev.Analytics.CustomEvent(aEvent.Name, eventPayload);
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
            DevToDev.CustomEventParams eventPayload = new DevToDev.CustomEventParams();
            // Empty parameter set; only the event name is sent.
            DevToDev.Analytics.CustomEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    /// <summary>
    /// Реализует отправку события в DevToDev, о том, пользователь решил поставить оценку или же отменил просмотр диалога
    /// </summary>
    /// <param name="aEvent">Класс ивента</param>
    public void SendRateMeClickEvent(RateMeClickEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            DevToDev.CustomEventParams eventPayload = new DevToDev.CustomEventParams();
            DevToDev.Analytics.CustomEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }

    #endregion
}
