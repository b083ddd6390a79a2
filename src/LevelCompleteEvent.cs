/// <summary>
/// Analytics event for a finished level, with island, level and outcome.
/// </summary>
public class LevelCompleteEvent : AnalyticEvent
{
    public bool IsVictory;
    public int Island;
    public int Level;

    public LevelCompleteEvent() : base()
    {
        this.Name = "level_complete";
    }
}
