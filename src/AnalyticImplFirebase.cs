/*
 * Logs analytics events to Firebase Analytics as arrays of Parameter objects, using the same keys
 * as the other services. Null events are skipped, and exceptions are logged rather than rethrown.
 * Unlike the other services, this one sends the rate-me event with its intent.
 */
using System;
using Firebase.Analytics;
using UnityEngine;

public class AnalyticImplFirebase : MonoBehaviour, IAnalyticImplementation
{
    #region Implementation of IAnalyticImplementation

    #region Implementation of IAnalyticBase

    public void SendShowPageEvent(ShowPageEvent aEvent)
    {
        Debug.Log("Firebase: Showpage event!");
        if (aEvent == null) return;
        try
        {
            Parameter[] eventPayload =
            {
                new Parameter("page", aEvent.Page.ToString()),
                new Parameter("island", aEvent.IslandID)
            };

            FirebaseAnalytics.LogEvent(aEvent.Name, eventPayload);
            Debug.Log("Firebase: Showpage event send!");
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
            Parameter[] eventPayload =
            {
                new Parameter("transaction_id", aEvent.TransactionID),
                new Parameter("currency", aEvent.Currency),
                new Parameter("price", aEvent.Price),
                new Parameter("product_name", aEvent.ProductName),
            };
            FirebaseAnalytics.LogEvent(aEvent.Name, eventPayload);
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
            Parameter[] eventPayload =
            {

                new Parameter("level", aEvent.Level),
                new Parameter("island", aEvent.Island),
                new Parameter("victory", aEvent.IsVictory.ToString()),
            };

            FirebaseAnalytics.LogEvent(aEvent.Name, eventPayload);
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
            // Logged with no parameters at all.
            FirebaseAnalytics.LogEvent(aEvent.Name);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }        
    }

    /// <summary>
    /// Реализует отправку события в Firebase, о том, пользователь решил поставить оценку или же отменил просмотр диалога
    /// </summary>
    /// <param name="aEvent">Класс ивента</param>
    public void SendRateMeClickEvent(RateMeClickEvent aEvent)
    {
        if (aEvent == null) return;
        try
        {
            Parameter[] eventPayload =
            {
                new Parameter("intent", aEvent.Intent.ToString()),
            };


            FirebaseAnalytics.LogEvent(aEvent.Name, eventPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError(this.ToString() + ", " + ex.ToString());
        }
    }
    #endregion


    #endregion
}
