// include to aggregation services
public interface IAnalyticImplementation
{
    /// <summary>
    /// Each analytics service implements all five methods, so a new event type needs a method in
    /// every implementation.
    /// </summary>
    void SendLevelCompleteEvent(LevelCompleteEvent aEvent);
    void SendRealPaymentEvent(RealPaymentEvent aEvent);
    void SendPauseGameEvent(PauseGameEvent aEvent);
    void SendShowPageEvent(ShowPageEvent aEvent);
    void SendRateMeClickEvent(RateMeClickEvent aEvent);
}
