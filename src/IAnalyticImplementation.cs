// include to aggregation services
/// <summary>
/// Each analytics service implements all five methods, so a new event type needs a method in
/// every implementation.
/// </summary>
public interface IAnalyticImplementation
{
    #region События

    /// <summary>
    /// Пользователь просмотрел ту или иную страницу пользователя
    /// </summary>
    /// <param name="aEvent"></param>
    void SendShowPageEvent(ShowPageEvent aEvent);

    /// <summary>
    /// Пользователь совершил покупку в игре
    /// </summary>
    /// <param name="lEvent"></param>
    void SendRealPaymentEvent(RealPaymentEvent lEvent);

    /// <summary>
    /// Пользователь провел бой
    /// </summary>
    /// <param name="aEvent"></param>
    void SendLevelCompleteEvent(LevelCompleteEvent aEvent);

    /// <summary>
    ///  Пользователь прервал бой
    /// </summary>
    /// <param name="aEvent"></param>
    void SendPauseGameEvent(PauseGameEvent aEvent);

    /// <summary>
    /// Пользователь нажал на кнопку в диалоге "Понравилось?"
    /// </summary>
    /// <param name="aEvent">Класс ивента</param>
    void SendRateMeClickEvent(RateMeClickEvent aEvent);
    #endregion
}
