/// <summary>
/// Analytics event for opening the islands or levels page, with island ID.
/// </summary>
public class ShowPageEvent : AnalyticEvent
{
    public enum ePageType { Islands = 0, Levels = 1 }

    public ePageType Page;
    public int IslandID;

    public ShowPageEvent() : base()
    {
        this.Name = "show_page";
    }
}
