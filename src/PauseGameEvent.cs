/// <summary>
/// Analytics event for pausing a game; it carries no fields.
/// </summary>
public class PauseGameEvent : AnalyticEvent
{
    public PauseGameEvent() : base()
    {
        this.Name = "pause_game";
    }
}
