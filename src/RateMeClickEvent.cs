/// <summary>
/// Analytics event for a button press in the rate-me dialog: Close or Rate.
/// </summary>
public class RateMeClickEvent : AnalyticEvent
{
    public enum eIntent { Close = 0, Rate = 1 }

    public eIntent Intent;
    public int Stars;

    public RateMeClickEvent() : base()
    {
        this.Name = "rate_me_click";
    }
}
